/*
 * Defines a queue task that copies a model's custom properties from one scope, either the general
 * document-level set or one named configuration, into another scope: the general set, one named
 * configuration or every configuration. The constructor registers six parameters keyed by the ID
 * constants, and RegisterParameterEvents adds rules that reshape, show or enable them as their
 * values change. Each Execute overload first snapshots the parameter values into Inputs and
 * validates them. It then reads the source property list once and runs a local CopyProperties loop
 * against each destination. One overload works on an open model through custom property managers,
 * the other on a Document Manager document through delegates.
 */
using SolidQueue;

using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;

using SolidWorks.Interop.swdocumentmgr;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Task metadata is supplied through the attribute; the class itself keeps no state beyond its
    /// registered parameters.
    /// </summary>
    [SolidQueueTask(
        "Copy Custom Properties",
        "SolidQueue.Tasks.Icons.CustomProperties-20x20.png",
        "Custom Properties",
        "Copies custom properties within a model",
        "")]
    public class CopyCustomProperties : SolidQueueTask
    {
        /// <summary>
        /// Parameter IDs shared by the constructor, RegisterParameterEvents and Inputs.GetInputs,
        /// so a rename must stay consistent across all three or parameter lookups by ID will fail.
        /// </summary>
        internal const string PROPERTIES_TO_COPY_FROM_ID = "PropertiesToCopyFrom";
        internal const string CONFIGURATION_TO_COPY_FROM_NAME_ID = "ConfigurationToCopyFrom";
        internal const string PROPERTIES_TO_COPY_TO_ID = "PropertiesToCopyTo";
        internal const string COPY_TO_ALL_CONFIGURATIONS_ID = "CopyToAllConfigurations";
        internal const string CONFIGURATION_TO_COPY_TO_NAME_ID = "ConfigurationToCopyName";
        internal const string OVERWRITE_ID = "Overwrite";

        /// <summary>
        /// Registers the six parameters in display order; the two configuration-name fields and the
        /// copy-to-all flag start hidden until the event rules reveal them.
        /// </summary>
        public CopyCustomProperties()
        {
            var propertiesToCopyFromParam = new SolidQueueEnumParameter<CustomPropertyTypeE>(
                PROPERTIES_TO_COPY_FROM_ID,
                "Copy From",
                "The type of properties to copy from",
                defaultValue: default);

            this.TaskParameters.RegisterParameter(propertiesToCopyFromParam);

            var configurationToCopyFromName = new SolidQueueStringParameter(
                CONFIGURATION_TO_COPY_FROM_NAME_ID,
                "Configuration Name",
                "The configuration to copy properties from",
                "Configuration to copy from") { Visible = false };

            this.TaskParameters.RegisterParameter(configurationToCopyFromName);

            // The destination list drops the general type only when the source is general, so
            // general cannot be copied onto itself. The filter runs here once, using the source
            // parameter's value at construction; later changes rebuild the list in
            // RegisterParameterEvents.
            var destinationSourceData = ComboBoxSourceData<CustomPropertyTypeE>.GetEnumSource()
                .Where(d => propertiesToCopyFromParam.Value == CustomPropertyTypeE.NonConfigurationSpecific ? d.Value != propertiesToCopyFromParam.Value : true)
                .ToList();

            var propertiesToCopyToParam = new SolidQueueComboBoxParameter<CustomPropertyTypeE>(
                PROPERTIES_TO_COPY_TO_ID,
                "Copy To",
                "The type of properties to copy to",
                destinationSourceData,
                defaultValue: default);

            this.TaskParameters.RegisterParameter(propertiesToCopyToParam);

            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                COPY_TO_ALL_CONFIGURATIONS_ID,
                "Copy To All Configurations",
                "Copy the properties to all configurations",
                defaultValue: false)
            { Visible = false });

            this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(
                CONFIGURATION_TO_COPY_TO_NAME_ID,
                "Configuration Name",
                "The configuration to copy properties to",
                "Configuration to copy to") { Visible = false });

            // The ID doubles as the display label for this parameter.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                OVERWRITE_ID,
                OVERWRITE_ID,
                "Overwrites existing custom property values",
                defaultValue: false));
        }

        /// <summary>
        /// Wires the dependencies between parameters; each handler captures the parameter objects
        /// fetched here, so it acts on these same instances whenever a value changes.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            var propertiesToCopyFromParam = this.TaskParameters.GetSingleParameter(PROPERTIES_TO_COPY_FROM_ID);
            var configurationToCopyFromNameParam = this.TaskParameters.GetSingleParameter(CONFIGURATION_TO_COPY_FROM_NAME_ID);
            var propertiesToCopyToParam = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<CustomPropertyTypeE>>(PROPERTIES_TO_COPY_TO_ID);
            var copyToAllConfigurationsParam = this.TaskParameters.GetSingleParameter(COPY_TO_ALL_CONFIGURATIONS_ID);
            var configurationToCopyToNameParam = this.TaskParameters.GetSingleParameter(CONFIGURATION_TO_COPY_TO_NAME_ID);

            propertiesToCopyFromParam.ValueChanged += (sender, value) =>
            {
                var propertyType = (CustomPropertyTypeE)value;

                // Rebuilds the destination choices with the same rule as the constructor, e.g.
                // choosing general as the source leaves only configuration specific as a
                // destination.
                propertiesToCopyToParam.SourceData = ComboBoxSourceData<CustomPropertyTypeE>.GetEnumSource()
                    .Where(d => propertyType == CustomPropertyTypeE.NonConfigurationSpecific ? d.Value != propertyType : true)
                    .ToList();

                // Clears the previous destination choice, since it may no longer be in the rebuilt
                // list.
                propertiesToCopyToParam.Value = default;

                // The source configuration name matters only for a configuration-specific source,
                // which matches the check in ValidateInputs.
                configurationToCopyFromNameParam.Visible = propertyType == CustomPropertyTypeE.ConfigurationSpecific;
            };

            // Copy-to-all and the target configuration name apply only when the destination is
            // configuration specific, so both are shown or hidden together.
            propertiesToCopyToParam.ValueChanged += (sender, value) =>
            {
                var isConfigSpecific = (CustomPropertyTypeE)value == CustomPropertyTypeE.ConfigurationSpecific;

                copyToAllConfigurationsParam.Visible = isConfigSpecific;
                configurationToCopyToNameParam.Visible = isConfigSpecific;
            };

            // When copying to all configurations, a single target name is irrelevant, so its field
            // is disabled rather than hidden.
            copyToAllConfigurationsParam.ValueChanged += (sender, value) =>
            {
                configurationToCopyToNameParam.Enabled = !(bool)value;
            };
        }

        public override bool SupportsSolidTask => true;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Path for a model opened in the full application: validate, collect source properties
        /// with their text, then write them to each destination through a custom property manager.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Values are read once into an immutable snapshot so the whole run sees one consistent
            // set of settings.
            var inputs = Inputs.GetInputs(this);

            if (!inputs.ValidateInputs(out var validateErrorMessage))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, validateErrorMessage));
                return;
            }

            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);

            List<CustomPropertyWithText> propertiesToCopy;

            if (inputs.PropertiesToCopyFrom == CustomPropertyTypeE.NonConfigurationSpecific)
            {
                propertiesToCopy = model.Extension.CustomPropertyManager().GetAllWithText();
            }
            else if (inputs.PropertiesToCopyFrom == CustomPropertyTypeE.ConfigurationSpecific)
            {
                var configurationCustomPropertyManager = model.Extension.CustomPropertyManager(inputs.ConfigurationToCopyFromName);

                // A null manager is treated as meaning the named configuration does not exist; the
                // task logs an error and stops before anything is written.
                if (configurationCustomPropertyManager == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The configuration to copy from '{inputs.ConfigurationToCopyFromName}' does not exist"));
                    return;
                }

                propertiesToCopy = configurationCustomPropertyManager.GetAllWithText();
            }
            else
            {
                // Reached for any value outside the two named members, including the enum's zero
                // value.
                throw new ArgumentOutOfRangeException(PROPERTIES_TO_COPY_FROM_ID);
            }

            if (inputs.PropertiesToCopyTo == CustomPropertyTypeE.NonConfigurationSpecific)
            {
                CopyProperties(model.Extension.CustomPropertyManager(), inputs);
            }
            else if (inputs.PropertiesToCopyTo == CustomPropertyTypeE.ConfigurationSpecific)
            {
                // In copy-to-all mode every configuration returned by the model is a destination,
                // which can include the source configuration itself.
                if (inputs.CopyToAllConfigurations)
                {
                    var configurationNames = model.GetConfigurationNames();

                    foreach (var configurationName in configurationNames)
                    {
                        CopyProperties(model.Extension.CustomPropertyManager(configurationName), inputs, configurationName: configurationName);
                    }
                }
                else
                {
                    var configurationCustomPropertyManager = model.Extension.CustomPropertyManager(inputs.ConfigurationToCopyToName);

                    if (configurationCustomPropertyManager == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The configuration to copy to '{inputs.ConfigurationToCopyToName}' does not exist"));
                        return;
                    }

                    CopyProperties(configurationCustomPropertyManager, inputs, configurationName: inputs.ConfigurationToCopyToName);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(PROPERTIES_TO_COPY_TO_ID);
            }

            // Local function that captures propertiesToCopy and logger; it is called once per
            // destination manager. A blank configurationName selects the "general custom
            // properties" wording in the log.
            void CopyProperties(
                ModelCustomPropertyManager cpm,
                Inputs inputs,
                string configurationName = "")
            {
                foreach (var propertyToCopy in propertiesToCopy)
                {
                    if (!inputs.Overwrite)
                    {
                        // The existing names are read again for each property, so the check
                        // reflects the destination as it stands at that moment.
                        var existingPropertyNames = cpm.GetAll()
                            .Select(p => p.Name)
                            .ToList();

                        // The name match ignores case, so with Overwrite off a source "Material"
                        // is skipped when the destination already has "MATERIAL".
                        var propertyExists = existingPropertyNames.Contains(propertyToCopy.Name, StringComparer.OrdinalIgnoreCase);

                        if (propertyExists)
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Skipping existing property '{propertyToCopy.Name}' as overwrite is not checked"));
                            continue;
                        }
                    }

                    // With the delete-and-add option, an existing property of the same name is
                    // replaced. Because skipping happens above when Overwrite is off, replacement
                    // only happens when Overwrite is on. The property's Text and Type are passed,
                    // and the out value is discarded.
                    var succeeded = cpm.Add(
                        propertyToCopy.Name,
                        propertyToCopy.Text,
                        out _,
                        overwriteExisting: global::SolidWorks.Interop.swconst.swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd,
                        propertyToCopy.Type);

                    // Each property gets its own log entry, so one failure is reported as an error
                    // without stopping the rest of the loop.
                    var operationText = succeeded ? "Successfully copied" : "Failed to add";

                    logger.Log(new ReportEntry(
                        succeeded ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"{operationText} property '{propertyToCopy.Name}' with value '{propertyToCopy.Text}' to the {(string.IsNullOrWhiteSpace(configurationName) ? "general custom properties" : $"configuration '{configurationName}'")}"));
                }
            }
        }

        /// <summary>
        /// Document Manager path with the same flow as the other overload; the document and its
        /// configurations expose add, list, exists and delete operations, which are passed as
        /// delegates.
        /// </summary>
        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            var inputs = Inputs.GetInputs(this);

            if (!inputs.ValidateInputs(out var validateErrorMessage))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, validateErrorMessage));
                return;
            }

            // Wraps the raw Document Manager document in the helper type that provides the
            // property and configuration operations used below.
            var model = new DMDocument((ISwDMDocument)file.DMDocument);

            List<DMCustomProperty> propertiesToCopy;

            if (inputs.PropertiesToCopyFrom == CustomPropertyTypeE.NonConfigurationSpecific)
            {
                propertiesToCopy = model.GetAllCustomPropertiesWithValues();
            }
            else if (inputs.PropertiesToCopyFrom == CustomPropertyTypeE.ConfigurationSpecific)
            {
                var configuration = model.ConfigurationManager.GetConfigurationByName(inputs.ConfigurationToCopyFromName);

                if (configuration == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The configuration to copy from '{inputs.ConfigurationToCopyFromName}' does not exist"));
                    return;
                }

                propertiesToCopy = configuration.GetAllCustomPropertiesWithValues();
            }
            else
            {
                throw new ArgumentOutOfRangeException(PROPERTIES_TO_COPY_FROM_ID);
            }

            if (inputs.PropertiesToCopyTo == CustomPropertyTypeE.NonConfigurationSpecific)
            {
                // Method groups let the one CopyProperties loop target either the document-level
                // set or a configuration's set without branching inside it.
                CopyProperties(
                    model.AddCustomProperty,
                    model.GetAllCustomPropertiesWithValues,
                    model.CustomPropertyExists,
                    model.DeleteCustomProperty,
                    inputs);
            }
            else if (inputs.PropertiesToCopyTo == CustomPropertyTypeE.ConfigurationSpecific)
            {
                if (inputs.CopyToAllConfigurations)
                {
                    // Each name is resolved to its configuration before its operations are handed
                    // to CopyProperties.
                    var configurationNames = model.ConfigurationManager.GetConfigurationNames();

                    foreach (var configurationName in configurationNames)
                    {
                        var configuration = model.ConfigurationManager.GetConfigurationByName(configurationName);

                        CopyProperties(
                            configuration.AddCustomProperty,
                            configuration.GetAllCustomPropertiesWithValues,
                            configuration.CustomPropertyExists,
                            configuration.DeleteCustomProperty,
                            inputs,
                            configurationName: configurationName);
                    }
                }
                else
                {
                    var configuration = model.ConfigurationManager.GetConfigurationByName(inputs.ConfigurationToCopyToName);

                    if (configuration == null)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The configuration to copy to '{inputs.ConfigurationToCopyToName}' does not exist"));
                        return;
                    }

                    CopyProperties(
                        configuration.AddCustomProperty,
                        configuration.GetAllCustomPropertiesWithValues,
                        configuration.CustomPropertyExists,
                        configuration.DeleteCustomProperty,
                        inputs,
                        configurationName: inputs.ConfigurationToCopyToName);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException(PROPERTIES_TO_COPY_TO_ID);
            }

            // Local loop over the captured propertiesToCopy. For each property it applies the skip
            // rule, removes any existing entry, then adds it and logs the result.
            void CopyProperties(
                Func<string, SwDmCustomInfoType, string, bool> addPropertyFunc,
                Func<List<DMCustomProperty>> existingPropertiesFunc,
                Func<string, bool> customPropertyExistsFunc,
                Func<string, bool> deleteCustomPropertyFunc,
                Inputs inputs,
                string configurationName = "")
            {
                foreach (var propertyToCopy in propertiesToCopy)
                {
                    // Same case-insensitive skip rule as the other overload, built from a fresh
                    // destination list for each property.
                    if (!inputs.Overwrite)
                    {
                        var existingPropertyNames = existingPropertiesFunc.Invoke()
                            .Select(p => p.Name)
                            .ToList();

                        var propertyExists = existingPropertyNames.Contains(propertyToCopy.Name, StringComparer.OrdinalIgnoreCase);

                        if (propertyExists)
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Skipping existing property '{propertyToCopy.Name}' as overwrite is not checked"));
                            continue;
                        }
                    }

                    // An existing property is deleted first so that the following add creates a
                    // new entry under that name.
                    if (customPropertyExistsFunc.Invoke(propertyToCopy.Name))
                    {
                        deleteCustomPropertyFunc.Invoke(propertyToCopy.Name);
                    }

                    // A non-blank linked property is written in place of the value. For example,
                    // with an empty LinkedProperty and EvaluatedValue "12.5", the string "12.5" is
                    // written and logged.
                    var evaluatedValueOfPropertyToCopy = string.IsNullOrWhiteSpace(propertyToCopy.LinkedProperty) ? propertyToCopy.EvaluatedValue : propertyToCopy.LinkedProperty;

                    var succeeded = addPropertyFunc.Invoke(
                        propertyToCopy.Name,
                        propertyToCopy.Type,
                        evaluatedValueOfPropertyToCopy);

                    var operationText = succeeded ? "Successfully copied" : "Failed to add";

                    logger.Log(new ReportEntry(
                        succeeded ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Error,
                        $"{operationText} property '{propertyToCopy.Name}' with value '{evaluatedValueOfPropertyToCopy}' to the {(string.IsNullOrWhiteSpace(configurationName) ? "general custom properties" : $"configuration '{configurationName}'")}"));
                }
            };
        }

        /// <summary>
        /// The comparison with the enum's zero value includes the task in that tier and every tier
        /// ranked above it.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= default(SolidQueueTierE);

        /// <summary>
        /// Members start at 1, so the enum's default of 0 names neither type, and both Execute
        /// overloads throw for it.
        /// </summary>
        internal enum CustomPropertyTypeE
        {
            [Description("Non configuration specific (general)")]
            NonConfigurationSpecific = 1,

            [Description("Configuration specific")]
            ConfigurationSpecific = 2,
        }

        /// <summary>
        /// Immutable snapshot of the six parameter values, built only through GetInputs.
        /// </summary>
        private class Inputs
        {
            private Inputs(
                CustomPropertyTypeE propertiesToCopyFrom,
                string configurationToCopyFromName,
                CustomPropertyTypeE propertiesToCopyTo,
                bool copyToAllConfigurations,
                string configurationToCopyToName,
                bool overwrite)
            {
                this.PropertiesToCopyFrom = propertiesToCopyFrom;
                this.ConfigurationToCopyFromName = configurationToCopyFromName;
                this.PropertiesToCopyTo = propertiesToCopyTo;
                this.CopyToAllConfigurations = copyToAllConfigurations;
                this.ConfigurationToCopyToName = configurationToCopyToName;
                this.Overwrite = overwrite;
            }

            public CustomPropertyTypeE PropertiesToCopyFrom { get; }

            public string ConfigurationToCopyFromName { get; }

            public CustomPropertyTypeE PropertiesToCopyTo { get; }

            public bool CopyToAllConfigurations { get; }

            public string ConfigurationToCopyToName { get; }

            public bool Overwrite { get; }

            /// <summary>
            /// Returns false with a message on the first missing configuration name it finds; on
            /// success the message is empty.
            /// </summary>
            public bool ValidateInputs(out string errorMessage)
            {
                // Blank or whitespace-only names count as missing.
                if (this.PropertiesToCopyFrom == CustomPropertyTypeE.ConfigurationSpecific && string.IsNullOrWhiteSpace(this.ConfigurationToCopyFromName))
                {
                    errorMessage = "The configuration name to copy properties from is not specified";
                    return false;
                }

                // A target name is required only for a configuration-specific destination that is
                // not copying to all configurations.
                if (this.PropertiesToCopyTo == CustomPropertyTypeE.ConfigurationSpecific && !this.CopyToAllConfigurations && string.IsNullOrWhiteSpace(this.ConfigurationToCopyToName))
                {
                    errorMessage = "The configuration name to copy properties to is not specified";
                    return false;
                }

                errorMessage = string.Empty;
                return true;
            }

            /// <summary>
            /// Reads each parameter by its ID and casts it to its declared type, so all six must
            /// have been registered by the constructor.
            /// </summary>
            public static Inputs GetInputs(CopyCustomProperties task)
            {
                var propertiesToCopyFrom = task.TaskParameters.GetSingleParameter(PROPERTIES_TO_COPY_FROM_ID).GetValue<CustomPropertyTypeE>();
                var configurationToCopyFromName = task.TaskParameters.GetSingleParameter(CONFIGURATION_TO_COPY_FROM_NAME_ID).GetValue<string>();
                var propertiesToCopyTo = task.TaskParameters.GetSingleParameter(PROPERTIES_TO_COPY_TO_ID).GetValue<CustomPropertyTypeE>();
                var copyToAllConfigurations = task.TaskParameters.GetSingleParameter(COPY_TO_ALL_CONFIGURATIONS_ID).GetValue<bool>();
                var configurationToCopyToName = task.TaskParameters.GetSingleParameter(CONFIGURATION_TO_COPY_TO_NAME_ID).GetValue<string>();
                var overwrite = task.TaskParameters.GetSingleParameter(OVERWRITE_ID).GetValue<bool>();

                return new Inputs(
                    propertiesToCopyFrom,
                    configurationToCopyFromName,
                    propertiesToCopyTo,
                    copyToAllConfigurations,
                    configurationToCopyToName,
                    overwrite);
            }
        }
    }
}
