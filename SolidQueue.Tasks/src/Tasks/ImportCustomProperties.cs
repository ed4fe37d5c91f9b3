/*
 * Imports custom properties from a spreadsheet (.xlsx or .csv) into the SolidWorks model being
 * processed. Execute resolves the import path, loads the sheet through DocumentManager and wraps
 * it in a MemoryDocument whose ImportData is filled by one of the ReadData overloads. The rows
 * become a tree: ImportData holds ImportFile entries keyed by full path, each holding
 * ImportConfiguration entries keyed by configuration name, each holding ImportProperties keyed by
 * property name. ImportData.ProcessFile then walks only the branch whose path equals the model's
 * path, writing each property into its configuration.
 */
using IReportEntry = SolidQueue.IReportEntry;
using ReportEntry = SolidQueue.ReportEntry;
using ReportEntryTypeE = SolidQueue.ReportEntryTypeE;
using SolidQueue.Documents;
using PrivaLor.SolidWorks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidQueue.Tasks;

[SolidQueueTask("Import Custom Properties", "SolidQueue.Tasks.Icons.ExportCustomProperties-20x20.png", "Custom Properties", "Imports Custom Properties from and excel or csv file.", "")]
public class ImportCustomProperties : SolidQueueTask
{
    #region Constants

    /// <summary>
    /// Key under which the file browser parameter is registered in the constructor and looked up
    /// again in Execute.
    /// </summary>
    internal const string IMPORT_FILE_PATH_PARAM_ID = "ImportFilePath";
    /// <summary>
    /// Expected header texts for columns A to E. Headers are lower-cased before comparison, so
    /// "Full Path Name" passes but " full path name" with a leading space does not; the same texts
    /// name the column in row error messages.
    /// </summary>
    private const string FULL_PATH_COL_NAME = "full path name";
    private const string CONFIGURATION_COL_NAME = "configuration";
    private const string NAME_COL_NAME = "name";
    private const string TYPE_COL_NAME = "type";
    private const string VALUE_COL_NAME = "value";

    #endregion

    #region Constructors

