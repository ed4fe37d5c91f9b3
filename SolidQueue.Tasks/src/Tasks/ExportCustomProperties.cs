/*
 * Exports a model's custom properties to an Excel workbook or a CSV file. Execute picks the
 * extension from the chosen file type, lets ValidateSavePath build and check the target path, and
 * passes that path to Export. Export gathers the document-level properties, plus each
 * configuration's non-empty set unless that option is off or the model is a drawing, into
 * ConfigurationCustomProperties groups. CustomPropertyExport then writes these groups, choosing
 * the format from the path's extension, and RowItem turns each property into one row of cells.
 * RegisterParameterEvents keeps the separate-worksheets option enabled only where it has an
 * effect.
 */
using OfficeOpenXml;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using PrivaLor.SolidWorks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Export Custom Properties", "SolidQueue.Tasks.Icons.ExportCustomProperties-20x20.png", "Custom Properties", "Exports Custom Properties to an Excel spreadsheet or CSV file (per model).")]
    public class ExportCustomProperties : SolidQueueTask
    {
        /// <summary>
        /// The Description attributes hold the label text for each file type choice.
        /// </summary>
        internal enum SaveTypeE
        {
            [Description("Excel (*.xlsx)")]
            Excel,
            [Description("CSV")]
            Csv,
        }

        /// <summary>
        /// Parameter keys used both to register the parameters in the constructor and to read them
        /// in Execute, Export and RegisterParameterEvents, so each must stay identical in all
        /// places.
        /// </summary>
        internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
        internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
        internal const string SAVE_FILE_TYPE_PARAM_ID = "SaveFileType";
        internal const string EXPORT_CONFIG_SPECIFIC_PARAM_ID = "ExportConfigSpecific";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        internal const string SEPARATE_WORKSHEETS_PARAM_ID = "SeparateWorksheets";
        internal const string RESOLVE_PROPERTIES_PARAM_ID = "ResolveProperties";

        public ExportCustomProperties()
            : base()
        {
            TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(SAVE_DIRECTORY_PATH_PARAM_ID,
                "Export Folder",
                "The folder to export the file to", defaultDirectory: new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileDirectory) }));

            // By default the export name is the file name special variable followed by the fixed
            // text " (Custom Properties)".
            TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SAVE_FILE_NAME_PARAM_ID,
                "Export File Name",
                "The file name to export the file as",
                defaultValue: new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileName), new(SpecialVariableE.None, " (Custom Properties)") })
            { AllowUniqueNumber = true });

            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SaveTypeE>(SAVE_FILE_TYPE_PARAM_ID,
                "Export File Type",
                "The type of file to export",
                defaultValue: SaveTypeE.Excel));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID,
                OVERWRITE_PARAM_ID,
                "If checked then any existing file will be overwritten"));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(EXPORT_CONFIG_SPECIFIC_PARAM_ID,
                "Export Configuration Specific Properties",
                "If checked then configuration specific properties will also be exported, otherwise only non-configuration specific properties will be exported",
                defaultValue: true));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(SEPARATE_WORKSHEETS_PARAM_ID,
                "Separate Worksheets for configuration specific properties",
                "If checked then configuration specific custom properties will be exported to separate worksheets (only valid for an Excel export)"));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(RESOLVE_PROPERTIES_PARAM_ID,
                "Resolve all properties (slower)",
                "If checked then all custom properties will be fully resolved, this could be particularly slow if the model contains multiple configurations. Otherwise cached properties may be exported."));
        }

        /// <summary>
        /// Export only reads the model and writes a separate file, so nothing in the document needs
        /// saving afterwards.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;

        public override bool SupportsSolidTask => true;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Wires the parameter change handlers and sets the starting enable state immediately, so
        /// the option shows correctly before any value changes.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            var savePathParam = TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(SAVE_FILE_NAME_PARAM_ID);
            var saveFileType = TaskParameters.GetParameter<SolidQueueEnumParameter<SaveTypeE>>(SAVE_FILE_TYPE_PARAM_ID);
            var exportConfigSpecificParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(EXPORT_CONFIG_SPECIFIC_PARAM_ID);
            var separateWorksheetsParam = TaskParameters.GetSingleParameter(SEPARATE_WORKSHEETS_PARAM_ID);

            savePathParam.ValueChanged += (sender, newValue) => { SetEnableState(); };
            saveFileType.ValueChanged += (sender, newValue) => { SetEnableState(); };
            exportConfigSpecificParam.ValueChanged += (sender, newValue) => { SetEnableState(); };
            SetEnableState();

            // Separate worksheets apply only when configuration-specific properties are exported
            // to Excel. For example, choosing CSV disables the option, and switching back to Excel
            // re-enables it if configuration-specific export is on.
            void SetEnableState()
            {
                separateWorksheetsParam.Enabled = exportConfigSpecificParam.Value && saveFileType.Value == SaveTypeE.Excel;
            }
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var saveType = TaskParameters.GetSingleParameter(SAVE_FILE_TYPE_PARAM_ID).GetValue<SaveTypeE>();

            string extension;
            // Any value outside the two defined members ends the task with a warning before any
            // path is validated.
            switch(saveType)
            {
                case SaveTypeE.Excel:
                    extension = ".xlsx";
                    break;
                case SaveTypeE.Csv:
                    extension = ".csv";
                    break;
                default:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The file save type '{saveType}' was not recognised"));
                    return;
            }

            string fullSaveFilePath = null;
            ValidateSavePathResultE validateSavePathResult = default;
            // If validation fails, the task stops without exporting. On success, the out value is
            // the full path that Export writes to, extension included.
            if (!ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID,
                SAVE_FILE_NAME_PARAM_ID,
                extension,
                OVERWRITE_PARAM_ID,
                file.ModelDoc,
                logger,
                out fullSaveFilePath,
                out validateSavePathResult))
            {
                return;
            }

            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            Export(model, fullSaveFilePath, logger);
        }

        private void Export(PrivaLor.SolidWorks.Model model, string filePath, IReportLogger logger)
        {
            var exportConfigSpecific = TaskParameters.GetParameter<SolidQueueBooleanParameter>(EXPORT_CONFIG_SPECIFIC_PARAM_ID).Value;

            //only relevant if Excel is exported
            var singleSheet = !TaskParameters.GetParameter<SolidQueueBooleanParameter>(SEPARATE_WORKSHEETS_PARAM_ID).Value;

            // The choice is applied separately to the document-level properties and to each
            // configuration in Export.
            var resolveProperties = TaskParameters.GetSingleParameter(RESOLVE_PROPERTIES_PARAM_ID).GetValue<bool>();

            var overwrite = TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERWRITE_PARAM_ID).Value;

            // An existing file is deleted first only when overwrite is on. If the delete fails,
            // the export is abandoned with a warning rather than writing over a file that could
            // not be removed.
            if (File.Exists(filePath) && overwrite)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to delete '{filePath}', export failed. Error message: {ex.Message}"));
                    return;
                }
            }

            var allCustomProperties = new List<ConfigurationCustomProperties>();

            // An empty configuration name selects the document-level properties. This group is
            // always added first, even when it holds no properties, so it comes first in every
            // output.
            var customPropertyManager = model.Extension.CustomPropertyManager(string.Empty);
            // When resolving, the text-returning form is used and each result is cast to
            // CustomProperty, so both branches produce the same list type.
            var nonConfigurationCustomProperties = resolveProperties ? customPropertyManager.GetAllWithText(true).Select(p => (CustomProperty)p).ToList() : customPropertyManager.GetAll();
            allCustomProperties.Add(new ConfigurationCustomProperties(string.Empty, nonConfigurationCustomProperties));

            // Drawings contribute only their document-level group.
            if (exportConfigSpecific && model.ModelType != swDocumentTypes_e.swDocDRAWING)
            {
                var configurationNames = model.GetConfigurationNames();
                foreach (var configurationName in configurationNames)
                {
                    customPropertyManager = model.Extension.CustomPropertyManager(configurationName);
                    var customProperties = resolveProperties ? customPropertyManager.GetAllWithText(true).Select(p => (CustomProperty)p).ToList() : customPropertyManager.GetAll();

                    // Configurations with no properties are left out, so they produce no empty
                    // worksheet in the separate-sheet layout.
                    if (customProperties.Any())
                    {
                        allCustomProperties.Add(new ConfigurationCustomProperties(configurationName, customProperties));
                    }
                }
            }

            var exporter = new CustomPropertyExport(allCustomProperties);
            exporter.Export(filePath, singleSheet);
        }

        private class RowItem
        {
            public RowItem(string configuration, CustomProperty property)
            {
                Configuration = configuration;
                Property = property;
            }

            public string Configuration { get; }

            public CustomProperty Property { get; }

            /// <summary>
            /// Cells follow the same order as GetHeaders. For example, property "Material" in
            /// configuration "Default" gives Default, Material, its type text, and its value in the
            /// single-sheet layout, and the last three alone otherwise. Document-level rows carry
            /// an empty configuration cell.
            /// </summary>
            public List<string> GetValues(bool singleSheet)
            {
                List<string> values = new List<string>()
                {
                    Property.Name,
                    Property.Type.TypeToString(),
                    Property.Value,
                };

                if (singleSheet)
                {
                    values.Insert(0, Configuration);
                }

                return values;
            }
        }

        /// <summary>
        /// Groups one configuration's properties under its name, where an empty name stands for the
        /// document-level group.
        /// </summary>
        private class ConfigurationCustomProperties
        {
            public ConfigurationCustomProperties(string configurationName, List<CustomProperty> properties)
            {
                ConfigurationName = configurationName;
                Properties = properties;
            }

            public string ConfigurationName { get; }

            public List<CustomProperty> Properties { get; }

            public string GetWorksheetName()
            {
                // The empty configuration name marks the non-configuration group. EPPlus replaces
                // the characters a sheet name may not hold and cuts it to 31 characters, but
                // refuses a name that starts or ends with an apostrophe, so those are removed.
                if (!string.IsNullOrWhiteSpace(ConfigurationName))
                {
                    // For example, 'Default' becomes Default, and a name made only of apostrophes
                    // trims to nothing and is replaced by "_".
                    var name = ConfigurationName.Trim('\'');
                    return name.Length > 0 ? name : "_";
                }

                return "Non-configuration specific";
            }

            public List<RowItem> GetRowItems()
            {
                // Each row carries the group's configuration name, so RowItem can add it as a cell
                // in the single-sheet layout.
                return Properties.Select(p => new RowItem(ConfigurationName, p)).ToList();
            }
        }

        private class CustomPropertyExport
        {
            public CustomPropertyExport(List<ConfigurationCustomProperties> allProperties)
            {
                AllProperties = allProperties;
            }

            public List<ConfigurationCustomProperties> AllProperties { get; }

            /// <summary>
            /// The header order must match RowItem.GetValues, or values would fall under the wrong
            /// column.
            /// </summary>
            private static List<string> GetHeaders(bool singleSheet)
            {
                var headers = new List<string>() { "Name", "Type", "Value" };
                if (singleSheet)
                {
                    headers.Insert(0, "Configuration");
                }

                return headers;
            }

            /// <summary>
            /// Execute only builds .xlsx or .csv paths; any other extension writes nothing.
            /// </summary>
            public void Export(string filePath, bool singleSheet)
            {
                var extension = Path.GetExtension(filePath);

                if (extension.Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
                {
                    ExportToExcel(filePath, singleSheet);
                }
                else if (extension.Equals(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    ExportToCSV(filePath);
                }
            }

            private void ExportToCSV(string filePath)
            {
                // CSV always uses the single-sheet layout, with a configuration column, whatever
                // option was chosen. Values containing separators, quotes or line breaks are quoted.
                var singleSheet = true;
                var headers = GetHeaders(singleSheet);
                var separator = ",";

                // Passing false truncates any existing file rather than appending. Encoding.UTF8
                // writes a byte order mark at the start.
                using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    // The header texts are fixed and contain no separators, so they are written
                    // without escaping.
                    writer.WriteLine(string.Join(separator, headers));

                    // Groups are flattened in collection order, so document-level rows come first,
                    // followed by each configuration's rows.
                    var rowItems = AllProperties.SelectMany(p => p.GetRowItems()).ToList();
                    foreach (var rowItem in rowItems)
                    {
                        writer.WriteLine(string.Join(separator, rowItem.GetValues(singleSheet).Select(EscapeCsv)));
                    }
                }
            }

            /// <summary>
            /// A null value becomes an empty cell. For example, a"b,c is written as "a""b,c", with
            /// the quotes doubled and the whole value quoted; any other value is written unchanged.
            /// </summary>
            private static string EscapeCsv(string value)
            {
                if (value == null)
                {
                    return string.Empty;
                }

                if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                {
                    return "\"" + value.Replace("\"", "\"\"") + "\"";
                }

                return value;
            }

            private void ExportToExcel(string filePath, bool singleSheet)
            {
                var headers = GetHeaders(singleSheet);

                // Writes the header texts into row 1, starting at column 1, in bold.
                void ExportHeaders(ExcelWorksheet worksheet)
                {
                    for (int h = 0; h < headers.Count; h++)
                    {
                        var headerCell = worksheet.Cells[1, h + 1];
                        headerCell.Value = headers[h];
                        headerCell.Style.Font.Bold = true;
                    }
                }

                // EPPlus uses the given file as the target, and Save writes the workbook there
                // once every sheet is filled.
                using (var package = new ExcelPackage(new FileInfo(filePath)))
                {
                    ExcelWorksheet worksheet=null;
                    if (singleSheet)
                    {
                        worksheet = package.Workbook.Worksheets.Add("Custom Properties");
                        ExportHeaders(worksheet);
                    }

                    // Row 1 holds the headers, so data starts at row 2. On a single sheet the
                    // index keeps counting across groups: three document-level properties fill
                    // rows 2 to 4, and the next group starts at row 5. With separate sheets, the
                    // index is reset to 2 for each new sheet.
                    int rowIndex = 2;
                    foreach (var configurationProperties in this.AllProperties)
                    {
                        if (!singleSheet)
                        {
                            worksheet = package.Workbook.Worksheets.Add(configurationProperties.GetWorksheetName());
                            ExportHeaders(worksheet);
                        }

                        var rowItems = configurationProperties.GetRowItems();

                        if (!singleSheet)
                        {
                            rowIndex = 2;
                        }

                        foreach (var rowItem in rowItems)
                        {
                            var rowValues = rowItem.GetValues(singleSheet);
                            for (int i = 0; i < rowValues.Count; i++)
                            {
                                worksheet.Cells[rowIndex, i + 1].Value = rowValues[i];
                            }

                            rowIndex++;
                        }

                        // Runs after each group. On a single sheet it re-fits the same sheet each
                        // time, so the final widths take every row into account.
                        worksheet.Cells.AutoFitColumns();
                    }

                    package.Save();
                }
            }
        }

        /// <summary>
        /// The check relies on the enum's numeric order, so every tier from Professional upward
        /// includes this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional;
        }
    }
}
