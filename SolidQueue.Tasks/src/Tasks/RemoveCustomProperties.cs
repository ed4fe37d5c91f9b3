/*
 * Deletes custom properties from a part or assembly, either through the SolidWorks model or
 * through the Document Manager, depending on which Execute overload runs. A single enum parameter
 * picks the document-level set, every configuration's set, or both. Each overload switches on that
 * value and runs local helpers that list property names and delete each one. Each pass logs one
 * information entry when it finishes, and the results of individual deletes are not checked.
 */
using System.ComponentModel;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;


namespace SolidQueue.Tasks
{
    [SolidQueueTask("Remove Custom Properties", "SolidQueue.Tasks.Icons.CustomProperties-20x20.png", "Custom Properties", "Removes custom properties from a model")]
    public class RemoveCustomProperties : SolidQueueTask
    {
        internal const string ACTION_ID = "Action";

        /// <summary>
        /// Selects which property sets are cleared. All clears the document-level set first and
        /// then each configuration's set.
        /// </summary>
        private enum CustomPropertyTypeE
        {
            All,

            [Description("Non configuration specific custom properties")]
            NonConfigurationSpecific,

            [Description("Configuration specific")]
            ConfigurationSpecific
        }

        public RemoveCustomProperties()
        {
            // Defaults to All, so a task added without changes clears every property set.
            var propertyTypeParameter = new SolidQueueEnumParameter<CustomPropertyTypeE>(ACTION_ID, "Properties to remove", "The type of custom properties to remove", CustomPropertyTypeE.All, true);

            TaskParameters.RegisterParameter(propertyTypeParameter);
        }

        public override bool SupportsSolidTask => true;
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            // Captures model and logger. The delete outcome in errorReason is discarded, so a
            // property that cannot be deleted stays without any warning.
            void RemoveAllProperties(ModelCustomPropertyManager customPropertyManager)
            {
                foreach (var propertyName in customPropertyManager.GetNames())
                {
                    customPropertyManager.Delete(propertyName, out var errorReason);
                }
            }
            // The empty configuration name addresses the document-level properties.
            void RemoveAllGeneralProperites()
            {
                RemoveAllProperties(model.Extension.CustomPropertyManager(""));
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all general custom properties (non-configuration specific)"));
            }

            void RemoveAllConfigurationSpecificProperties()
            {
                // Visits every configuration by name, so properties are cleared in all
                // configurations, not just the active one.
                foreach (string configurationName in model.GetConfigurationNames())
                {
                    RemoveAllProperties(model.Extension.CustomPropertyManager(configurationName));
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all configuration specific custom properties") );
            }

            switch (TaskParameters.GetParameter<SolidQueueEnumParameter<CustomPropertyTypeE>>(ACTION_ID).Value)
            {
                case CustomPropertyTypeE.All:
                    {
                        RemoveAllGeneralProperites();
                        RemoveAllConfigurationSpecificProperties();
                        break;
                    }

                case CustomPropertyTypeE.NonConfigurationSpecific:
                    {
                        RemoveAllGeneralProperites();
                        break;
                    }

                case CustomPropertyTypeE.ConfigurationSpecific:
                    {
                        RemoveAllConfigurationSpecificProperties();
                        break;
                    }

                // Reached only if the parameter holds a value outside the three members.
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"An action was not selected"));
                    break;
            }
        }

        /// <summary>
        /// Mirrors the model overload with Document Manager objects. General properties come from
        /// the document itself, and configuration properties come from each configuration looked up
        /// by name.
        /// </summary>
        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            var dmDoc = new DMDocument(file.DMDocument);

            void RemoveConfigurationSpecificProperties(DMConfiguration dmConfig)
            {
                foreach (string propertyName in dmConfig.GetCustomPropertyNames())
                {
                    dmConfig.DeleteCustomProperty(propertyName);
                }
            }
            void RemoveAllGeneralProperites()
            {
                foreach (string propertyName in dmDoc.GetCustomPropertyNames())
                {
                    dmDoc.DeleteCustomProperty(propertyName);
                }
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all general custom properties (non-configuration specific)"));
            }

            void RemoveAllConfigurationSpecificProperties()
            {
                foreach (string configurationName in dmDoc.ConfigurationManager.GetConfigurationNames())
                {
                    RemoveConfigurationSpecificProperties(dmDoc.ConfigurationManager.GetConfigurationByName(configurationName));
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all configuration specific custom properties"));
            }

            switch (TaskParameters.GetParameter<SolidQueueEnumParameter<CustomPropertyTypeE>>(ACTION_ID).Value)
            {
                case CustomPropertyTypeE.All:
                    {
                        RemoveAllGeneralProperites();
                        RemoveAllConfigurationSpecificProperties();
                        break;
                    }

                case CustomPropertyTypeE.NonConfigurationSpecific:
                    {
                        RemoveAllGeneralProperites();
                        break;
                    }

                case CustomPropertyTypeE.ConfigurationSpecific:
                    {
                        RemoveAllConfigurationSpecificProperties();
                        break;
                    }

                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"An action was not selected"));
                    break;
            }
        }

        /// <summary>
        /// Available from the Standard tier up with no license check, unlike
        /// RemoveCustomPropertiesExcept.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
