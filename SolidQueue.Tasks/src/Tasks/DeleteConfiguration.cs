/*
 * Deletes one configuration named by a parameter whose text is evaluated against the current
 * document's special variables. Execute resolves the name first. If the name matches the active
 * configuration, ignoring case, Execute either stops or first activates another configuration, so
 * the target is no longer active when DeleteConfiguration2 runs. The boolean parameter decides
 * which of the two happens. The result of DeleteConfiguration2 chooses between a success entry and
 * a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;


namespace SolidQueue.Tasks
{
    [SolidQueueTask("Delete Configuration",
                    "SolidQueue.Tasks.Icons.DeleteConfiguration-20x20.png",
                    "Configuration",
                    "Deletes a specified configuration")]
    public class DeleteConfiguration : SolidQueueTask
    {
        /// <summary>
        /// Both IDs are used to register the parameters in the constructor and to read them back in
        /// Execute.
        /// </summary>
        internal const string CONFIGURATION_NAME_PARAM_ID = "ConfigurationName";
        internal const string DELETE_IF_ACTIVE_CONFIGURATION_PARAM_ID = "DeleteIfActive";

        public DeleteConfiguration() : base(null)
        {
            // Evaluated against each file's special variables in Execute, so one task setting can
            // name a different configuration per document.
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(CONFIGURATION_NAME_PARAM_ID,
                                                                                    "Configuration Name", 
                                                                                    "The name of the configuration to delete",
                                                                                    null,
                                                                                    null));
            // Defaults to false, so an active configuration is left in place unless the user turns
            // this on.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(DELETE_IF_ACTIVE_CONFIGURATION_PARAM_ID,
                                                                            "Delete even if active configuration",
                                                                            "If checked the task will delete the specified configuration even if it is the active configuration. This will result in a different configuration being activated. Otherwise the configuration will not be deleted if it is the active configuration.",
                                                                            false));
                                                                                    
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>
        {
            swDocumentTypes_e.swDocPART,
            swDocumentTypes_e.swDocASSEMBLY
        };

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Variables are gathered from this document before the name is evaluated, so the name
            // reflects the file being processed.
            var svars = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
            var configurationName = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(CONFIGURATION_NAME_PARAM_ID).GetEvaluatedString(svars);
            var deleteIfActive = TaskParameters.GetParameter<SolidQueueBooleanParameter>(DELETE_IF_ACTIVE_CONFIGURATION_PARAM_ID).Value;

            var model = new Model(file.ModelDoc);
            // The active check ignores case. For example, with 'Default' active and the name
            // 'default', this branch is taken.
            if (model.ConfigurationManager.ActiveConfiguration.Name.Equals(configurationName, StringComparison.OrdinalIgnoreCase))
            {
                if (!deleteIfActive)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The configuration '" + configurationName + "' is the currently active configuration and cannot not be deleted"));
                    return;
                }
                // FirstOrDefault returns null when every configuration name equals the target
                // exactly. For a model with only that configuration, this ends the task with a
                // warning.
                var newActiveConfig = model.GetConfigurationNames().FirstOrDefault(n => !n.Equals(configurationName));
                if (newActiveConfig == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The configuration '{configurationName}' is the only configuration in the model and therefore cannot be deleted"));
                    return;
                }

                // The active configuration is switched before deletion is attempted, so it stays
                // switched even if the deletion below fails.
                model.ShowConfiguration(newActiveConfig);
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"The currently active configuration is '{configurationName}'. Activated configuration '{newActiveConfig}' so that it can be deleted."));
            }

            // Only the boolean result decides which entry is logged, and a failed deletion does
            // not throw.
            if (model.COMObject.DeleteConfiguration2(configurationName))
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Successfully deleted configuration '" + configurationName + "'"));
            else
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Failed to deleted configuration '" + configurationName + "'"));
        }
        /// <summary>
        /// Available for Professional and for any tier ordered above it in SolidQueueTierE.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
    }
}
