/*
 * Turns a list of SpecialVariableItem values into one string, such as a file name, by evaluating
 * each item against values gathered from a SolidWorks model: its path, active configuration name,
 * BOM part number and a custom-property lookup. One factory reads a model opened through
 * ModelDoc2, the other a Document Manager document. Both work out the part number from the
 * configuration's BOM source and read custom properties from the configuration first, then the
 * document. The custom-property lookup is kept as a delegate, so it only runs when a
 * CustomProperty item is evaluated. The timestamp is set once by the base constructor, so every
 * date or time item in one instance shows the same moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;

namespace SolidQueue
{
    /// <inheritdoc cref="ISpecialVariables"/>
    public class SpecialVariables : SpecialVariablesNonModelData, ISpecialVariables
    {
        /// <inheritdoc cref="ISpecialVariables"/>
        public SpecialVariables(FileNameVariable file, string? activeConfigurationName, string? bomPartNumber,
            Func<SpecialVariableCustomPropertyConfigurationData, string?> customPropertyFunction)
            : base(file)
        {
            // Nulls become empty strings, so ActiveConfigurationName and BOMPartNumber items
            // always evaluate to a string.
            ActiveConfigurationName = activeConfigurationName ?? string.Empty;
            BOMPartNumber = bomPartNumber ?? string.Empty;
            // The delegate keeps the model or document it was built from and reads it each time it
            // is called, not at construction.
            CustomPropertyFunction = customPropertyFunction;
        }

        /// <inheritdoc/>
        public string ActiveConfigurationName { get; }

        /// <inheritdoc/>
        public string BOMPartNumber { get; }

        /// <inheritdoc/>
        public Func<SpecialVariableCustomPropertyConfigurationData, string?> CustomPropertyFunction { get; }

        /// <summary>
        /// Evaluate and return a list of variable items, each paired with its evaluated text
        /// </summary>
        /// <param name="specialVariableItems">Items to evaluate</param>
        /// <returns>List with items and their evaluated text</returns>
        private List<EvaluatedItem> EvaluateItems(IEnumerable<SpecialVariableItem> specialVariableItems)
        {
            var evaluatedItems = new List<EvaluatedItem>();
            foreach (var specialVariableItem in specialVariableItems)
            {
                // Each item is evaluated once here, so custom-property callbacks and timestamp
                // formatting are not repeated while a unique number is being searched for.
                evaluatedItems.Add(new(specialVariableItem, specialVariableItem.ToString(this)));
            }

            return evaluatedItems;
        }

        /// <inheritdoc/>
        public string ToString(IEnumerable<SpecialVariableItem> specialVariableItems, Func<string, bool>? uniqueNumberIncrement = null)
        {
            // A null list gives an empty string. An empty list also gives an empty string, through
            // the join below.
            if (specialVariableItems == null)
            {
                return string.Empty;
            }

            var evaluatedItems = EvaluateItems(specialVariableItems);

            // Values are joined with no separator. UniqueNumber items evaluate to an empty string,
            // so this first path has no number in it.
            var path = string.Join(string.Empty, evaluatedItems.Select(t => t.EvaluatedValue));

            // Without a callback, no number search is done, and UniqueNumber items stay empty in
            // the result.
            if (uniqueNumberIncrement != null)
            {
                if (evaluatedItems.Any(item => item.Item.Type == SpecialVariableE.UniqueNumber))
                {
                    // The callback is first asked about the path without a number. While it
                    // returns true, every UniqueNumber position gets the next number. Example:
                    // items "Part", UniqueNumber, ".pdf" first give "Part.pdf". If the callback
                    // returns true, the path becomes "Part1.pdf". If it is true again, the path
                    // becomes "Part2.pdf". This goes on until the callback returns false.
                    for (var i = 1; uniqueNumberIncrement(path); i++)
                    {
                        if (i > int.MaxValue)
                        {
                            break;
                        }

                        // Only UniqueNumber positions are replaced. Every other position reuses
                        // its first-pass value, and every UniqueNumber item in the list gets the
                        // same number.
                        path = string.Join(string.Empty, evaluatedItems.Select(item => item.Item.Type == SpecialVariableE.UniqueNumber ? i.ToString() : item.EvaluatedValue));
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Gets the <see cref="SpecialVariables"/> component object from a given model
        /// </summary>
        /// <param name="modelDoc">Model document to identify components of</param>
        /// <param name="logger">Logger</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="modelDoc"/> or <paramref name="logger"/> is null</exception>
        public static SpecialVariables GetSpecialVariables(ModelDoc2 modelDoc, IReportLogger logger)
        {
            if (modelDoc == null)
            {
                throw new ArgumentNullException(nameof(modelDoc));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // If the model has no configuration manager or no active configuration, both the
            // configuration name and the part number are empty.
            var configuration = modelDoc.ConfigurationManager?.ActiveConfiguration;
            var activeConfigurationName = configuration?.Name ?? string.Empty;

            var partNumber = configuration != null ? GetPartNumber(configuration) : string.Empty;

            // The path comes from GetPathName at construction time. The custom-property delegate
            // is the local function below, which keeps modelDoc, logger and
            // activeConfigurationName.
            return new(
                file: new(modelDoc.GetPathName()),
                activeConfigurationName: activeConfigurationName,
                bomPartNumber: partNumber,
                customPropertyFunction: GetCustomPropertyEvaluationFunction);

            // Resolves one CustomProperty item against the model's custom property managers and
            // logs each step. It returns an empty string when the configuration is missing and no
            // fallback is allowed, or when the property does not resolve.
            string GetCustomPropertyEvaluationFunction(SpecialVariableCustomPropertyConfigurationData customPropertyVariable)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Evaluating custom property as special variable"));

                var usedGeneralFallback = false;
                // An empty configuration name selects the document-level properties in the
                // SolidWorks API. Configuration-specific items either follow the active
                // configuration or name one explicitly.
                var configurationName = customPropertyVariable.ConfigurationSpecific
                    ? customPropertyVariable.UseActiveConfiguration
                        ? activeConfigurationName
                        : customPropertyVariable.ConfigurationName!
                    : string.Empty;

                var customPropertyManager = modelDoc.Extension.CustomPropertyManager[configurationName];

                // A null manager means the named configuration does not exist. Depending on the
                // item's setting, the lookup either falls back to document level or stops with a
                // warning.
                if (customPropertyManager == null)
                {
                    if (customPropertyVariable.UseGeneralCustomPropertyIfConfigurationPropertyNotFound)
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Log,
                            $"Configuration '{configurationName}' was not found when attempting to reference the special variable for custom property '{customPropertyVariable.PropertyName}', will evaluate non-configuration specific property instead"));

                        customPropertyManager = modelDoc.Extension.CustomPropertyManager[string.Empty];
                        // Recording the fallback stops the blank-value check below from reading
                        // the document-level property a second time.
                        usedGeneralFallback = true;
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning,
                            $"Configuration '{configurationName}' was not found when attempting to reference the special variable for custom property '{customPropertyVariable.PropertyName}'"));

                        return string.Empty;
                    }
                }

                // The cached value is not used, and only the resolved value is kept. The result
                // code is checked further down.
                var result = customPropertyManager.Get5(customPropertyVariable.PropertyName, false, out _, out var value, out _);

                // A blank configuration-level value is replaced by the document-level one, but
                // only when the item allows it and no fallback has happened yet.
                if (string.IsNullOrWhiteSpace(value) &&
                    customPropertyVariable.UseGeneralCustomPropertyIfConfigurationPropertyNotFound &&
                    !usedGeneralFallback)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Log,
                        $"Configuration specific property for '{configurationName}' was blank when evaluating the special variable for custom property '{customPropertyVariable.PropertyName}', will evaluate non-configuration specific property instead"));

                    customPropertyManager = modelDoc.Extension.CustomPropertyManager[string.Empty];
                    result = customPropertyManager.Get5(customPropertyVariable.PropertyName, false, out _, out value, out _);
                }

                // Any result other than a resolved value, such as a missing property, gives an
                // empty string rather than whatever Get5 put in the out value.
                if (result != (int)swCustomInfoGetResult_e.swCustomInfoGetResult_ResolvedValue)
                {
                    value = string.Empty;
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Log,
                    $"Custom property '{customPropertyVariable.PropertyName}' evaluated to '{value}'"));

                return value;
            }

            // Chooses the BOM part number according to the configuration's source setting.
            // Example: with the FileName source and the path C:\A\Bracket.sldprt, the part number
            // is "Bracket". The ParentConfig source repeats the lookup on the parent
            // configuration. Any source not listed gives an empty string.
            string? GetPartNumber(Configuration configuration)
            {
                return
                    configuration.BOMPartNoSource switch
                    {
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_FileName =>
                            Path.GetFileNameWithoutExtension(modelDoc.GetPathName()),
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_Name =>
                            configuration.Name,
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_ParentConfig =>
                            GetPartNumber(configuration.GetParent()) // Configurations specific to parts and assemblies always have parents, inherited parents should not be checked against non-model objects
                            ?? string.Empty,
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_ConfigProperty =>
                            configuration.AlternateName.EvaluateSyntax(name => GetCustomProperty(name, configuration)),
                        _ => string.Empty,
                    };
            }

            // Reads a property from the given configuration, or from the active one if none is
            // given. A value that is present and not blank wins. Otherwise the document-level
            // value is used whenever it is present, even if it is blank. If neither is present,
            // the result is empty.
            string GetCustomProperty(string name, Configuration? configuration = null)
            {
                var fileCustomPropertyManager = modelDoc.Extension.CustomPropertyManager[string.Empty];
                configuration ??= modelDoc.ConfigurationManager.ActiveConfiguration;
                var configurationCustomPropertyManager = configuration?.CustomPropertyManager;

                if (configurationCustomPropertyManager != null)
                {
                    var result = configurationCustomPropertyManager.Get5(name, false, out _, out var value, out _);

                    // A configuration property that is present but blank does not count, so the
                    // document-level value is tried instead.
                    if (result != (int)swCustomInfoGetResult_e.swCustomInfoGetResult_NotPresent &&
                        string.IsNullOrWhiteSpace(value) == false)
                    {
                        return value;
                    }
                }

                if (fileCustomPropertyManager.Get5(name, false, out _, out var text, out _) !=
                    (int)swCustomInfoGetResult_e.swCustomInfoGetResult_NotPresent)
                {
                    return text;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the <see cref="SpecialVariables"/> component object from a given model
        /// </summary>
        /// <param name="swDMDocument">Model document to identify components of</param>
        /// <param name="logger">Logger</param>
        /// <param name="swDMConfiguration">Configuration to Identify special variable components of</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="swDMDocument"/> or <paramref name="logger"/> is null</exception>
        public static SpecialVariables GetSpecialVariables(SwDMDocument21 swDMDocument, SwDMConfiguration14? swDMConfiguration, IReportLogger logger)
        {
            // Nulls are rejected at once, because the local functions below use both values
            // without checking them.
            if (swDMDocument == null)
            {
                throw new ArgumentNullException(nameof(swDMDocument));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // With no configuration given, the name and part number are empty, and custom
            // properties are always read at document level.
            var activeConfigurationName = swDMConfiguration?.Name2 ?? string.Empty;

            var partNumber = swDMConfiguration != null ? GetPartNumber(swDMConfiguration) : string.Empty;

            return new(
                file: new(swDMDocument.FullName),
                activeConfigurationName: activeConfigurationName,
                bomPartNumber: partNumber,
                customPropertyFunction: GetCustomPropertyEvaluationFunction);

            // Works the same way as the ModelDoc2 version, but uses the Document Manager API. The
            // Document Manager calls used here return strings directly, and no result code is
            // checked.
            string GetCustomPropertyEvaluationFunction(SpecialVariableCustomPropertyConfigurationData customPropertyVariable)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Evaluating custom property as special variable"));

                string result;

                // Items that are not configuration-specific, or a call made without a
                // configuration, read the document-level property.
                if (customPropertyVariable.ConfigurationSpecific == false || swDMConfiguration == null)
                {
                    result = swDMDocument.GetCustomProperty2(customPropertyVariable.PropertyName, out _);
                }
                else
                {
                    var configurationName = customPropertyVariable.UseActiveConfiguration
                        ? activeConfigurationName
                        : customPropertyVariable.ConfigurationName;

                    // A null result means no configuration has that name. The same
                    // fallback-or-warn rule as in the ModelDoc2 version applies.
                    var customPropertyConfiguration = swDMDocument.ConfigurationManager.GetConfigurationByName(configurationName);

                    if (customPropertyConfiguration == null)
                    {
                        if (customPropertyVariable.UseGeneralCustomPropertyIfConfigurationPropertyNotFound)
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Log,
                                $"Configuration '{configurationName}' was not found when attempting to reference the special variable for custom property '{customPropertyVariable.PropertyName}', will evaluate non-configuration specific property instead"));

                            result = swDMDocument.GetCustomProperty2(customPropertyVariable.PropertyName, out _);
                        }
                        else
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Warning,
                                $"Configuration '{configurationName}' was not found when attempting to reference the special variable for custom property '{customPropertyVariable.PropertyName}'"));

                            return string.Empty;
                        }
                    }
                    else
                    {
                        result = customPropertyConfiguration.GetCustomProperty(customPropertyVariable.PropertyName, out _);

                        // Only one fallback is possible in this branch, so no flag is needed to
                        // stop a second read.
                        if (string.IsNullOrWhiteSpace(result) && customPropertyVariable.UseGeneralCustomPropertyIfConfigurationPropertyNotFound)
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Log,
                                $"Configuration specific property for '{configurationName}' was blank when evaluating the special variable for custom property '{customPropertyVariable.PropertyName}', will evaluate non-configuration specific property instead"));

                            result = swDMDocument.GetCustomProperty2(customPropertyVariable.PropertyName, out _);
                        }
                    }
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Custom property '{customPropertyVariable.PropertyName}' evaluated to '{result}'"));

                return result;
            }

            // Follows the same BOM source rules as the ModelDoc2 version. For ParentConfig, the
            // parent is looked up by name and cast to SwDMConfiguration14 before the lookup
            // repeats.
            string? GetPartNumber(SwDMConfiguration14 configuration)
            {
                return
                    configuration.BOMPartNoSource switch
                    {
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_FileName =>
                            Path.GetFileNameWithoutExtension(swDMDocument.FullName),
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_Name =>
                            configuration.Name,
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_ParentConfig =>
                            GetPartNumber((SwDMConfiguration14)swDMDocument.ConfigurationManager.GetConfigurationByName(configuration.GetParentConfigurationName())) // Configurations specific to parts and assemblies always have parents, inherited parents should not be checked against non-model objects
                            ?? string.Empty,
                        (int)swBOMPartNumberSource_e.swBOMPartNumberSource_ConfigProperty =>
                            configuration.AlternateName.EvaluateSyntax(name => GetCustomProperty(name, configuration)),
                        _ => string.Empty,
                    };
            }

            // Falls back to the document's active configuration when none is given. The property
            // name must appear in the name list before its value is read.
            string GetCustomProperty(string name, SwDMConfiguration14? configuration = null)
            {
                if (configuration == null)
                {
                    configuration = (SwDMConfiguration14)swDMDocument.ConfigurationManager.GetConfigurationByName(swDMDocument.ConfigurationManager.GetActiveConfigurationName());
                }

                // A null name array counts as the property not being present, because of the
                // null-conditional call and the comparison with true.
                if (((string[]?)configuration.GetCustomPropertyNames())?.Contains(name) == true)
                {
                    var result = configuration.GetCustomProperty(name, out _);

                    if (string.IsNullOrWhiteSpace(result) == false)
                    {
                        return result;
                    }
                }

                // At document level, a property that is present is returned even if it is blank. A
                // missing property gives an empty string.
                if (((string[]?)swDMDocument.GetCustomPropertyNames())?.Contains(name) == true)
                {
                    return swDMDocument.GetCustomProperty(name, out _);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a dummy <see cref="ISpecialVariables"/> with hard coded arbitrary values
        /// </summary>
        public static SpecialVariables GetDummy()
        {
            // Gives fixed values that need no model. Custom properties evaluate to their own
            // property name, so an item for "Material" gives "Material".
            return new(
                file: new FileNameVariable(@"C:\Folder\File.sldprt"),
                activeConfigurationName: "ActiveConfig",
                bomPartNumber: "PartNumber",
                customPropertyFunction: customPropertyVariable => customPropertyVariable.PropertyName);
        }

        /// <summary>
        /// Pairs an item with its first-pass text, so the unique-number loop can rebuild the path
        /// without evaluating the items again.
        /// </summary>
        private class EvaluatedItem
        {
            public EvaluatedItem(SpecialVariableItem item, string evaluatedValue)
            {
                Item = item ?? throw new ArgumentNullException(nameof(item));
                // A null evaluated value throws, so every item in a list passed to ToString must
                // evaluate to a non-null string. For example, a None item whose Text is null would
                // throw.
                EvaluatedValue = evaluatedValue ?? throw new ArgumentNullException(nameof(evaluatedValue));
            }

            public SpecialVariableItem Item { get; }

            public string EvaluatedValue { get; }
        }
    }
}
