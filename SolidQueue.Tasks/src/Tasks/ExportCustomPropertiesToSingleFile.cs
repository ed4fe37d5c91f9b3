/*
 * Exports the custom properties of each processed model into one Excel worksheet, one row per
 * property holding the file path, configuration, property name, type and value. Execute checks the
 * save path, reads the task parameters and obtains a named ExcelDocument from DocumentManager; the
 * factory it passes writes the header row. ExportFile.GenerateContent then gathers the properties
 * with no configuration name plus, for anything but a drawing, those of each configuration. FillIn
 * walks ExportFile, ExportConfiguration and ExportProperties in turn, each adding its cells at the
 * document's CurrentRow, which every written property advances by one.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System.ComponentModel;

namespace SolidQueue.Tasks
{
    [SolidQueueTask("Export Custom Properties to Single File (For Import)",
                    "SolidQueue.Tasks.Icons.ExportCustomProperties-20x20.png",
                    "Custom Properties",
                    "Exports Custom Properties to a single Excel spreadsheet or CSV file.",
                    "")]
    public class ExportCustomPropertiesToSingleFile : SolidQueueTask
    {
        /// <summary>
        /// These IDs are the keys used both to register the parameters in the constructor and to
        /// read their values back in Execute.
        /// </summary>
        internal const string EXPORT_FILE_PATH_PARAM_ID = "ExportFilePath";
        internal const string SAVE_FILE_TYPE_PARAM_ID = "SaveFileType";
        internal const string EXPORT_CONFIG_SPECIFIC_PARAM_ID = "ExportConfigSpecific";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        internal const string RESOLVE_PROPERTIES_PARAM_ID = "ResolveProperties";

        /// <summary>
        /// Registers the five task parameters; their IDs must match the lookups in Execute or those
        /// lookups will not find them.
        /// </summary>
        public ExportCustomPropertiesToSingleFile()
            : base(null)
        {
            TaskParameters.RegisterParameter(new SolidQueueSaveFileBrowserParameter(EXPORT_FILE_PATH_PARAM_ID, "Export File Path",
                                                                                      "The file path to export the file to", ".xlsx",
                                                                                      "Excel Spreadsheet(*.xlsx)|*.xlsx", @"C:\Reports\Report.xlsx", null, null));
            TaskParameters.RegisterParameter(new SolidQueueEnumParameter<SaveTypeE>(SAVE_FILE_TYPE_PARAM_ID, "Export File Type",
                                                                                    "The type of file to export",
                                                                                    SaveTypeE.Excel, true));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID, OVERWRITE_PARAM_ID, "If checked then any existing file will be overwritten", false));

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(EXPORT_CONFIG_SPECIFIC_PARAM_ID, "Export Configuration Specific Properties", "If checked then configuration specific properties will also be exported, otherwise only non-configuration specific properties will be exported", true));
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(RESOLVE_PROPERTIES_PARAM_ID, "Resolve all properties (slower)", "If checked then all custom properties will be fully resolved, this could be particularly slow if the model contains multiple configurations. Otherwise cached properties may be exported.", false));

        }

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Ends the task before any document is opened when the save path check fails; the
            // second out value is discarded.
            if (!ValidateSavePath(EXPORT_FILE_PATH_PARAM_ID, OVERWRITE_PARAM_ID, file.ModelDoc,
                logger, out var saveFilePath,out _))
            {
                return;
            }

            var overwrite = TaskParameters.GetSingleParameter(OVERWRITE_PARAM_ID).GetValue<bool>();
            var exportConfiguration = TaskParameters.GetParameter<SolidQueueBooleanParameter>(EXPORT_CONFIG_SPECIFIC_PARAM_ID).Value;
            var resolveProperties = TaskParameters.GetSingleParameter(RESOLVE_PROPERTIES_PARAM_ID).GetValue<bool>();

            var docName = "ExportSingleSheet";
            // The factory describes a new sheet: it writes the five Headers into row 1, columns 1
            // to 5, and sets CurrentRow to 2 so the first property row lands directly below them.
            var document = DocumentManager.GetDocument(this, docName, saveFilePath, overwrite,
                new Func<ExcelDocument>(() =>
                {
                    var document = new ExcelDocument(this, docName, saveFilePath, "Export");
                    int col = 1;
                    foreach (var header in ExportFile.Headers)
                    {
                        document.Worksheet.Cells[1, col].Value = header;
                        col++;
                    }
                    document.CurrentRow = 2;
                    return document;
                }), out _);
            // A null document is reported as an overwrite failure and ends the task without
            // exporting.
            if (document == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to delete existing report file (could not be overwritten)"));
                return;
            }
            // Builds the whole property tree for the open model first, then writes it into the
            // document row by row.
            ExportFile.GenerateContent(new Model(file.ModelDoc), file.ModelDoc.GetPathName(), resolveProperties).FillIn(document);
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Returns false for every tier.
            return false;
        }

        internal enum SaveTypeE
        {
            [Description("Excel (*.xlsx)")]
            Excel,
            [Description("CSV")]
            Csv
        }

        private record ExportFile(string FileName, IList<ExportConfiguration> Configs)
        {
            public static IList<string> Headers => new List<string> { "Full Path Name", "Configuration", "Name", "Type", "Value" };

            public static ExportFile GenerateContent(Model model, string fileName, bool resolveProperties)
            {
                // The first entry uses a null configuration name, so its rows get a null
                // Configuration cell; drawings keep only this entry, while other models add one
                // entry per configuration name.
                var configs = new List<ExportConfiguration>
                {
                    ExportConfiguration.Get(model, null, resolveProperties)
                };
                if (model.ModelType != swDocumentTypes_e.swDocDRAWING)
                {
                    foreach (string config in model.GetConfigurationNames())
                    {
                        configs.Add(ExportConfiguration.Get(model, config, resolveProperties));
                    }
                }
                return new ExportFile(fileName, configs);
            }

            internal void FillIn(ExcelDocument document)
            {
                // Each configuration gets a fresh prefix list holding only FileName, because
                // ExportConfiguration.FillIn appends to the list it receives.
                Configs.ToList().ForEach(p => p.FillIn(new List<string> { FileName }, document));
            }
        }

        internal record ExportConfiguration(string ConfigurationName, IList<ExportProperties> Properties)
        {
            public static ExportConfiguration Get(Model model, string configurationName, bool resolveProperties)
            {
                var cpm = model.Extension.CustomPropertyManager(configurationName);
                var properties = new List<ExportProperties>();
                // Wraps each retrieved property in an ExportProperties so it can write its own
                // row.
                GetProperties(resolveProperties, cpm).ForEach(e =>
                {
                    properties.Add(new ExportProperties(e));
                });
                return new ExportConfiguration(configurationName, properties);
            }

            private static List<CustomProperty> GetProperties(bool resolveProperties, ModelCustomPropertyManager cpm)
            {
                // Without resolving, GetAll returns the properties as the manager holds them; with
                // resolving, GetAllWithText(true) is used and each result is converted to
                // CustomProperty so both branches return the same list type.
                if (!resolveProperties)
                {
                    return cpm.GetAll();
                }

                return cpm.GetAllWithText(true).Select<CustomPropertyWithText, CustomProperty>(p => p).ToList();
            }

            internal void FillIn(List<string> prefixCellValues, ExcelDocument document)
            {
                // Appends to the caller's list, so the prefix becomes [FileName,
                // ConfigurationName]; passing the same list twice would keep lengthening it and
                // shift the columns.
                prefixCellValues.AddRange(new List<string>() { ConfigurationName });
                Properties.ToList().ForEach(p => p.FillIn(prefixCellValues, document));
            }
        }
    }

    internal record ExportProperties(CustomProperty CustomProperty)
    {
        public IList<string> GetValues()
        {
            // Returns name, type text and value in the same order FillIn writes them into the last
            // three columns.
            return new List<string>() { CustomProperty.Name, CustomProperty.Type.TypeToString(), CustomProperty.Value };
        }

        internal void FillIn(List<string> prefixCellValues, ExcelDocument document)
        {
            // Prefix cells fill columns 1 to Count, then name, type and value follow; for example
            // a prefix ["C:\a.sldprt", "Default"] fills columns 1 and 2, leaves col at 3, and
            // writes name, type and value to columns 3, 4 and 5, matching the five headers.
            var col = 1;
            for (; col < prefixCellValues.Count + 1; col++)
            {
                document.Worksheet.Cells[document.CurrentRow, col].Value = prefixCellValues[col - 1];
            }
            document.Worksheet.Cells[document.CurrentRow, col].Value = CustomProperty.Name;
            document.Worksheet.Cells[document.CurrentRow, col + 1].Value = CustomProperty.Type.TypeToString();
            document.Worksheet.Cells[document.CurrentRow, col + 2].Value = CustomProperty.Value;
            // Moves to the next row so the next property, from this or a later configuration, does
            // not overwrite this one.
            document.CurrentRow++;
        }
    }
}
