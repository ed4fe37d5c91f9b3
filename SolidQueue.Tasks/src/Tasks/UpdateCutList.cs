/*
 * Updates every cut list folder in a part. Features are found by the type name "CutListFolder" and
 * paired with their body folders. The task warns and stops when there are none, updates each
 * folder, and reports either the names that failed or a success message.
 */
using SolidWorks.Interop.sldworks;
using Sw = PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks{
    [SolidQueueTask("Update Cut List", "SolidQueue.Tasks.Icons.UpdateCutList-20x20.png", "Part", "Updates the cut list in a part.", "")]
    public class UpdateCutList : SolidQueueTask {
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new() { swDocumentTypes_e.swDocPART };
        public override void Execute(SwProcessingFile file, IReportLogger logger){
            // Each folder's name is captured alongside it so that failures can be reported by
            // name.
            var allBodyFolders = new Sw.Model(file.ModelDoc).FeatureManager.GetAllFeatures(true).Where(f => f.GetFeatureTypeName() == "CutListFolder").Select(f => (f.Name, f.GetSpecificFeature<BodyFolder, Sw.PartBodyFolder>())).ToList();
            if(!allBodyFolders.Any()){
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "This part does not contain any cut list folders"));
                return;
            }
            var failedCutListFolders = new List<string>();
            // A failing folder does not stop the loop. For example, with folders A, B and C where
            // B fails, A and C are still updated and the warning lists only B.
            foreach(var (name, bodyFolder) in allBodyFolders){                
                if(!bodyFolder.UpdateCutList())
                    failedCutListFolders.Add(name);
            }
            if(failedCutListFolders.Any()){
                var failedCutListFoldersString = string.Join(", ", failedCutListFolders);
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Failed to update the following cut list folders: " + failedCutListFoldersString));
                return;
            }
            logger.Log(new ReportEntry(ReportEntryTypeE.Log, "All cut list folders updated successfully"));
        }
        public override bool IsIncludedInTier(SolidQueueTierE tier) {
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
