/*
 * Fills custom properties of a part or assembly from one row of an .xlsx workbook, working either
 * through the SolidWorks model or through the Document Manager. Each Execute overload evaluates
 * the configured path against the document's special variables and passes it to an Import
 * overload. Import checks the path and then calls ImportFromExcel, which opens the first worksheet
 * and finds the row whose column A matches the document name. ExtractPropertiesFromCells then
 * reads row 1 as property names and that row as values, and writes them as text properties. Every
 * failure ends as a logged warning instead of an exception leaving the task.
 */
using OfficeOpenXml;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;


namespace SolidQueue.Tasks
{
    /// <summary>
    /// Registered as a task with a single parameter, the workbook path. It is offered only from the
    /// Professional tier up and only with its own product license.
    /// </summary>
    [SolidQueueTask("Import Custom Property Values From Excel Sheet", "SolidQueue.Tasks.Icons.ImportCustomPropertyValuesFromExcelSheet-20x20.png", "Custom Properties", "Allows to batch import custom properties from a *.xlsx document.")]
    public class ImportCustomPropertyValuesFromExcelSheet : SolidQueueTask
    {

        // :: parameter IDs
        internal const string IMPORT_FILE_PATH_PARAM_ID = "ImportFilePath";
            

        public ImportCustomPropertyValuesFromExcelSheet() : base()
        {
            // The default path is only a starting value; whatever string is stored here is
            // evaluated per document in Execute before use.
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(
                IMPORT_FILE_PATH_PARAM_ID,
                "Import File Path",
                "The import file path for the Excel file",
                "Excel Spreadsheet (*.xlsx)|*.xlsx",
                @"C:\CustomProperties.xlsx"));
        }

        public override bool SupportsDocumentManagerExecution => true;
        public override bool SupportsRunOnAllConfigurations => false;

        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>
        {
            swDocumentTypes_e.swDocPART,
            swDocumentTypes_e.swDocASSEMBLY
        };

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Variables are collected from this model, so one task setting can resolve to a
            // different workbook path for each processed file.
            var localSpecialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            var importFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(IMPORT_FILE_PATH_PARAM_ID).GetEvaluatedString(localSpecialVariables);

