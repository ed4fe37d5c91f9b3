/*
 * Deletes custom properties like RemoveCustomProperties, but keeps every property whose name is in
 * a pipe-separated list. Each Execute overload stores its document in a field and then calls
 * SetPropertiesGetAction, which stores the logger and the parsed keep list and returns the chosen
 * action. The helper methods read these fields, so they may run only after that call. Names are
 * compared case-insensitively, and the names to delete are copied to a list before the first
 * delete.
 */
using System.ComponentModel;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Offered from the Professional tier up, and only with its own product license.
    /// </summary>
    [SolidQueueTask("Remove Custom Properties (excluding named properties)", "SolidQueue.Tasks.Icons.CustomProperties-20x20.png", "Custom Properties", "Removes custom properties from a model except those named")]
    public class RemoveCustomPropertiesExcept : SolidQueueTask
    {
        /// <summary>
        /// Key of the keep-list parameter; its string value is used only as an identifier.
        /// </summary>
        private const string EXCEPT_SELECTED_ID = "ConfigurationNameParamId";
        private const string ACTION_ID = "Action";

        private enum CustomPropertyTypeE
        {
            All,

            [Description("Non configuration specific custom properties")]
            NonConfigurationSpecific,

            [Description("Configuration specific")]
            ConfigurationSpecific
        }

        public RemoveCustomPropertiesExcept()
        {
            var propertyTypeParameter = new SolidQueueEnumParameter<CustomPropertyTypeE>(ACTION_ID, "Properties to remove", "The type of custom properties to remove", CustomPropertyTypeE.All, true);

            TaskParameters.RegisterParameter(propertyTypeParameter);

            // Left unchanged, the default keeps only properties with those two literal names and
            // deletes all others.
            TaskParameters.RegisterParameter(
                new SolidQueueStringParameter(
                    EXCEPT_SELECTED_ID,
                    "Properties to keep",
                    "The names of the properties to keep (pipe bar delimited list)",
                    "PropertyToKeep1|PropertyToKeep2"));
        }

        public override bool SupportsSolidTask => true;



        /// <summary>
        /// Per-run state shared with the helper methods: the logger, the document for whichever
        /// overload ran, and the names to keep. These fields stay on the task instance between
        /// runs.
        /// </summary>
        IReportLogger _logger;
        Model _model;
        DMDocument _dmDoc;
        /// <summary>
        /// Starts empty, so with no keep list every property in the chosen sets is deleted.
        /// </summary>
        string[] _propertiesToKeep = Array.Empty<string>();

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            _model = new Model(file.ModelDoc);

            // _model is set before this call. SetPropertiesGetAction must also run before any
            // helper because it assigns _logger and _propertiesToKeep.
            switch (SetPropertiesGetAction(logger))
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
                    // _logger is already assigned at this point, because the switch value came
                    // from SetPropertiesGetAction.
                    _logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"An action was not selected"));
                    break;
            }
        }

        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            _dmDoc = new DMDocument(file.DMDocument);

            switch (SetPropertiesGetAction(logger))
            {
                case CustomPropertyTypeE.All:
                    {
                        DocumentManagerRemoveAllGeneralProperites();
                        DocumentManagerRemoveAllConfigurationSpecificProperties();
                        break;
                    }

                case CustomPropertyTypeE.NonConfigurationSpecific:
                    {
                        DocumentManagerRemoveAllGeneralProperites();
                        break;
                    }

                case CustomPropertyTypeE.ConfigurationSpecific:
                    {
                        DocumentManagerRemoveAllConfigurationSpecificProperties();
                        break;
                    }

                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"An action was not selected"));
                    break;
            }
        }

        /// <summary>
        /// Example: 'Material|PartNo' becomes ['Material', 'PartNo']. Entries are not trimmed, so
        /// 'Material| PartNo' stores ' PartNo' and does not protect 'PartNo'. A null value leaves
        /// the current list unchanged.
        /// </summary>
        private CustomPropertyTypeE SetPropertiesGetAction(IReportLogger logger)
        {
            _logger = logger;

            CustomPropertyTypeE action = TaskParameters.GetParameter<SolidQueueEnumParameter<CustomPropertyTypeE>>(ACTION_ID).Value;

            string? propertiesToKeep = TaskParameters.GetParameter<SolidQueueStringParameter>(EXCEPT_SELECTED_ID).Value;
            if (propertiesToKeep is not null)
            {
                _propertiesToKeep = propertiesToKeep.Split('|');
            }

            return action;
        }

        /// <summary>
        /// Example: 'material' in the keep list protects 'Material'. ToList fixes the set of names
        /// before the first Delete, and delete failures are ignored.
        /// </summary>
        private void RemoveAllProperties(ModelCustomPropertyManager customPropertyManager)
        {
            customPropertyManager
                .GetNames().Where(n => !_propertiesToKeep.Contains(n, StringComparer.OrdinalIgnoreCase))
                .ToList()
                .ForEach(n => customPropertyManager.Delete(n, out var _));
        }

        private void RemoveAllGeneralProperites()
        {
            var customPropertyManager = _model.Extension.CustomPropertyManager("");

            RemoveAllProperties(customPropertyManager);

            _logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all general custom properties (non-configuration specific)"));
        }

        /// <summary>
        /// The keep list applies in each configuration too, so a listed name survives in every
        /// configuration that has it.
        /// </summary>
        private void RemoveAllConfigurationSpecificProperties()
        {
            foreach (string configurationName in _model.GetConfigurationNames())
            {
                var customPropertyManager = _model.Extension.CustomPropertyManager(configurationName);

                RemoveAllProperties(customPropertyManager);
            }

            _logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all configuration specific custom properties"));
        }

        /// <summary>
        /// Same filter and the same copy-before-delete step as RemoveAllProperties, applied to the
        /// Document Manager document-level names.
        /// </summary>
        private void DocumentManagerRemoveAllGeneralProperites()
        {
            _dmDoc.GetCustomPropertyNames()
                .Where(n => !_propertiesToKeep.Contains(n, StringComparer.OrdinalIgnoreCase))
                .ToList()
                .ForEach(n => _dmDoc.DeleteCustomProperty(n));

            _logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all general custom properties (non-configuration specific)"));
        }

        void DocumentManagerRemoveConfigurationSpecificProperties(DMConfiguration dmConfig)
        {
            dmConfig.GetCustomPropertyNames()
                .Where(n => !_propertiesToKeep.Contains(n, StringComparer.OrdinalIgnoreCase))
                .ToList()
                .ForEach(n => dmConfig.DeleteCustomProperty(n));
        }

        /// <summary>
        /// Looks up each configuration by name and applies the same keep-list filter to its
        /// properties.
        /// </summary>
        void DocumentManagerRemoveAllConfigurationSpecificProperties()
        {
            foreach (string configurationName in _dmDoc.ConfigurationManager.GetConfigurationNames())
            {
                DMConfiguration dmConfig = _dmDoc.ConfigurationManager.GetConfigurationByName(configurationName);

                DocumentManagerRemoveConfigurationSpecificProperties(dmConfig);
            }

            _logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Removed all configuration specific custom properties"));
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional && IsLicensed();
        }

        public override bool IsLicensed()
        {
            var licensing = new PrivaLor.Licensing.Client.ApplicationLicensing();
            // This call blocks on the asynchronous license query. The task counts as licensed when
            // a license file is returned for this task's product key.
            var license = licensing.IsFixedProductLicensedAsync("SolidQueue-RemoveCustomPropertiesExcept").Result;
            return license.LicenseFile != null;
        }
    }
}
