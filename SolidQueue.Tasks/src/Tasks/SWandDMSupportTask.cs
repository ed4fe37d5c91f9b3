/*
 * Shows one task serving both SolidWorks and Document Manager files. The SolidWorks path logs the
 * model's feature count, and the Document Manager path logs who last saved the document.
 */
using SolidQueue;
using SolidQueue.Tasks;
using PrivaLor.SolidWorks.DocumentManager;

namespace SolidQueue.Tasks;
[SolidQueueTask("SW and DM Support",
                       "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
                       "Testing",
                       "The first external test",
                       "Something something...")]
public class SWandDMSupportTask : SolidQueueTask
{
    public SWandDMSupportTask() : base(null)
    {
    }

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        // Passing true counts only top-level features, not those nested beneath them.
        var numFeatures = file.ModelDoc.FeatureManager.GetFeatureCount(true);
        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Number of features: {numFeatures}"));
    }

    public override void Execute(DmProcessingFile file, IReportLogger logger)
    {
        var document = new DMDocument(file.DMDocument);
        // LastSavedBy is logged as the whole message, with no label.
        logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, document.LastSavedBy));
    }

    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        return false;
    }
}