            // Wrapping the raw model routes the run through the Model overloads of Import,
            // ImportFromExcel and ExtractPropertiesFromCells.
            var model = new Model(file.ModelDoc);
            Import(model, importFilePath, logger);
        }

        private void Import(Model model, string importFilePath, IReportLogger logger)
        {
            // The guards run in order: blank, not fully qualified, then missing on disk. Each one
            // logs a single warning and returns without touching the document.
            if (string.IsNullOrWhiteSpace(importFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The import file path was not specified"));

                return;
            }


            // A relative path is refused here rather than being resolved against the process
            // working directory.
            if (!PathEx.IsPathFullyQualified(importFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The import file path '{importFilePath}' is not a qualified path (it does not reference a drive or UNC path)"));
                return;
            }

            if(!File.Exists(importFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to find '{importFilePath}'. Please ensure the file exists"));
                
                return;
            }

            // Any exception raised while reading the workbook or applying properties comes back as
            // false with its message, and is logged as one warning.
            if (!ImportFromExcel(model, importFilePath, out var error, logger))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to apply properties. Inner error message: {error}"));
            }
        }

        /// <summary>
        /// Returns true once the properties were applied, or false with the exception message in
        /// error. The using block disposes the workbook in both cases.
        /// </summary>
        private bool ImportFromExcel(Model model,
            string importFilePath,
            out object error, IReportLogger logger)
        {
            try
            {
                //Open excel sheet
                using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(importFilePath)))
                {
                    // Obtenir la première feuille de calcul
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[0];
                    // A missing first sheet is turned into an exception so that it leaves through
                    // the same catch and message path as every other failure.
                    if (worksheet == null) throw new Exception("The import spreadsheet does not contain first sheet");

                    // Only column A, from row 1 to the last used row, is searched. Matching is
                    // exact, case-sensitive string equality against model.FileName, and
                    // LastOrDefault makes the bottom-most matching row win when a name appears
                    // more than once.
                    int lastRow = worksheet.Dimension.End.Row;
                    int lastColumn = worksheet.Dimension.End.Column;

                    // Get current document row ID
                    var currentRowID = worksheet.Cells[1, 1, lastRow, 1].LastOrDefault(c => c.Value?.ToString() == model.FileName)?.Start.Row;

                    // Check if the document is contained in the imported document
                    if (!currentRowID.HasValue) throw new Exception("Document name not found in the imported spreadsheet");

                    // currentId is a 1-based sheet row, which is how EPPlus addresses cells.
                    int currentId = currentRowID.Value;

                    // Extract custom properties from cells
                    ExtractPropertiesFromCells(model, worksheet, currentId, logger);
                }

                // On success error is an empty string; Import reads it only when false is
                // returned.
                error = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Every name/value pair in the row is buffered before any is written, so an exception
        /// while reading the sheet leaves the document unchanged.
        /// </summary>
        private void ExtractPropertiesFromCells(Model model,
            ExcelWorksheet worksheet,
            int currentRowId,
            IReportLogger logger)
        {
            // Create list of custom properties
            List<CustomPropertyEntry> cpEntries = new List<CustomPropertyEntry>();

            // Column 1 holds document names, so properties start at column 2. Example: a header
            // row 'Name|Material|Finish' with a matched row 'Bracket|Steel|' gives only Material =
            // Steel, because the blank Finish cell is skipped.
            for (int col = 2; col <= worksheet.Dimension.Columns; col++)
            {
                // :: extract custom data from excel cells
                string name = worksheet.Cells[1, col]?.Value?.ToString();
                string value = worksheet.Cells[currentRowId, col]?.Value?.ToString();

                // A blank value skips the column, so an empty cell never clears an existing
                // property; a blank header skips the column as well.
                if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(name)) continue;

                var cpEntry = new CustomPropertyEntry()
                {
                    Name = name,
                    Value = value
                };

                cpEntries.Add(cpEntry);
            }

            //Apply custom properties
            var cpm = model.Extension.CustomPropertyManager("");

            // The empty configuration name selects the document-level property set. Each entry is
            // written as text with the delete-and-add option, which replaces any existing property
            // of the same name.
            foreach (var entry in cpEntries)
            {
                // Built once per entry as the prefix for whichever failure message applies.
                string errorText = $"Failed to update custom property [{entry.Name}].";

                cpm.Add(entry.Name, entry.Value,
                    out var result,
                    swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd,
                    swCustomInfoType_e.swCustomInfoText);

                // Only the three failure results are logged; success and any other result pass
                // silently.
                switch (result)
                {
                    case swCustomInfoAddResult_e.swCustomInfoAddResult_GenericFail:
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{errorText} Unknown error."));
                        break;

                    case swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstExistingType:
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{errorText} Mismatch against existing type."));
                        break;

                    case swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstSpecifiedType:
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{errorText} Mismatch against specified type."));
                        break;
                }
            }
        }

        /// <summary>
        /// Same flow as the model overload, but the variables come from the Document Manager
        /// document and its configuration.
        /// </summary>
        public override void Execute(DmProcessingFile file, IReportLogger logger)
        {
            var localSpecialVariables = SpecialVariables.GetSpecialVariables(file.DMDocument, file.DMConfiguration, logger);

            var importFilePath = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(IMPORT_FILE_PATH_PARAM_ID).GetEvaluatedString(localSpecialVariables);

            var dmDoc = new DMDocument(file.DMDocument);
            Import(dmDoc, importFilePath, logger);
        }

        /// <summary>
        /// Same guard order and warnings as the Model overload of Import.
        /// </summary>
        private void Import(DMDocument dmDoc, string importFilePath, IReportLogger logger)
        {
            if (string.IsNullOrWhiteSpace(importFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The import file path was not specified"));

                return;
            }


            if (!PathEx.IsPathFullyQualified(importFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"The import file path '{importFilePath}' is not a qualified path (it does not reference a drive or UNC path)"));
                return;
            }

            if (!File.Exists(importFilePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to find '{importFilePath}'. Please ensure the file exists"));

                return;
            }

            if (!ImportFromExcel(dmDoc, importFilePath, out var error, logger))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to apply properties. Inner error message: {error}"));
            }
        }

        private bool ImportFromExcel(DMDocument dmDoc,
            string importFilePath,
            out object error, IReportLogger logger)
        {
            try
            {
                //Open excel sheet
                using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(importFilePath)))
                {
                    // Obtenir la première feuille de calcul
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[0];
                    if (worksheet == null) throw new Exception("The import spreadsheet does not contain first sheet");

                    // Here the lookup key is the file name without its extension, taken from
                    // FullName. For example, Bracket.SLDPRT matches a column A cell reading
                    // 'Bracket'.
                    int lastRow = worksheet.Dimension.End.Row;
                    int lastColumn = worksheet.Dimension.End.Column;

                    // Get current document row ID
                    var currentRowID = worksheet.Cells[1, 1, lastRow, 1].LastOrDefault(c => c.Value?.ToString() == Path.GetFileNameWithoutExtension(dmDoc.FullName))?.Start.Row;

                    // Check if the document is contained in the imported document
                    if (!currentRowID.HasValue) throw new Exception($"Document name not found in the imported spreadsheet");

                    int currentId = currentRowID.Value;

                    // Extract custom properties from cells
                    ExtractPropertiesFromCells(dmDoc, worksheet, currentId, logger);
                }

                error = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the row exactly as the Model overload does, but writes through explicit existence
        /// and type checks instead of one add call.
        /// </summary>
        private void ExtractPropertiesFromCells(DMDocument dmDoc,
            ExcelWorksheet worksheet,
            int currentRowId,
            IReportLogger logger)
        {
            // Create list of custom properties
            List<CustomPropertyEntry> cpEntries = new List<CustomPropertyEntry>();

            for (int col = 2; col <= worksheet.Dimension.Columns; col++)
            {
                // :: extract custom data from excel cells
                string name = worksheet.Cells[1, col]?.Value?.ToString();
                string value = worksheet.Cells[currentRowId, col]?.Value?.ToString();

                if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(name)) continue;

                var cpEntry = new CustomPropertyEntry()
                {
                    Name = name,
                    Value = value
                };

                cpEntries.Add(cpEntry);
            }

            //Apply custom properties
            foreach (var entry in cpEntries)
            {
                string errorText = $"Failed to update custom property [{entry.Name}].";
                // An existing text property is overwritten. An existing property of another type
                // is left as it is, with a mismatch warning. A missing property is added as text.
                if (dmDoc.CustomPropertyExists(entry.Name))
                {
                    if (dmDoc.GetCustomProperty(entry.Name).Type == SwDmCustomInfoType.swDmCustomInfoText)
                    {
                        if (!dmDoc.SetCustomProperty(entry.Name, entry.Value))
                            logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{errorText} Unknown error."));
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{errorText} Mismatch against existing type."));
                    }
                            
                }
                else
                {
                    if(!dmDoc.AddCustomProperty(entry.Name, SwDmCustomInfoType.swDmCustomInfoText, entry.Value))
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{errorText} Unknown error."));
                }
            }
        }

        /// <summary>
        /// Both conditions must hold: a tier of Professional or higher, and a passing license check
        /// from IsLicensed.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional && IsLicensed();
        }

        public override bool IsLicensed()
        {
            var licensing = new PrivaLor.Licensing.Client.ApplicationLicensing();
            // This call blocks on the asynchronous license query through .Result. The task counts
            // as licensed when a license file is returned for this product key.
            var license = licensing.IsFixedProductLicensedAsync("SolidQueue-ImportCustomPropertyValuesFromExcelSheet").Result;
            return license.LicenseFile != null;
        }
    }

    /// <summary>
    /// Holds the name and value strings from one spreadsheet column until every column of the row
    /// has been read.
    /// </summary>
    internal struct CustomPropertyEntry
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
