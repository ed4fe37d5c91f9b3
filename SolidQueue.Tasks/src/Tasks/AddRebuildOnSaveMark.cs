/*
 * Sets or clears the rebuild-on-save flag on chosen configurations of a part or assembly. The
 * constructor registers three parameters under the ID constants. RegisterParameterEvents enables
 * the custom-names text only while 'Apply to' is CustomConfigurations. Execute reads those
 * parameters back to pick the configuration names and writes AddRebuildSaveMark on each one. There
 * is no version check and no read-back, so every configuration that resolves is logged as Added or
 * Removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivaLor.SolidWorks;
using SwConst = SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Add / Remove Rebuild On Save Mark",
                    "SolidQueue.Tasks.Icons.RebuildOnSaveMark-20x20.png",
                    "Configuration",
                    "Adds or removes the 'Rebuild on Save' mark for specified configuration(s)")]
    public class AddRebuildOnSaveMark : SolidQueueTask
    {
        /// <summary>
        /// These IDs are used both to register the parameters and to fetch them again in
        /// RegisterParameterEvents and Execute.
        /// </summary>
        internal const string REBUILD_ON_SAVE_MARK = "RebuildOnSaveMarkAction";
        internal const string CONFIGURATIONS_TO_APPLY_TO_PARAM_ID = "ConfigurationsToApplyTo";
        internal const string CUSTOM_CONFIGURATIONS_PARAM_ID = "CustomConfigurationNames";

        public AddRebuildOnSaveMark() : base(null)
        {
            // Defaults to Add. Execute treats any value other than Add as remove.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<AddRemoveMarkE>(REBUILD_ON_SAVE_MARK,
                                                                                         "Add / Remove 'Rebuild On Save' mark",
                                                                                         "Add or remove the 'Rebuild on Save' mark for the specified configuration(s)",
                                                                                         AddRemoveMarkE.Add));

            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<ConfigurationsToApplyToE>(CONFIGURATIONS_TO_APPLY_TO_PARAM_ID,
                                                                                                   "Apply to",
                                                                                                   "Configurations to add or remove the 'Rebuild On Save' mark to",
                                                                                                   ConfigurationsToApplyToE.All));

            // Names are split on '|' exactly as written, so spaces around a pipe become part of
            // the name that is looked up.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter(CUSTOM_CONFIGURATIONS_PARAM_ID,
                                                                           "Configuration Names",
                                                                           "Configuration names are case sensitive and must be separated by a pipe bar (|)",
                                                                           "Default|As Forged|As Machined"));
        }

        private enum AddRemoveMarkE
        {
            Add,
            Remove
        }

        public override List<SwConst.swDocumentTypes_e> SupportedDocumentTypes => new List<SwConst.swDocumentTypes_e>
        {
            SwConst.swDocumentTypes_e.swDocASSEMBLY,
            SwConst.swDocumentTypes_e.swDocPART
        };
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;
        public override bool SupportsSolidTask => true;


        private enum ConfigurationsToApplyToE
        {
            [Description("All Configurations")]
            All,
            [Description("Active Configuration")]
            ActiveConfiguration,
            [Description("Custom Configurations")]
            CustomConfigurations
        }

        /// <summary>
        /// Ties the Enabled flag of the custom-names parameter to the 'Apply to' choice, so the
        /// text can only be edited while CustomConfigurations is selected.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            var configurationsToApplyToParam = TaskParameters.GetParameter<SolidQueueEnumParameter<ConfigurationsToApplyToE>>(CONFIGURATIONS_TO_APPLY_TO_PARAM_ID);
            var customConfigurationsParam = TaskParameters.GetSingleParameter(CUSTOM_CONFIGURATIONS_PARAM_ID);
            configurationsToApplyToParam.ValueChanged += (s, n) =>
            {
                customConfigurationsParam.Enabled = configurationsToApplyToParam.Value == ConfigurationsToApplyToE.CustomConfigurations;
            };
            
            // Applies the rule to the current value as well, because the handler above reacts only
            // to changes made after it is attached.
            customConfigurationsParam.Enabled = configurationsToApplyToParam.Value == ConfigurationsToApplyToE.CustomConfigurations;
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // No version check is made here, so parts and assemblies both go straight on to
            // configuration selection.
            var model = new Model(file.ModelDoc);

            var configOptionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<ConfigurationsToApplyToE>>(CONFIGURATIONS_TO_APPLY_TO_PARAM_ID);
            var customConfigurationsParam = TaskParameters.GetParameter<SolidQueueStringParameter>(CUSTOM_CONFIGURATIONS_PARAM_ID);
            var configurationOption = configOptionParam.Value;
            var customConfigurations = customConfigurationsParam.Value;
            // With All, the list comes from the model. With ActiveConfiguration it holds one name.
            // With the custom text 'A|B|A|', the empty entry and the repeat are dropped, which
            // leaves A and B.
            var configurationsToApplyTo = configurationOption switch
            {
                ConfigurationsToApplyToE.All => model.GetConfigurationNames(),
                ConfigurationsToApplyToE.ActiveConfiguration => new List<string>
                                                                {
                                                                    model.ConfigurationManager.ActiveConfiguration.Name
                                                                },
                ConfigurationsToApplyToE.CustomConfigurations => customConfigurations.Split("|").Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList(),

                _ => throw new ArgumentOutOfRangeException(nameof(configurationOption))
            };

            // An empty list, for example custom text made only of pipes and spaces, ends the task
            // with a warning before anything is written.
            if (!configurationsToApplyTo.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No configurations were specified"));
                return;
            }

            // Read once, so every configuration in the loop receives the same action.
            var addMark = TaskParameters.GetSingleParameter(REBUILD_ON_SAVE_MARK).GetValue<AddRemoveMarkE>() == AddRemoveMarkE.Add;

            foreach (var configurationName in configurationsToApplyTo)
            {
                // An unknown name is logged as an error and skipped; the remaining names are still
                // processed.
                var config = model.GetConfigurationByName(configurationName);
                if (config == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Configuration '{configurationName}' does not exist in this model"));
                    continue;
                }

                // The property is written and success is logged without reading it back, so the
                // log entry reports the requested action.
                config.AddRebuildSaveMark = addMark;
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"{(addMark ? "Added" : "Removed")} 'Rebuild on Save' mark for configuration '{configurationName}'"));
            }
        }

        /// <summary>
        /// Available for Professional and for any tier ordered above it in SolidQueueTierE.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
    }
}
