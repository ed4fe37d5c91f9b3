/*
 * Sets or clears a configuration flag on chosen configurations of a part or assembly, and logs
 * each result. The constructor registers three parameters under the ID constants.
 * RegisterParameterEvents ties the custom-names field to the 'Apply to' choice. Execute reads the
 * same parameters back by those IDs, so the constants must stay in step with every lookup. Execute
 * checks the SolidWorks version year, builds the list of configuration names, and then writes
 * LargeDesignReviewMark on each configuration and reads it back to decide between a success entry
 * and a warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivaLor.SolidWorks;
using SwConst = SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Add / Remove Display Data Mark",
                    "SolidQueue.Tasks.Icons.DisplayDataMark-20x20.png",
                    "Configuration",
                    "Adds or removes the 'Display Data' mark ('Large Design Review' mark prior to Solidworks 2019) for specified configuration(s)")]
    public class AddDisplayDataMark : SolidQueueTask
    {
        /// <summary>
        /// Every registration and lookup in this class goes through these constants, so the ID a
        /// parameter is registered under and the ID it is fetched by cannot drift apart.
        /// </summary>
        internal const string DISPLAY_DATA_MARK = "DisplayDataMarkAction";
        internal const string CONFIGURATIONS_TO_APPLY_TO_PARAM_ID = "ConfigurationsToApplyTo";
        internal const string CUSTOM_CONFIGURATIONS_PARAM_ID = "CustomConfigurationNames";

        public AddDisplayDataMark() : base(null)
        {
            // Defaults to Add. Execute compares the stored value only against AddRemoveMarkE.Add,
            // so any other value is treated as remove.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<AddRemoveMarkE>(DISPLAY_DATA_MARK,
                                                                                         "Add / Remove 'Display Data' mark",
                                                                                         "Add or remove the 'Display Data' mark for the specified configuration(s)",
                                                                                         AddRemoveMarkE.Add));

            // Defaults to All, so the custom-names field starts disabled once
            // RegisterParameterEvents has run.
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<ConfigurationsToApplyToE>(CONFIGURATIONS_TO_APPLY_TO_PARAM_ID,
                                                                                                   "Apply to",
                                                                                                   "Configurations to add or remove the 'Display Data' mark to",
                                                                                                   ConfigurationsToApplyToE.All));

            // Execute splits this text on '|' without trimming, so in 'Default | As Forged' the
            // spaces around the pipe become part of the names looked up.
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

        public override bool SupportsSolidTask => true;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;


        /// <summary>
        /// The Description attributes attach display text to each member. Execute's switch has an
        /// arm for all three members, and any other value reaches the throwing default arm.
        /// </summary>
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
        /// The custom-names field is editable only while CustomConfigurations is selected. The
        /// handler captures the two parameter objects fetched here and updates the Enabled flag on
        /// every later change.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            var configurationsToApplyToParam = TaskParameters.GetParameter<SolidQueueEnumParameter<ConfigurationsToApplyToE>>(CONFIGURATIONS_TO_APPLY_TO_PARAM_ID);
            var customConfigurationsParam = TaskParameters.GetSingleParameter(CUSTOM_CONFIGURATIONS_PARAM_ID);
            configurationsToApplyToParam.ValueChanged += (s, n) =>
            {
                customConfigurationsParam.Enabled = configurationsToApplyToParam.Value == ConfigurationsToApplyToE.CustomConfigurations;
            };

            // Applies the same rule for the current value, because the handler above reacts only
            // to changes made after it is attached.
            customConfigurationsParam.Enabled = configurationsToApplyToParam.Value == ConfigurationsToApplyToE.CustomConfigurations;
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var solidWorksApp = new SolidWorksApplication(file.Sldworks);
            var model = new Model(file.ModelDoc);

            // The mark name appears only in log text. The property written below is
            // LargeDesignReviewMark whichever name is shown.
            var markName = "Display Data";
            var solidWorksVersion = solidWorksApp.GetSolidWorksVersion();
            // A year of 2019 or earlier switches to the older name and stops on parts. For
            // example, year 2019 with a part logs a warning and returns before any configuration
            // is touched, while year 2021 with a part carries on.
            if (solidWorksVersion.Year <= 2019)
            {
                markName = "Large Design Review";
                if (model.ModelType != SwConst.swDocumentTypes_e.swDocASSEMBLY)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"'{markName}' mark can only be added to assemblies prior to SolidWorks 2019"));
                    return;
                }
            }

            var configOptionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<ConfigurationsToApplyToE>>(CONFIGURATIONS_TO_APPLY_TO_PARAM_ID);
            var customConfigurationsParam = TaskParameters.GetParameter<SolidQueueStringParameter>(CUSTOM_CONFIGURATIONS_PARAM_ID);
            var configurationOption = configOptionParam.Value;
            var customConfigurations = customConfigurationsParam.Value;
            // Example for CustomConfigurations: 'Default||Default|  |As Machined' splits into five
            // entries. The empty and whitespace entries are dropped and the duplicate is removed
            // by a case-sensitive Distinct, which leaves Default and As Machined.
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

            // With CustomConfigurations the list is empty when the text holds only pipes or
            // spaces. The task then warns and changes nothing.
            if (!configurationsToApplyTo.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No configurations were specified"));
                return;
            }

            // Read once, outside the loop, so every configuration gets the same action.
            var addMark = TaskParameters.GetSingleParameter(DISPLAY_DATA_MARK).GetValue<AddRemoveMarkE>() == AddRemoveMarkE.Add;

            foreach (var configurationName in configurationsToApplyTo)
            {
                // A name that does not resolve is logged as an error, and the loop goes on with
                // the remaining names.
                var config = model.GetConfigurationByName(configurationName);
                if (config == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Configuration '{configurationName}' does not exist in this model"));
                    continue;
                }
                config.LargeDesignReviewMark = addMark;
                // Reads the property back after writing it. A value that did not take is logged as
                // a warning rather than an error, and the loop continues.
                if (config.LargeDesignReviewMark == addMark)
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"{(addMark ? "Added" : "Removed")} '{markName}' mark for configuration '{configurationName}'"));
                else
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to {(addMark ? "add" : "remove")} '{markName}' mark for configuration '{configurationName}'"));
            }
        }

        /// <summary>
        /// Available for Professional and for any tier ordered above it in SolidQueueTierE.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Professional;
    }
}
