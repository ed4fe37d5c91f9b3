/*
 * Runs as a queue task on assembly documents: it fixes components in place and, when the "Delete
 * mates" option is checked, then deletes mates. Execute wraps the document in a Model and returns
 * without logging anything if the document is not an assembly. It then fixes components first and
 * deletes mates second. Both steps follow the same pattern: collect the items, log a warning and
 * stop if there are none, multi-select them, then run a command on that selection.
 */
using Geo.NET.Geometry;


using PrivaLor.SolidWorks;

using SolidWorks.Interop.sldworks;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(
        "Fix components in place",
        "SolidQueue.Tasks.Icons.Fixed-20x20.png",
        "Assembly",
        "Changes top level components from float to fix. Does not impact components in sub-assemblies.",
        "")]
    public class FixComponents : SolidQueueTask
    {
        #region Constants

        internal const string DELETE_MATES_ID = "deleteMates";

        #endregion

        #region Constructor

        public FixComponents()
            : base(null)
        {
            // Mate deletion is off by default, so an unconfigured task only fixes components.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(DELETE_MATES_ID, "Delete mates", "If checked then the mates will be deleted between components.", false));
        }

        #endregion

        #region Public methods

        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes
        {
            get
            {
                return new()
                {
                    SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY,
                };
            }
        }

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new Model(file.ModelDoc);
            if (!model.IsAssembly)
            {
                return;
            }

            var assembly = model.AsAssembly();
            // The option is read on each run, so a changed parameter applies to the next file
            // processed.
            var deleteMates = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(DELETE_MATES_ID).Value;

            this.FixTopLevelComponents(model, assembly, logger);

            if (deleteMates)
            {
                this.DeleteMates(model, logger);
            }
        }

        #endregion

        #region Fix methods

        private void FixTopLevelComponents(Model model, Assembly assembly, IReportLogger logger)
        {
            // An empty result is not an error: a warning is logged and Execute still goes on to
            // the optional mate deletion.
            var components = assembly.GetComponents(true);
            if (!components.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No components found in assembly"));
                return;
            }

            var selectData = model.SelectionManager.CreateSelectData(1, null, null, default(Point3D));
            model.Extension.MultiSelect(components, true, selectData);
            // FixComponent takes no components as arguments and acts on the current selection, so
            // the MultiSelect call above must come first.
            assembly.FixComponent();

            // The count is the number of components that were selected, not a count confirmed by
            // FixComponent.
            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Fixed {components.Count} components in place"));
        }

        private void DeleteMates(Model model, IReportLogger logger)
        {
            var mates = model.FeatureManager.GetFeatures<Mate2>(false, false, false);
            if (!mates.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No mates to delete"));
                return;
            }

            var selectData = model.SelectionManager.CreateSelectData(1, null, null, default(Point3D));
            model.Extension.MultiSelect(mates, false, selectData);

            // If the deletion fails, an error is logged and the success message with the mate
            // count is skipped.
            if (!model.Extension.DeleteSelection(0))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to deleted mates"));
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Deleted {mates.Count} mates"));
        }

        #endregion

        #region Other methods

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // The task belongs to no tier, whatever value is passed.
            return false;
        }

        #endregion
    }
}
