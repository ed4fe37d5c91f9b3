/*
 * Adds or removes one custom property on each processed file, either document-level or in a named
 * configuration, using parameters the user sets in the constructor's registered fields. Two entry
 * points serve the two ways a file can be opened: a full SolidWorks model, or the document manager
 * when no static value is wanted. Each entry point resolves the configuration name and then builds
 * three delegates for adding, deleting and checking a property. The private Execute is then shared
 * by both paths: it validates the name, runs the chosen action and logs the outcome.
 */
using SolidQueue;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.ComponentModel;
using System.Linq;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Add / Remove Custom Property", "SolidQueue.Tasks.Icons.CustomProperties-20x20.png", "Custom Properties", "Adds or removes a generic or configuration specific custom property", "")]
    public class BasicCustomProperty : SolidQueueTask
    {
        /// <summary>
        /// These IDs are the keys used both to register parameters in the constructor and to look
        /// them up later, so a changed ID must match in both places.
        /// </summary>
        internal const string CONFIG_NAME_PARAM_ID = "ConfiguratioName";
        internal const string PROPERTY_NAME_PARAM_ID = "PropertyName";
        internal const string PROPERTY_VALUE_PARAM_ID = "PropertyValue";
        internal const string CREATE_STATIC_VALUE_PARAM_ID = "PropertyValue.Static";
        internal const string ACTION_PARAM_ID = "Action";
        /// <summary>
        /// PleaseSelect is the default action, so a task saved without a choice reaches the default
        /// branch of the switch and logs an error rather than acting.
        /// </summary>
        internal enum CustomPropertyActionE
        {
            [Description("Please select")]
            PleaseSelect,
            Add,
            Remove
        }

        public BasicCustomProperty()
            : base(null)
        {
            SolidQueueEnumParameter<CustomPropertyActionE> actionParam = new(ACTION_PARAM_ID, ACTION_PARAM_ID, "The action to take", CustomPropertyActionE.PleaseSelect, true);
            TaskParameters.RegisterParameter(actionParam);

            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<string>(PROPERTY_NAME_PARAM_ID, "Property Name", "The name of the custom property",
                ComboBoxSourceData<string>.GetStringSource(CustomProperty.SolidWorksStandardPropertyNames))
            { IsEditable = true });

            // At construction the action is PleaseSelect, so this field starts enabled; later
            // changes are handled by the handler in RegisterParameterEvents.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<string>(PROPERTY_VALUE_PARAM_ID, "Property Value", "The value of the custom property (only used if action is set to 'Add')",
                ComboBoxSourceData<string>.GetStringSource(CustomProperty.SolidWorksLinkedPropertyValues))
            { IsEditable = true, Enabled = actionParam.Value != CustomPropertyActionE.Remove });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(CREATE_STATIC_VALUE_PARAM_ID, "Create Static Value", "If checked then the value of the custom property will be created as a static value. This would only affect cases where a dynamic value is specified (such as the mass \"SW-Mass\") and would prevent the value from being recalculated within SolidWorks. This setting also requires SolidWorks to be open and thus is much slower than having properties added via the document manager.", false));

            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(CONFIG_NAME_PARAM_ID, "Configuration Name", "The configuration in which to add the custom property (leave blank for non-configuration specific property). Not applicable to drawings.", null));
        }

        protected override void RegisterParameterEvents()
        {
            // Looks up the parameters registered in the constructor by ID, so it depends on those
            // registrations having run first.
            SolidQueueEnumParameter<CustomPropertyActionE> actionParam = TaskParameters.GetParameter<SolidQueueEnumParameter<CustomPropertyActionE>>(ACTION_PARAM_ID);
            ISolidQueueParameter propertyValueParam = TaskParameters.GetSingleParameter(PROPERTY_VALUE_PARAM_ID);
            ISolidQueueParameter createStaticValueParam = TaskParameters.GetSingleParameter(CREATE_STATIC_VALUE_PARAM_ID);

            // On every action change the value field stays enabled for Add and PleaseSelect, while
            // the static checkbox is enabled only for Add.
            actionParam.ValueChanged += new ValueChangedEventHandler((ISolidQueueParameter sender, object newValue) =>
            {
                propertyValueParam.Enabled = actionParam.Value != CustomPropertyActionE.Remove;
                createStaticValueParam.Enabled = actionParam.Value == CustomPropertyActionE.Add;
            });
        }

        public override bool SupportsSolidTask => true;
        public override bool SupportsRunOnAllConfigurations => true;
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;
        /// <summary>
        /// Checking Create Static Value turns off document manager execution, so that setting
        /// always runs through the SolidWorks model path.
        /// </summary>
        public override bool SupportsDocumentManagerExecution => !TaskParameters.GetSingleParameter(CREATE_STATIC_VALUE_PARAM_ID).GetValue<bool>();

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The configuration name is evaluated against special variables taken from this file's
            // model, so one task setting can resolve to a different configuration per file.
            SpecialVariables specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            string configName = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(CONFIG_NAME_PARAM_ID).GetEvaluatedString(specialVariables);

            bool createStaticValue = TaskParameters.GetSingleParameter(CREATE_STATIC_VALUE_PARAM_ID).GetValue<bool>();

            Model model = new(file.ModelDoc);

            // A blank name is passed through unchanged, which in the SolidWorks API addresses the
            // document-level properties.
            ModelCustomPropertyManager customPropertyManager = model.Extension.CustomPropertyManager(configName);
            // A configuration that doesn't exist gives a null manager; the task logs an error and
            // skips this file.
            if (customPropertyManager == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Configuration '{configName}' was not found"));
                return;
            }

            var removeCustomPropertyFunc = new Func<string, bool>((string propertyName) =>
            {
                return customPropertyManager.Delete(propertyName, out _);
            });

            // Name matching here ignores case, so "Weight" is found when the file holds "WEIGHT".
            var customPropertyExists = new Func<string, bool>((string propertyName) =>
            {
                return customPropertyManager.GetNames().Any(n => n.Equals(propertyName, StringComparison.OrdinalIgnoreCase));
            });

            var addCustomPropertyFunc = new Func<string, string, AddCustomPropertyResult>((string propertyName, string propertyValue) =>
            {
                // DeleteAndAdd replaces any existing property of the same name, so Add also serves
                // as an overwrite.
                bool result = customPropertyManager.Add(propertyName, propertyValue, out _, swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd, swCustomInfoType_e.swCustomInfoText);

                // Without the static option, or if the first write failed, the first write's
                // result is final.
                if (!createStaticValue || !result) return new AddCustomPropertyResult(result);

                // For a static value the property is read back through Get with its flag set, and
                // the returned Value is written over the original text. That second write decides
                // success and supplies the value reported in the log.
                string evaluatedValue = customPropertyManager.Get(propertyName, true).Value;

                return new AddCustomPropertyResult(customPropertyManager.Add(propertyName, evaluatedValue, out _, swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd, swCustomInfoType_e.swCustomInfoText))
                { StaticValue = evaluatedValue };
            });
            
            Execute(configName, specialVariables, addCustomPropertyFunc, removeCustomPropertyFunc, customPropertyExists, logger);
        }

        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            SpecialVariables specialVariables = SpecialVariables.GetSpecialVariables(file.DMDocument, file.DMConfiguration, logger);

            bool createStaticValue = TaskParameters.GetSingleParameter(CREATE_STATIC_VALUE_PARAM_ID).GetValue<bool>();

            DMDocument dmDoc = new(file.DMDocument);
            string configName = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(CONFIG_NAME_PARAM_ID).GetEvaluatedString(specialVariables);

            Func<string, string, AddCustomPropertyResult> addCustomPropertyFunc;
            Func<string, bool> removeCustomPropertyFunc, customPropertyExists;

            // A blank or whitespace name selects the document-level delegates; otherwise the
            // configuration must exist or the file is skipped with an error.
            if (!string.IsNullOrWhiteSpace(configName))
            {
                DMConfiguration dmConfig = dmDoc.ConfigurationManager.GetConfigurationByName(configName);
                if (dmConfig == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Configuration '{configName}' was not found"));
                    return;
                }

                addCustomPropertyFunc = new Func<string, string, AddCustomPropertyResult>((string propertyName, string propertyValue) =>
                {
                    // If AddCustomProperty returns false, SetCustomProperty is tried on the same
                    // name; the add counts as successful if either call returns true.
                    return new AddCustomPropertyResult(dmConfig.AddCustomProperty(propertyName, SwDmCustomInfoType.swDmCustomInfoText, propertyValue) || dmConfig.SetCustomProperty(propertyName, propertyValue));
                });

                removeCustomPropertyFunc = new Func<string, bool>((string propertyName) =>
                {
                    return dmConfig.DeleteCustomProperty(propertyName);
                });

                customPropertyExists = new Func<string, bool>((string propertyName) =>
                {
                    return dmConfig.CustomPropertyExists(propertyName);
                });
            }
            else
            {
                addCustomPropertyFunc = new Func<string, string, AddCustomPropertyResult>((string propertyName, string propertyValue) =>
                {
                    return new AddCustomPropertyResult(dmDoc.AddCustomProperty(propertyName, SwDmCustomInfoType.swDmCustomInfoText, propertyValue) || dmDoc.SetCustomProperty(propertyName, propertyValue));
                });

                removeCustomPropertyFunc = new Func<string, bool>((string propertyName) =>
                {
                    return dmDoc.DeleteCustomProperty(propertyName);
                });

                customPropertyExists = new Func<string, bool>((string propertyName) =>
                {
                    return dmDoc.CustomPropertyExists(propertyName);
                });
            }

            Execute(configName, specialVariables, addCustomPropertyFunc, removeCustomPropertyFunc, customPropertyExists, logger);
        }

        /// <summary>
        /// Success reflects the final write; StaticValue is set only on the static path of the
        /// SolidWorks model delegate and stays null otherwise.
        /// </summary>
        private class AddCustomPropertyResult(bool success)
        {
            public bool Success { get; } = success;
            public string StaticValue { get; set; }
        }

        /// <summary>
        /// Shared by both entry points; only the delegates differ, so logging and validation behave
        /// the same whether the file came through SolidWorks or the document manager.
        /// </summary>
        private void Execute(
            string configName,
            SpecialVariables specialVariables,
            Func<string, string, AddCustomPropertyResult> addCustomPropertyFunc,
            Func<string, bool> removeCustomPropertyFunc,
            Func<string, bool> customPropertyExists,
            IReportLogger logger)
        {
            string propertyName = TaskParameters.GetParameter<SolidQueueComboBoxParameter<string>>(PROPERTY_NAME_PARAM_ID).Value;
            // A null value becomes an empty string, so Add with no value writes an empty property
            // rather than failing.
            string propertyValue = TaskParameters.GetParameter<SolidQueueComboBoxParameter<string>>(PROPERTY_VALUE_PARAM_ID).Value ?? string.Empty;

            CustomPropertyActionE action = TaskParameters.GetParameter<SolidQueueEnumParameter<CustomPropertyActionE>>(ACTION_PARAM_ID).Value;

            bool createStaticValue = TaskParameters.GetSingleParameter(CREATE_STATIC_VALUE_PARAM_ID).GetValue<bool>();
            // The name is checked before the action, so an empty name with PleaseSelect logs the
            // missing name, not the missing action.
            if(string.IsNullOrWhiteSpace(propertyName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Property name was not specified"));
                return;
            }

            // The property is either configuration specific or generic.
            string propertyKindText = string.IsNullOrWhiteSpace(configName) ? "non-configuration specific custom property" : $"configuration specific custom property ({configName})";

            switch (action)
            {
                case CustomPropertyActionE.Add:
                    AddCustomPropertyResult addCustomPropertyResult = addCustomPropertyFunc.Invoke(propertyName, propertyValue);
                    if (addCustomPropertyResult.Success)
                    {
                        // With the static option the logged value is the text actually stored, for
                        // example a number rather than the linked expression that was entered.
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully added the {propertyKindText} '{propertyName}' with {(createStaticValue ? "static " : string.Empty)}value '{(createStaticValue ? addCustomPropertyResult.StaticValue : propertyValue)}'"));
                    }
                    else
                    {
                        // The failure message shows the requested value, not an evaluated one.
                        logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to add the {propertyKindText} '{propertyName}' with value '{propertyValue}'"));
                    }
                    break;

                case CustomPropertyActionE.Remove:
                    if (removeCustomPropertyFunc.Invoke(propertyName))
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully removed the {propertyKindText} '{propertyName}'"));
                    }
                    else
                    {
                        // A failed delete is followed by an existence check: a property that isn't
                        // there is only a warning, while one that exists but couldn't be removed
                        // is an error.
                        if (!customPropertyExists.Invoke(propertyName))
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to remove the {propertyKindText} '{propertyName}' as it was not found"));
                        }
                        else
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to remove the {propertyKindText} '{propertyName}'"));
                        }
                    }
                    break;
                // Reached for PleaseSelect or any other value outside Add and Remove.
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "An action was not selected"));
                    break;
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Compares enum values, so the task is included in Standard and in every tier whose
            // value is greater.
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
