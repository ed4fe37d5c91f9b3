/*
 * Exports each part component of an assembly to its own DXF file in a chosen directory. Components
 * whose model can't be reached are logged as warnings and skipped, and non-part components are
 * skipped silently. For each part, the selection is cleared and every face of its bodies is
 * selected in the assembly. The output path is the save directory plus the component file name
 * plus ".dxf". ExportToDWG2 then writes the file, and its result is logged as information or as an
 * error.
 */
using System.Collections.Generic;
using System.IO;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using Part = PrivaLor.SolidWorks.Part;
using System.Text.RegularExpressions;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Save parts as DXF", "",
        "Assembly", "Export all parts in an assembly to separate dxf's", "")]
    public class SaveAssemblyPartsAsDXF : SolidQueueTask
    {
        internal const string SAVE_PATH_PARAM_ID = "SavePath";

        public SaveAssemblyPartsAsDXF() : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(SAVE_PATH_PARAM_ID, "Save Path",
                "Directory to Save exported DXF files"));
        }



        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            //get the assembly document object
            var sw = new SolidWorksApplication(file.Sldworks);
            var model = new Model(file.ModelDoc);
            
         
            
            if (!model.IsAssembly) return;

            var assembly = model.AsAssembly();


            
            // GetComponents is called with false, and each returned component is handled on its
            // own.
            assembly.GetComponents(false).ForEach(c =>
            {
                if (c.Model == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning,
                        "Component model could not be accessed. It's likely the component is in lightweight mode."));
                    return;
                }

                if (!c.Model.IsPart) return;

                Part part = c.Model.AsPart();
                List<PartBody> bodies = part.GetBodies(swBodyType_e.swAllBodies, true, false);

                List<ModelEntity> dim_edges = new List<ModelEntity>();

                // Clearing for each component keeps one part's faces from staying selected while
                // the next part is exported.
                model.ClearAllSelections(false);
                bodies.ForEach(b => { b.GetFaces().ForEach(f => { f.ModelEntity.Select(true); }); });

                model.SelectionManager.GetSelectedObjectCount(0);

                // A component file named Bracket gives Bracket.dxf inside the save directory.
                string path = Path.Combine(
                    TaskParameters.GetParameter<SolidQueueStringParameter>(SAVE_PATH_PARAM_ID).Value,
                    c.Model.FileName + ".dxf");

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "path: " + path));
                // The pattern accepts paths ending in .dxf or .DXF.
                Regex regex = new Regex(@"^.*\.(dxf|DXF)$");

                if (regex.IsMatch(path))
                {
                    // Twelve values in groups of three: a zero point, then unit vectors along X, Y
                    // and Z.
                    double[] alignment = new double[]{0.0,0.0,0.0,
                    1.0,0.0,0.0,
                    0.0,1.0,0.0,
                    0.0,0.0,1.0};
                    bool res = part.COMObject.ExportToDWG2(path, c.Model.FilePath, 2, true, alignment, false, false, 0, null);


                    logger.Log(new ReportEntry(res ? ReportEntryTypeE.Information : ReportEntryTypeE.Error, "res: " + res));
                }
            });
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>
            { swDocumentTypes_e.swDocASSEMBLY };

        /// <summary>
        /// The task is excluded from every tier.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => false;
    }
}
