/*
 * Testing task with two Execute overloads: for a model opened in SolidWorks it logs whether the
 * model has been saved, and for a Document Manager file it logs who last saved it; no tier
 * includes it.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Doc Manager",
             image: "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
         category: "Testing",
     description: "Supports document manager execution")]
    public class DocManagerTask : SolidQueueTask
    {
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Is Saved: {model.HasBeenSaved}"));
        }

        /// <summary>
        /// This overload gets a Document Manager file, so no SolidWorks model is opened;
        /// LastSavedBy is logged as the whole message.
        /// </summary>
        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            var dmDoc = new PrivaLor.SolidWorks.DocumentManager.DMDocument(file.DMDocument);
            logger.Log(new ReportEntry(ReportEntryTypeE.Log, dmDoc.LastSavedBy));
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return false;
        }

        public DocManagerTask() : base(null)
        {

        }
    }
}
