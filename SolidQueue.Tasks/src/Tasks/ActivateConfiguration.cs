/*
 * Activates a named configuration on a part or assembly opened in resolved mode, taking the name
 * from the task's single string parameter and reporting the outcome to the report logger rather
 * than throwing.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Activate Configuration",
                image: "SolidQueue.Tasks.Icons.ActivateConfiguration-20x20.png",
                 category: ConfigurationCategory,
                 description: "Activates a specified configuration")]
    public class ActivateConfiguration : SolidQueueTask
    {
        internal const string CONFIGURATION_NAME_PARAM_ID = "ConfigurationName";

        /// <summary>
        /// Passes null application data to the base; the configuration name parameter registered
        /// here is read back by Execute through the same id.
        /// </summary>
        public ActivateConfiguration() : base(applicationData: null)
        {
            TaskParameters!.RegisterParameter(new SolidQueueStringParameter(id: CONFIGURATION_NAME_PARAM_ID,
                                                                                        title: "Configuration Name",
                                                                                        description: "The name of the configuration to activate"));
        }


        public override List<swDocumentTypes_e> SupportedDocumentTypes => new()
        {
            swDocumentTypes_e.swDocASSEMBLY,
            swDocumentTypes_e.swDocPART
        };

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;


        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            string configurationName = TaskParameters!.GetParameter<SolidQueueStringParameter>(CONFIGURATION_NAME_PARAM_ID).Value;
            Model model = new Model(file.ModelDoc);

            // The outcome only goes to the log: a missing or misspelled name yields an error
            // entry, not an exception, so the task does not stop processing.
            bool success = model.ShowConfiguration(configurationName);

            if (success)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Successfully activated configuration '" + configurationName + "'"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to activate configuration '" + configurationName + "'"));
            }
        }

        /// <summary>
        /// Available at Standard tier and at every tier ordered above it.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
