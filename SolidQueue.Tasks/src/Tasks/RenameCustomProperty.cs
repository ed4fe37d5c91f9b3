/*
 * Renames a custom property, either at file level or in a chosen configuration, by adding the new
 * name with the old property's text and type and then deleting the old name. The configuration
 * name may contain special variables, which are evaluated per file before the property manager is
 * fetched. Missing names, an unknown configuration or property, or a clash with an existing
 * property end the run with a logged message and no change. Overwriting an existing property is
 * allowed only when the overwrite parameter is set.
 */
using System;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Rename Custom Property",
        "SolidQueue.Tasks.Icons.CustomProperties-20x20.png", "Custom Properties",
        "Renames an existing custom property",
        "")]
    public class RenameCustomProperty : SolidQueueTask
    {
        /// <summary>
        /// Parameter IDs shared between registration in the constructor and lookups in Execute.
        /// </summary>
        internal const string CONFIG_NAME_ID = "ConfigurationName";
        internal const string EXISTING_NAME_ID = "ExistingPropertyName";
        internal const string NEW_NAME_ID = "NewPropertyName";
        internal const string OVERWRITE_EXISTING_PROPERTY_ID = "OverwriteExistingProperty";

        public RenameCustomProperty() : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(
                CONFIG_NAME_ID,
                "Configuration Name",
                "The configuration in which to rename the custom property (leave blank for non-configuration specific property)",
                "Leave blank for a non-configuration specific custom property"));
            // The name combo boxes list the standard SOLIDWORKS property names but are editable,
            // so any name can be typed.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<string>(
                EXISTING_NAME_ID,
                "Existing Property Name",
                "The name of the custom property",
                ComboBoxSourceData<string>.GetStringSource(CustomProperty.SolidWorksStandardPropertyNames))
            {
                IsEditable = true
            });
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<string>(
                NEW_NAME_ID,
                "New Property Name",
                "The new name for the custom property",
                ComboBoxSourceData<string>.GetStringSource(CustomProperty.SolidWorksStandardPropertyNames))
            {
                IsEditable = true
            });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(
                OVERWRITE_EXISTING_PROPERTY_ID,
                "Overwrite existing property",
                "If checked then any existing property matching the 'New Property Name' will be overwritten, if unchecked then a warning will be reported in such cases",
                false));
        }
        
        public override bool SupportsSolidTask => true;

        public override bool SupportsRunOnAllConfigurations => true;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
            // Special variables are substituted here, so one task setting can target a different
            // configuration per file; a blank result means the file-level properties.
            string configurationName = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(CONFIG_NAME_ID)
                    .GetEvaluatedString(specialVariables);
            string existingPropertyName = TaskParameters.GetSingleParameter(EXISTING_NAME_ID).GetValue<string>();
            string newPropertyName = TaskParameters.GetSingleParameter(NEW_NAME_ID).GetValue<string>();
            bool overwriteExistingProperty = TaskParameters.GetSingleParameter(OVERWRITE_EXISTING_PROPERTY_ID).GetValue<bool>();

            // Blank or whitespace names stop the task before the model is touched.
            if (string.IsNullOrWhiteSpace(existingPropertyName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No existing property name was specified"));
                return;
            }
            if (string.IsNullOrWhiteSpace(newPropertyName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "The new name was not specified"));
                return;
            }

            // A null manager means the evaluated configuration name matched no configuration.
            var customPropertyManager = new Model(file.ModelDoc).Extension.CustomPropertyManager(configurationName);
            if (customPropertyManager == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Configuration '" + configurationName + "' was not found"));
                return;
            }
            var exisingProperty = customPropertyManager.Get(existingPropertyName, true);
            if (exisingProperty == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Custom property with name '" + existingPropertyName + "' does not exist"));
                return;
            }

            // The clash check ignores case, so with overwrite off a case-only rename such as 'part
            // no' to 'Part No' stops here because the old property itself matches.
            if (!overwriteExistingProperty && customPropertyManager.GetNames().Contains(newPropertyName, StringComparer.OrdinalIgnoreCase))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "The property '" + newPropertyName + "' already exists, and overwrite was not checked"));
                return;
            }
            
            // With overwrite on, any clashing property is deleted and re-added; with it off, Add
            // succeeds only for a name not already present.
            var overwriteOption = overwriteExistingProperty
                ? swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd
                : swCustomPropertyAddOption_e.swCustomPropertyOnlyIfNew;
            // Copies the original's stored Text and its Type, so the renamed property keeps the
            // same value kind.
            if (!customPropertyManager.Add(newPropertyName, exisingProperty.Text, out _, overwriteOption, exisingProperty.Type))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Failed to rename the property"));
                return;
            }

            // The delete runs only when the names differ ignoring case; a case-only rename with
            // overwrite on skips it, because deleting the old name would remove the property just
            // written.
            if (!newPropertyName.Equals(existingPropertyName, StringComparison.OrdinalIgnoreCase) &&
                !customPropertyManager.Delete(existingPropertyName, out _))
            {
                // At this point the new property exists, so a failed delete leaves both names
                // present.
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Successfully created the new property, but failed to delete the original property"));
            }
            else
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully renamed the custom property '{existingPropertyName}' to '{newPropertyName}'"));
        }

        /// <summary>
        /// Available from the Standard tier upward, with no separate licence check.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
