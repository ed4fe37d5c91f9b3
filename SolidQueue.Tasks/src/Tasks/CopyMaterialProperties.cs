/*
 * Copies chosen custom properties from the material applied to the active configuration of a part
 * into that configuration's model custom properties. Execute reads the pipe-delimited name list
 * and looks up the material and database names for the active configuration. It then calls
 * FindMatchingMaterial, which finds the material entry in the named database and hands its custom
 * properties to CopyProperties. If the names, the material, the database or the material entry
 * cannot be found, the task logs an entry and stops without writing anything.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Copy Material Custom Properties", "SolidQueue.Tasks.Icons.CopyMaterialCustomProperties-20x20.png", "Custom Properties", "Copies specified material custom properties to configuration specific model custom properties")]
    public class CopyMaterialProperties : SolidQueueTask
    {
        /// <summary>
        /// Key under which the name list is registered in the constructor and read back in Execute,
        /// so both uses must keep the same text.
        /// </summary>
        internal const string MATERIAL_CUSTOM_PROPERTY_NAMES = "MaterialCustomPropertyNames";

        public CopyMaterialProperties()
            : base()
        {
            // The default value shows the expected format: property names separated by '|' with no
            // quoting.
            TaskParameters.RegisterParameter(
                new SolidQueueStringParameter(MATERIAL_CUSTOM_PROPERTY_NAMES,
                "Material Custom Property Names",
                "The names of the material custom properties to copy (pipe bar delimited list)",
                "MaterialPropertyToCopy1|MaterialPropertyToCopy2"));
        }

        public override bool SupportsRunOnAllConfigurations => true;

        public override bool SupportsSolidTask => true;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var solidworksApplication = new SolidWorksApplication(file.Sldworks);
            var model = new Model(file.ModelDoc);
            // SupportedDocumentTypes limits this task to parts, which is what the part view of the
            // model relies on.
            var part = model.AsPart();

            // Both the material lookup and the property manager below use this same configuration.
            var configurationName = model.ConfigurationManager.ActiveConfiguration.Name;

            // RemoveEmptyEntries drops empty pieces, so "A||B|" gives the list A, B. A null
            // parameter value becomes a null list through the ?. chain, and a value made only of
            // separators gives an empty list; the check below catches both. Entries made only of
            // spaces are kept.
            var propertyNamesToCopy = TaskParameters.GetParameter<SolidQueueStringParameter>(MATERIAL_CUSTOM_PROPERTY_NAMES).Value?.Split(['|'], StringSplitOptions.RemoveEmptyEntries)?.ToList();
            if (propertyNamesToCopy == null || propertyNamesToCopy.Count == 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No material custom property names specified."));
                return;
            }

            // Returns the material name and gives the database it came from through the out
            // argument; FindMatchingMaterial needs both.
            var materialName = part.GetMaterialPropertyName(configurationName, out string databaseName);
            if (string.IsNullOrWhiteSpace(materialName))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "No material applied for this configuration"));
                return;
            }

            // The manager is created with the configuration name, so copied values become
            // configuration-specific properties rather than document-level ones.
            var customPropertyManager = model.Extension.CustomPropertyManager(configurationName);

            FindMatchingMaterial(solidworksApplication, customPropertyManager, logger, materialName, databaseName, propertyNamesToCopy);
        }

        private void FindMatchingMaterial(SolidWorksApplication solidworksApplication, ModelCustomPropertyManager customPropertyManager, IReportLogger logger, string materialName, string databaseName, IEnumerable<string> propertyNamesToCopy)
        {
            // Databases are matched by name, ignoring case. More than one may match, and they are
            // searched in the order returned.
            var materialDatabases = solidworksApplication.GetMaterialDatabases().Where(d => d.Name.Equals(databaseName, StringComparison.OrdinalIgnoreCase)).ToList();
            if (materialDatabases.Count == 0)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The material database '{databaseName}' could not be found, it may have been removed since setting the material '{materialName}'"));
                return;
            }

            foreach (var materialDatabase in materialDatabases)
            {
                // Every classification's materials are flattened into one sequence, and the first
                // name match wins, ignoring case. The first database holding a match is used and
                // the search stops, so later databases with the same name are not read.
                var matchedMaterial = materialDatabase.GetMaterialClassifications().SelectMany(c => c.Materials).ToList().FirstOrDefault(m => m.Name.Equals(materialName, StringComparison.OrdinalIgnoreCase));
                if (matchedMaterial != null)
                {
                    CopyProperties(customPropertyManager, logger, matchedMaterial.CustomProperties, propertyNamesToCopy);
                    return;
                }
            }

            // Reached only when none of the matching databases held the material.
            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"The material '{materialName}' could not be found in the material database '{databaseName}', it may have been removed or renamed since it was originally set"));
        }

        private void CopyProperties(ModelCustomPropertyManager customPropertyManager, IReportLogger logger, IEnumerable<MaterialCustomProperty> materialCustomProperties, IEnumerable<string> propertyNamesToCopy)
        {
            // Names are handled in list order. A name listed twice is copied twice, and the second
            // copy replaces the first with the same value.
            foreach (var propertyToCopy in propertyNamesToCopy)
            {
                // The lookup ignores case, so "density" in the list matches a material property
                // named "Density".
                var selectedMaterialProperty = materialCustomProperties.FirstOrDefault(p => p.Name.Equals(propertyToCopy, StringComparison.OrdinalIgnoreCase));
                if (selectedMaterialProperty == null)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"The material property '{propertyToCopy}' was not present"));
                    continue;
                }

                // DeleteAndAdd replaces any existing model property of that name, and the value is
                // always stored as text. The property is named as typed in the list, not with the
                // material's own casing. The detailed add result is discarded, and only the
                // returned bool decides which entry is logged.
                if (customPropertyManager.Add(propertyToCopy, selectedMaterialProperty.Value, out swCustomInfoAddResult_e _, swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd, swCustomInfoType_e.swCustomInfoText))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Successfully copied material custom property '{propertyToCopy}' to a configuration specific model property with value '{selectedMaterialProperty.Value}'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to copy material custom property '{propertyToCopy}' to a configuration specific model property"));
                }
            }
        }

        public override List<swDocumentTypes_e> SupportedDocumentTypes
        {
            get
            {
                // Part documents only, because Execute reads the material through the part view of
                // the model.
                return [swDocumentTypes_e.swDocPART];
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // The check relies on the enum's numeric order, so tiers declared after Professional
            // are included too.
            return tier >= SolidQueueTierE.Professional;
        }
    }
}
