/*
 * Defines a queue task that assigns a material from a chosen material database to some or all
 * configurations of a part document. The constructor registers five parameters. It wires change
 * handlers so that the database choice fills the classification list, the classification fills the
 * material name list, and the configuration mode turns the custom names field on or off. Execute
 * later reads these values and builds the list of target configurations. After checking the
 * material name and database, it sets the material on each listed configuration that exists in the
 * model and logs every outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Apply Material",
        "SolidQueue.Tasks.Icons.ApplyMaterial-20x20.png",
        "Part", "Applies material to the Part Document.", "")]
    public class ApplyMaterial : SolidQueueTask
    {
        /// <summary>
        /// Parameter ids are used both to register each parameter and to look it up again in
        /// Execute, so registration and lookup must share the same constant.
        /// </summary>
        private const string _materialDatabasesParamId = "MaterialDatabases";
        private const string _materialClassificationParamId = "MaterialClassification";
        private const string _materialNameSelectionParamId = "MaterialNameSelection";
        private const string _configurationsToApplyToParamId = "ConfigurationsToApplyTo";
        private const string _customConfigurationsParamId = "CustomConfigurationNames";

        public ApplyMaterial(IApplicationData applicationData) : base(applicationData)
        {
            // The three combo boxes start with empty source lists and no value. Their choices are
            // filled only by the change handlers below, as the user picks the upstream values.
            var materialDatabasesParam = new SolidQueueComboBoxParameter<PrivaLor.SolidWorks.MaterialDatabase>
            (
                _materialDatabasesParamId,
                "Material Database",
                "The type of material",
                new List<ComboBoxSourceData<PrivaLor.SolidWorks.MaterialDatabase>>(),
                null
            );
            var materialClassificationParam = new SolidQueueComboBoxParameter<PrivaLor.SolidWorks.MaterialClassification>
            (
                _materialClassificationParamId,
                "Material Type",
                "The type of material",
                new List<ComboBoxSourceData<PrivaLor.SolidWorks.MaterialClassification>>(),
                null
            );
            var materialNameSelectionParam = new SolidQueueComboBoxParameter<string>
            (
                _materialNameSelectionParamId,
                "Material Name",
                "The name of material",
                new List<ComboBoxSourceData<string>>(),
                null
            );

            TaskParameters.RegisterParameter(materialDatabasesParam);
            TaskParameters.RegisterParameter(materialClassificationParam);
            TaskParameters.RegisterParameter(materialNameSelectionParam);


            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<ConfigurationsToApplyToE>(
                _configurationsToApplyToParamId,
                "Apply to",
                "Configurations to apply material to",
                ConfigurationsToApplyToE.All));

            // The default text shows the expected format: three configuration names joined by the
            // pipe character.
            TaskParameters.RegisterParameter(new SolidQueueStringParameter
            (
                _customConfigurationsParamId,
                "Configuration Names",
                "Configuration names are case sensitive and must be separated by a pipe bar (|)",
                "Default|As Forged|As Machined"
            ));

            void _updateMaterialClassifications()
            {
                // With no database selected, the classification box is disabled and its source
                // becomes null through the null-conditional chain.
                materialClassificationParam.Enabled = materialDatabasesParam.Value != null;

                materialClassificationParam.SourceData = materialDatabasesParam.Value?.GetMaterialClassifications()
                    .Select(c => new ComboBoxSourceData<PrivaLor.SolidWorks.MaterialClassification>(c, c.Name))
                    .ToList();
            }

            void _updateMaterialNames()
            {
                // This needs the classification box to be enabled as well as set. Clearing the
                // database therefore disables the name box even while an old classification value
                // is still held.
                materialNameSelectionParam.Enabled = materialClassificationParam.Enabled && materialClassificationParam.Value != null;

                materialNameSelectionParam.SourceData = ComboBoxSourceData<string>.GetStringSource(materialClassificationParam.Value?.Materials
                    .Select(m => m.Name));
            }

            materialDatabasesParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<PrivaLor.SolidWorks.MaterialDatabase>.Value))
                {
                    // Order matters here. Classifications are refreshed first, so the name refresh
                    // reads the classification box's updated Enabled flag.
                    _updateMaterialClassifications();
                    _updateMaterialNames();
                }
            };

            materialClassificationParam.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SolidQueueParameter<PrivaLor.SolidWorks.MaterialClassification>.Value))
                {
                    // A new classification only changes the material names; the database and
                    // classification lists stay as they are.
                    _updateMaterialNames();
                }
            };
            {
                // These are read back from the registry by id, which works only because both
                // parameters were registered above.
                ISolidQueueParameter customConfigurationsParam = this.TaskParameters.GetParameter<SolidQueueStringParameter>(_customConfigurationsParamId);
                SolidQueueEnumParameter<ConfigurationsToApplyToE> configurationsToApplyToParam = this.TaskParameters.GetParameter<SolidQueueEnumParameter<ConfigurationsToApplyToE>>(_configurationsToApplyToParamId);

                void _updateCustomConfigurationsEnabled()
                {
                    // The names field is editable only in Custom Configurations mode; Execute
                    // ignores its text in the other modes.
                    customConfigurationsParam.Enabled = configurationsToApplyToParam.Value == ConfigurationsToApplyToE.CustomConfigurations;
                }

                configurationsToApplyToParam.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(SolidQueueParameter<ConfigurationsToApplyToE>.Value))
                        _updateCustomConfigurationsEnabled();
                };
            }
        }

        private enum ConfigurationsToApplyToE
        {
            /// <summary>
            /// The Description attributes give the text shown for each option.
            /// </summary>
            [Description("All Configurations")]
            All,
            [Description("Active Configuration")]
            ActiveConfiguration,
            [Description("Custom Configurations")]
            CustomConfigurations,
        }

        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes
        {
            get => new List<SolidWorks.Interop.swconst.swDocumentTypes_e>
            {
                SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART
            };
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The material name is checked first. A blank or whitespace-only name logs an error
            // and stops before the model is touched.
            string materialNameSelection = TaskParameters.GetSingleParameter(_materialNameSelectionParamId).GetValue<string>();
            if (string.IsNullOrWhiteSpace(materialNameSelection))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No material was specified"));
                return;
            }

            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);

            ConfigurationsToApplyToE configurationsToApplyTo = TaskParameters.GetParameter<SolidQueueEnumParameter<ConfigurationsToApplyToE>>(
                _configurationsToApplyToParamId).Value;

            var customConfigurations = TaskParameters.GetParameter<SolidQueueStringParameter>(
                _customConfigurationsParamId).Value;

            var availableConfigurations = model.GetConfigurationNames();

            // For custom mode the text is split on pipes, with blank entries and repeats removed.
            // For example, "Default||As Forged|Default" gives Default and As Forged. Active mode
            // yields only the active configuration's name.
            var configurations =
                configurationsToApplyTo switch
                {
                    ConfigurationsToApplyToE.All => availableConfigurations,
                    ConfigurationsToApplyToE.ActiveConfiguration => new List<string>
                    {
                        model.ConfigurationManager.ActiveConfiguration.Name
                    },
                    ConfigurationsToApplyToE.CustomConfigurations => customConfigurations.Split("|")
                        .Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList(),
                    _ => throw new ArgumentOutOfRangeException("configurationOption"),
                };

            // An empty list arises, for example, from custom text made only of pipes and spaces,
            // or from a model that reports no configuration names.
            if (!configurations.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No configurations were specified"));
                return;
            }

            // The database is checked after the configurations, so when both are missing only the
            // configuration error is logged.
            PrivaLor.SolidWorks.MaterialDatabase materialDatabase = TaskParameters.GetParameter<SolidQueueComboBoxParameter
                <PrivaLor.SolidWorks.MaterialDatabase>>(_materialDatabasesParamId).Value;
            if (materialDatabase == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No material database was specified"));
                return;
            }

            PrivaLor.SolidWorks.Part part = model.AsPart();
            foreach (string configuration in configurations)
            {
                // A name the model does not have gets a warning and is skipped, while the
                // remaining configurations still receive the material.
                if (!availableConfigurations.Contains(configuration))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Configuration '{configuration}' does not exist in this model"));
                    continue;
                }
                // The material is identified by the database file path plus the material name.
                part.SetMaterialPropertyName(configuration, materialDatabase.FilePath, materialNameSelection);
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Applied material '{materialNameSelection}' in material database '{materialDatabase.Name}' to configuration '{configuration}'"));
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // The task is offered for any tier whose enum value is Standard or higher.
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