    /// <summary>
    /// Registers the single task parameter: a file browser limited to .xlsx and .csv, with a
    /// default path shown to the user.
    /// </summary>
    public ImportCustomProperties() : base()
    {
        //Register Task Parameters
        TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(IMPORT_FILE_PATH_PARAM_ID, "Import File Path", "The import file path for the spreadsheet", "Spreadsheet file (*.xlsx, *.csv)|*.xlsx;*.csv", @"C:\CustomProperties.xlsx"));
    }

    #endregion

    #region Overriden methods

    public override bool IsIncludedInTier(SolidQueueTierE tier)
    {
        // Returns false for every tier, whatever value is passed in.
        return false;
    }

    public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        Model solidWorksModel = new PrivaLor.SolidWorks.Model(file.ModelDoc);
        var specialVariables = SpecialVariables.GetSpecialVariables(solidWorksModel.COMObject, logger);
        // The parameter is cast to SolidQueueSpecialVariableParameter so its text can be evaluated
        // against the model's special variables; the path may therefore vary per processed model.
        var importFilePath = ((SolidQueueSpecialVariableParameter)TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(IMPORT_FILE_PATH_PARAM_ID)).GetEvaluatedString(specialVariables);

        // A missing file stops the task for this model after one error entry; nothing is imported.
        if (!File.Exists(importFilePath))
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Source Excel File not found: [{importFilePath}]"));
            return;
        }

        var fileInfo = new FileInfo(importFilePath);
        if (fileInfo == null)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to obtain file info"));
            return;
        }

        ImportData? data = null;

        // The extension is lower-cased, so ".XLSX" and ".Csv" are handled too; any other extension
        // logs an error and returns.
        switch (fileInfo.Extension.ToLower())
        {
            case ".xlsx":
                {
                    // The cache key is the full file name, plus the directory. For
                    // example, "Props.v2.xlsx" gives the key "Props.v2.xlsx".
                    var excelDocument = DocumentManager.GetDocument<ExcelDocument>(this,
                        fileInfo.Name,
                        fileInfo.Directory.FullName, false,
                        () =>
                        {
                            // Reads from the worksheet name passed as the last argument;
                            // ExcelDocument exposes that sheet through its Worksheet property,
                            // which GetSheet checks.
                            var document = new ExcelDocument(this, fileInfo.Name, importFilePath,
                                "Export");

                            if (document == null)
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                                    "File can't be located..."));
                            }

                            return document;
                        }, out _);

                    // When no Excel document is obtained the task ends silently here, without a
                    // report entry.
                    if (excelDocument == null)
                        return;

                    // The parsed ImportData is held by a MemoryDocument built over the loaded
                    // spreadsheet, starting from an empty file list; ReadData fills that list.
                    data = DocumentManager.GetDocument<MemoryDocument<ImportData>>(this,
                        fileInfo.Name,
                        fileInfo.Directory.FullName, false,
                        () =>
                        {
                            return new MemoryDocument<ImportData>(this, excelDocument, new ImportData(new List<ImportFile>()), logger);
                        }, out _).Data;

                    break;
                }
            case ".csv":
                {
                    var csvDocument = DocumentManager.GetDocument<CsvDocument>(this,
                        fileInfo.Name,
                        fileInfo.Directory.FullName, false,
                        () =>
                        {
                            // CSV cells are split on commas.
                            var document = new CsvDocument(this, fileInfo.Name, importFilePath, ",");

                            if (document == null)
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                                    "File can't be located..."));
                            }

                            return document;
                        }, out _);

                    if (csvDocument == null)
                        return;

                    data = DocumentManager.GetDocument<MemoryDocument<ImportData>>(this,
                        fileInfo.Name,
                        fileInfo.Directory.FullName, false,
                        () =>
                        {
                            return new MemoryDocument<ImportData>(this, csvDocument, new ImportData(new List<ImportFile>()), logger);
                        }, out _).Data;

                    break;
                }
            default:
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No configs in spreadsheet match current file being processed"));
                return;
        }

        // Null data ends the task without a report entry.
        if (data == null)
            return;

        // Only spreadsheet rows whose full path exactly equals the model's FilePath are applied.
        data.ProcessFile(solidWorksModel, solidWorksModel.FilePath, logger);
    }

    #endregion

    #region Dependent Classes

    /// <summary>
    /// Root of the parsed tree. ImportFiles is mutated in place by AddFromRow, so the list passed
    /// in becomes the store for all valid rows.
    /// </summary>
    internal record ImportData(IList<ImportFile> ImportFiles) : IMemoryDocumentData
    {
        /// <summary>
        /// CSV indexing is zero-based: row 0 is the header and columns 0 to 4 map to path,
        /// configuration, name, type and value. Rows that fail IsValid are logged and skipped while
        /// later rows are still read.
        /// </summary>
        public void ReadData(CsvDocument document, IReportLogger logger)
        {
            if (!ValidateSheet(document, logger))
                return;

            // The row number given to IsValid is the zero-based index, so the first data line of
            // the file is reported as row 1.
            for (int row = 1; row < document.RowCount; row++)
            {
                var item = new SpreadsheetRowItem(document[row, 0], document[row, 1], document[row, 2], document[row, 3], document[row, 4]);
                if (item.IsValid(logger, row))
                    AddFromRow(item);
            }
        }

        /// <summary>
        /// Excel indexing is one-based: row 1 holds the headers and data runs from row 2 to the
        /// last used row. Error messages report the sheet's own row number, e.g. the first data row
        /// is row 2.
        /// </summary>
        public void ReadData(ExcelDocument document, IReportLogger logger)
        {
            var sheet = GetSheet(document, logger);
            if (sheet == null)
                return;

            if (!ValidateSheet(sheet, logger))
                return;

            for (int row = 2; row <= sheet.Dimension.End.Row; row++)
            {
                var item = new SpreadsheetRowItem(sheet.Cells[row, 1].Value, sheet.Cells[row, 2].Value, sheet.Cells[row, 3].Value, sheet.Cells[row, 4].Value, sheet.Cells[row, 5].Value);
                if (item.IsValid(logger, row))
                    AddFromRow(item);
            }
        }

        public void ProcessFile(Model model, String fileFullPath, IReportLogger logger)
        {
            // Plain string equality is case-sensitive, so "C:\Parts\A.SLDPRT" in the sheet does
            // not match "c:\parts\a.sldprt". AddFromRow keeps paths unique, so at most one entry
            // matches.
            var matchingFiles = ImportFiles.Where(f => f.FileFullPath == fileFullPath);
            // An unmatched model is reported as Information, not Error, and nothing is changed.
            if (matchingFiles.Any() is false)
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, "File not found in spreadsheet"));

            matchingFiles.ToList().ForEach(f => f.ProcessFile(model, logger));
        }

        /// <summary>
        /// Groups rows by path: the first row for a path creates a new ImportFile, while later rows
        /// with the same path are merged into it.
        /// </summary>
        public void AddFromRow(SpreadsheetRowItem row)
        {
            if (ImportFiles.Any(f => f.FileFullPath == row.FileName) == false)
                ImportFiles.Add(ImportFile.CreateOffRow(row));
            else
                ImportFiles.Where(c => c.FileFullPath == row.FileName).First().AddFromRow(row);
        }

        private static OfficeOpenXml.ExcelWorksheet? GetSheet(ExcelDocument document, IReportLogger logger)
        {
            if (document == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to read file in as ExcelPackage"));
                return null;
            }

            if (document.Worksheet == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "No worksheets in spreadsheet"));
                return null;
            }

            return document.Worksheet;
        }

        /// <summary>
        /// All five headers A1 to E1 must match, in that order. A blank header reads as null, and
        /// null never equals a constant, so the whole sheet is rejected.
        /// </summary>
        private static bool ValidateSheet(OfficeOpenXml.ExcelWorksheet sheet, IReportLogger logger)
        {
            var fullPathHead = sheet.Cells["A1"].GetValue<string>();

            var configHead = sheet.Cells["B1"].GetValue<string>();

            var nameHead = sheet.Cells["C1"].GetValue<string>();

            var typeHead = sheet.Cells["D1"].GetValue<string>();

            var valueHead = sheet.Cells["E1"].GetValue<string>();

            if (fullPathHead?.ToLower() != FULL_PATH_COL_NAME ||
                configHead?.ToLower() != CONFIGURATION_COL_NAME ||
                nameHead?.ToLower() != NAME_COL_NAME ||
                typeHead?.ToLower() != TYPE_COL_NAME ||
                valueHead?.ToLower() != VALUE_COL_NAME)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Sheet does not contain expected headers"));
                return false;
            }

            return true;
        }

        private static bool ValidateSheet(CsvDocument document, IReportLogger logger)
        {
            // The CSV check reads the first line through the document indexer and applies the same
            // five-header rule as the Excel overload.
            var fullPathHead = document[0, 0];

            var configHead = document[0, 1];

            var nameHead = document[0, 2];

            var typeHead = document[0, 3];

            var valueHead = document[0, 4];

            if (fullPathHead?.ToLower() != FULL_PATH_COL_NAME ||
                configHead?.ToLower() != CONFIGURATION_COL_NAME ||
                nameHead?.ToLower() != NAME_COL_NAME ||
                typeHead?.ToLower() != TYPE_COL_NAME ||
                valueHead?.ToLower() != VALUE_COL_NAME)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Sheet does not contain expected headers"));
                return false;
            }

            return true;
        }
    }

    internal record ImportFile(string FileFullPath, IList<ImportConfiguration> Configs)
    {
        /// <summary>
        /// Applies every configuration collected for this file, in the order their first rows
        /// appeared.
        /// </summary>
        public void ProcessFile(Model model, IReportLogger logger)
        {
            Configs.ToList().ForEach(c => c.ProcessFile(model, logger));
        }

        public static ImportFile CreateOffRow(SpreadsheetRowItem row)
        {
            // A new file entry starts empty and is seeded with the row's configuration and
            // property through AddFromRow.
            ImportFile newFile = new ImportFile(row.FileName, new List<ImportConfiguration>());
            newFile.AddFromRow(row);
            return newFile;
        }

        /// <summary>
        /// Groups rows by configuration name within one file, using the same case-sensitive
        /// equality as the path grouping.
        /// </summary>
        public void AddFromRow(SpreadsheetRowItem row)
        {
            if (Configs.Any(c => c.ConfigurationName == row.Configuration) == false)
                Configs.Add(ImportConfiguration.CreateOffRow(row));
            else
                Configs.Where(c => c.ConfigurationName == row.Configuration).First().AddFromRow(row);
        }
    }

    /// <summary>
    /// One sheet row, converted to typed values before validation.
    /// </summary>
    internal record SpreadsheetRowItem
    {
        public string FileName { get; set; }

        public string Configuration { get; set; }

        public string Name { get; set; }

        public SolidWorks.Interop.swconst.swCustomInfoType_e Type { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Creates new spreadhsheet item using raw object data read from an ExcelDocument
        /// </summary>
        public SpreadsheetRowItem(object? rowFileName, object? rowConfig, object? rowName, object? rowType, object? rowValue)
        {
            FileName = GetString(rowFileName);
            Configuration = GetString(rowConfig);
            Name = GetString(rowName);
            // A type cell that is not a string becomes null before conversion; IsValid rejects the
            // row if conversion yields swCustomInfoUnknown.
            Type = (rowType as string).StringToswCustomInfoType_e();
            // Type is set first because the value cell is formatted according to it.
            Value = Type.ObjectToString(rowValue);
        }

        /// <summary>
        /// Creates new spreadhsheet item using current in memory document data read from a CsvDocument
        /// </summary>
        public SpreadsheetRowItem(string rowFileName, string rowConfig, string rowName, string rowType, string rowValue)
        {
            FileName = rowFileName;
            Configuration = rowConfig;
            Name = rowName;
            Type = rowType.StringToswCustomInfoType_e();
            Value = rowValue;
        }

        /// <summary>
        /// Checks short-circuit in column order, so only the first bad column of a row is logged,
        /// and the type check runs last.
        /// </summary>
        public bool IsValid(IReportLogger logger, int row)
        {
            return NullCheck(FileName, logger, FULL_PATH_COL_NAME, row)
                && NullCheck(Configuration, logger, CONFIGURATION_COL_NAME, row)
                && NullCheck(Name, logger, NAME_COL_NAME, row)
                && NullCheck(Value, logger, VALUE_COL_NAME, row)
                && CustomTypeCheck(Type, logger, row);
        }

        /// <summary>
        /// Maps an empty cell to "" and a string to itself, while any other cell type (a number or
        /// date in the path column, say) becomes null, which NullCheck then reports as an invalid
        /// value.
        /// </summary>
        private static string? GetString(object? value)
        {
            if (value is string)
                return value.ToString();
            else if (value == null)
                return "";
            else
                return null;
        }

        private static bool NullCheck(string value, IReportLogger logger, string columnName, int row)
        {
            if (value == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Invalid value in column {columnName} on row {row}"));
                return false;
            }
            return true;
        }

        private static bool CustomTypeCheck(SolidWorks.Interop.swconst.swCustomInfoType_e type, IReportLogger logger, int row)
        {
            if (type == SolidWorks.Interop.swconst.swCustomInfoType_e.swCustomInfoUnknown)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Invalid value in column {TYPE_COL_NAME} on row {row}"));
                return false;
            }
            return true;
        }
    }

    internal record ImportConfiguration(string ConfigurationName, IList<ImportProperties> Properties)
    {
        /// <summary>
        /// Properties are written per configuration through the model's custom property manager for
        /// that configuration name.
        /// </summary>
        public void ProcessFile(Model model, IReportLogger logger)
        {
            var configProps = model.Extension.CustomPropertyManager(ConfigurationName);
            // When no manager is returned for the name, the configuration is added to the model
            // and the lookup is repeated before properties are written.
            if (configProps == null)
            {
                model.ConfigurationManager.AddConfiguration(ConfigurationName, "", "", 0, "", "");
                configProps = model.Extension.CustomPropertyManager(ConfigurationName);
            }
            foreach (var prop in Properties)
            {
                prop.ProcessFile(configProps, logger);
            }

            return;
        }

        public static ImportConfiguration CreateOffRow(SpreadsheetRowItem row)
        {
            ImportConfiguration newConfig = new ImportConfiguration(row.Configuration, new List<ImportProperties>());
            newConfig.AddFromRow(row);
            return newConfig;
        }

        /// <summary>
        /// Only the first row for a given property name is kept; a later row with the same file,
        /// configuration and name is dropped without any log entry.
        /// </summary>
        public void AddFromRow(SpreadsheetRowItem row)
        {
            if (Properties.Any(p => p.Name == row.Name) == false)
                Properties.Add(ImportProperties.CreateOffRow(row));
        }
    }

    internal record ImportProperties(string Name, SolidWorks.Interop.swconst.swCustomInfoType_e Type, string Value)
    {
        /// <summary>
        /// Uses the delete-and-add option, so an existing property of the same name is replaced
        /// with the sheet's value and type.
        /// </summary>
        public void ProcessFile(PrivaLor.SolidWorks.ModelCustomPropertyManager propMgr, IReportLogger logger)
        {
            propMgr.Add(Name, Value, out SolidWorks.Interop.swconst.swCustomInfoAddResult_e result, SolidWorks.Interop.swconst.swCustomPropertyAddOption_e.swCustomPropertyDeleteAndAdd, Type);
            string statement = $"Failed to update custom property [{Name}].";
            // The three listed failure results are logged as errors; any other result, including
            // success, produces no report entry.
            switch (result)
            {
                case SolidWorks.Interop.swconst.swCustomInfoAddResult_e.swCustomInfoAddResult_GenericFail:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"{statement} Unknown error."));
                    break;
                case SolidWorks.Interop.swconst.swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstExistingType:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"{statement} Mismatch against existing type."));
                    break;
                case SolidWorks.Interop.swconst.swCustomInfoAddResult_e.swCustomInfoAddResult_MismatchAgainstSpecifiedType:
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"{statement} Mismatch against specified type."));
                    break;
            }
        }

        public static ImportProperties CreateOffRow(SpreadsheetRowItem row)
        {
            // Copies name, type and value from the row; validation has already happened in IsValid
            // before the row reaches the tree.
            return new ImportProperties(row.Name, row.Type, row.Value);
        }
    }
    #endregion
}
