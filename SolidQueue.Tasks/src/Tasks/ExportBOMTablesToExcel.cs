/*
 * Exports the Bill of Materials tables in a SolidWorks drawing to a new Excel workbook. Execute
 * validates the output path, then Export walks every sheet and collects BOM tables, optionally
 * filtered by title. It restores the original active sheet, clears an existing file when overwrite
 * is set, and writes one worksheet per table. GetTableData snapshots each table into private row,
 * column and cell objects, linking merged cells to their anchor. AddSWTableAsWorkSheet then copies
 * values, text styling, merges and sizes into EPPlus, turning zero-based table indices into
 * one-based Excel indices.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using SolidQueue.Documents;
using PrivaLor;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Registers the task under the "Drawing" category with an embedded icon resource, so it can be
    /// listed and chosen for drawing files.
    /// </summary>
    [SolidQueueTask("Export BOM tables to Excel", "SolidQueue.Tasks.Icons.ExportBOMTablesToExcel-20x20.png", "Drawing",
        "Exports all BOM tables found in a drawing document to an Excel spreadsheet.")]
    public class ExportBOMTablesToExcel : SolidQueueTask
    {
        /// <summary>
        /// Parameter ids are the keys used both when registering parameters and when reading their
        /// values back in Export, so each pair must stay identical.
        /// </summary>
        internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
        internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        internal const string BOM_TABLE_NAME_MULTI_PARAM_ID = "BOMTableName.Multi";
        internal const string BOM_TABLE_NAME_MATCH_PARAM_ID = "BOMTableName.Match";
        internal const string BOM_TABLE_NAMES_PARAM_ID = "BOMTableName.Names";
        public ExportBOMTablesToExcel() : base(null)
        {
            // The folder defaults to the processed file's own directory through the FileDirectory
            // special variable.
            this.TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(SAVE_DIRECTORY_PATH_PARAM_ID, "Export Folder", "The folder to export the Excel file to", null, null, new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileDirectory, "") }));
            // The default file name is the source file name followed by " (BOM Tables)";
            // AllowUniqueNumber lets the name be made unique.
            this.TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SAVE_FILE_NAME_PARAM_ID, "Export File Name", "The file name to export the Excel file as (include the file extension)", null,
                new List<SpecialVariableItem>() { new SpecialVariableItem(SpecialVariableE.FileName, ""), new SpecialVariableItem(SpecialVariableE.None, " (BOM Tables)") })
            { AllowUniqueNumber = true });
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID, OVERWRITE_PARAM_ID, "If checked then any existing file will be overwritten", false));
            // BOM Table Name(s)
            SolidQueueBooleanParameter bomTableNameMatchParam = new SolidQueueBooleanParameter(BOM_TABLE_NAME_MATCH_PARAM_ID, "Match BOM Table Name(s)", "Only export the specified BOM table name(s)", false);
            // The names parameter holds a pipe-delimited list, for example "Purchasing|Forged",
            // which Export splits into separate titles.
            SolidQueueStringParameter bomTableNamesParam = new SolidQueueStringParameter(BOM_TABLE_NAMES_PARAM_ID, "The BOM Table Name(s) to export", "A list of the BOM table name(s) to export (pipe bar delimited list)", "Purchasing|Forged", null);
            // Groups the match flag and the names list under one multi-parameter in the "BOM
            // Tables" category.
            this.TaskParameters.RegisterParameter(new SolidQueueMultiParameter(BOM_TABLE_NAME_MULTI_PARAM_ID, "BOM Table Name(s)", "The BOM table name(s) to export",
                new SolidQueueMultiParameterItem(bomTableNameMatchParam, "Auto"), new SolidQueueMultiParameterItem(bomTableNamesParam, "*"))
            { Category = "BOM Tables" });
        }

        /// <summary>
        /// Keeps the names field usable only while the match flag is checked.
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            ISolidQueueParameter bomTableNameMatchParam = this.TaskParameters.GetSingleParameter(BOM_TABLE_NAME_MATCH_PARAM_ID);
            ISolidQueueParameter bomTableNamesParam = this.TaskParameters.GetSingleParameter(BOM_TABLE_NAMES_PARAM_ID);

            bomTableNameMatchParam.ValueChanged += (_, newValue) =>
            {
                bomTableNamesParam.Enabled = (bool)newValue;
            };
            // The handler fires only on later changes, so the enabled state is synced once here
            // from the flag's current value.
            bomTableNamesParam.Enabled = bomTableNameMatchParam.GetValue<bool>();
        }

        /// <summary>
        /// Restricts the task to drawing documents, since only drawings carry the sheet and table
        /// calls used in Export.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes => new List<swDocumentTypes_e>() { swDocumentTypes_e.swDocDRAWING };

        public override bool SupportsSolidTask => true;

        /// <summary>
        /// The drawing is only read and its active sheet is restored, so it does not need saving
        /// after the task runs.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            Model model = new Model(file.ModelDoc);
            // Get the save path
            if (!this.ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID, SAVE_FILE_NAME_PARAM_ID, ".xlsx", OVERWRITE_PARAM_ID, file.ModelDoc, logger, out string savePath, out ValidateSavePathResultE pathResult))
                return;
            this.Export(model, savePath, file.File, logger);
        }

        private void Export(Model model, string filePath, IFile file, IReportLogger logger)
        {
            Drawing drawing = model.AsDrawing();
            DrawingSheet activeSheet = drawing.GetCurrentSheet();

            // Get the tables out of the drawing
            List<ModelTableAnnotation> tables = new List<ModelTableAnnotation>();
            bool matchTableNames = this.TaskParameters.GetSingleParameter(BOM_TABLE_NAME_MATCH_PARAM_ID).GetValue<bool>();
            // Empty segments are dropped, so "Purchasing||Forged|" yields two names and an empty
            // string yields none.
            string[] tableNames = this.TaskParameters.GetSingleParameter(BOM_TABLE_NAMES_PARAM_ID).GetValue<string>().Split('|', StringSplitOptions.RemoveEmptyEntries);
            if (matchTableNames)
            {
                // Matching with no names would filter out every table, so this case is reported as
                // an error before any sheet is touched.
                if (!tableNames.Any())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Match table name(s) is checked, however no table name(s) have been specified"));
                    return;
                }
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Searching for BOM tables with the following name" + (tableNames.Length > 1 ? "s" : "") + ": " + string.Join(", ", tableNames)));
            }
            // Tables are read from the current sheet only, so each sheet is activated in turn; the
            // original is remembered earlier and reactivated after the loop.
            foreach (DrawingSheet sheet in drawing.GetSheets())
            {
                drawing.ActivateSheet(sheet);
                // Keeps only Bill of Materials tables; other table annotations on the sheet are
                // ignored.
                List<ModelTableAnnotation> bomTables = drawing.GetCurrentSheetTables(true).
                    Where(t => t.Type == swTableAnnotationType_e.swTableAnnotation_BillOfMaterials).
                    ToList();

                if (bomTables.Any())
                {
                    // With matching off every BOM table passes; with it on a table passes when its
                    // title equals any listed name, ignoring case, so "purchasing" matches
                    // "Purchasing".
                    bomTables = bomTables.
                        Where(t => !matchTableNames || tableNames.Any(n => t.Title.Equals(n, StringComparison.OrdinalIgnoreCase))).
                        ToList();
                    // The count is taken after filtering and can be 0; "tables" is plural only
                    // when the count is above 1.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Identified {bomTables.Count}" + (matchTableNames ? " matching" : "") + $" BOM table{(bomTables.Count > 1 ? "s" : "")} on sheet '{sheet.Name}'"));
                    // Tables accumulate in sheet order, which later fixes the worksheet numbering.
                    tables.AddRange(bomTables);
                }
            }
            // Returns the drawing to the sheet that was active before the scan.
            drawing.ActivateSheet(activeSheet);
            // With nothing found, no file is deleted or created.
            if (!tables.Any())
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "No" + (matchTableNames ? " matching" : "") + " BOM tables found in the drawing, processed finished without exporting."));
                return;
            }

            // Delete the file if exists and overwrite is checked
            bool overwrite = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERWRITE_PARAM_ID).Value;
            // The old file is removed only when overwrite is set; otherwise a file still present
            // makes ExportSWTablesToExcelFile throw.
            if (File.Exists(filePath) && overwrite)
            {
                // A failed delete ends the export with an error entry instead of letting the
                // writer meet the existing file.
                try
                {
                    File.Delete(filePath);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Existing file '{filePath}' was deleted (overwrite was checked)"));
                }
                catch (Exception ex)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to delete '{filePath}', export failed. Error message: {ex.Message}"));
                    return;
                }
            }
            // Ensure that the save folder exists
            string saveFolder = Path.GetDirectoryName(filePath);
            // Creates the target folder, including any missing parent folders, so that saving the
            // package does not fail on a missing path.
            if (!Directory.Exists(saveFolder))
            {
                Directory.CreateDirectory(saveFolder);
            }

            // Export the tables
            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Exporting BOM tables to excel spreadsheet '{filePath}'"));
            // Writes all collected tables into one workbook at filePath.
            ExportMethods.ExportSWTablesToExcelFile(filePath, tables);

            // Registers the written workbook with the document manager once the export has
            // finished.
            this.DocumentManager.RegisterExportFile(filePath, this, file, logger);
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Compares tiers by their underlying integer values, so Professional and every tier
            // numbered above it include this task.
            return (int)tier >= (int)SolidQueueTierE.Professional;
        }
        public override OpenDrawingModeE SupportedOpenDrawingMode => OpenDrawingModeE.Resolved;

        private static class ExportMethods
        {
            public static void ExportSWTablesToExcelFile(string filePath, List<ModelTableAnnotation> tables)
            {
                // Writing never replaces an existing workbook; the caller must delete it first.
                FileInfo newFileInfo = new FileInfo(filePath);
                if (newFileInfo.Exists)
                {
                    throw new Exception("The spreadsheet file already exists. Please ensure you delete the file if you wish to overwrite it.");
                }
                using (ExcelPackage xlPackage = new ExcelPackage(newFileInfo))
                {
                    for (int i = 0; i < tables.Count; i++)
                    {
                        ModelTableAnnotation table = tables[i];
                        // Worksheets are named by position, not table title, so three tables give
                        // "BOM Table 1" to "BOM Table 3" and names stay unique even when titles
                        // repeat.
                        AddSWTableAsWorkSheet(xlPackage.Workbook, $"BOM Table {i + 1}", table);
                    }
                    // Nothing reaches disk until Save; the using block then disposes the package.
                    xlPackage.Save();
                }
            }
            /// <summary>
            /// Copies one table snapshot into a new worksheet: values and styling first, then
            /// merges, then row heights and column widths.
            /// </summary>
            private static void AddSWTableAsWorkSheet(ExcelWorkbook workbook, string workSheetName, ModelTableAnnotation table)
            {
                ExcelWorksheet ws = workbook.Worksheets.Add(workSheetName);
                ModelTableAnnotationData data = GetTableData(table);
                // Add the data from the table into the spreadsheet
                foreach (ModelTableAnnotationCell cell in data.Cells)
                {
                    // Table indices start at 0 and EPPlus cells at 1, so table row 0, column 2
                    // lands in Excel cell C1.
                    var rc = ws.Cells[cell.Row.Index + 1, cell.Column.Index + 1];
                    rc.Value = cell.DisplayedText;
                    // Set text allignment etc
                    rc.Style.HorizontalAlignment = ConvertFromSolidWorksHorizontalAlignmentToOfficeOpen(cell.TextHorizontalJustification);
                    rc.Style.VerticalAlignment = ConvertFromSolidWorksVerticalAlignmentToOfficeOpen(cell.TextVerticalAlignment);
                    // Set text properties (bold, italic, etc)
                    ExcelFont rtFont = rc.Style.Font;
                    AnnotationTextFormat txtFormat = cell.TextFormat;
                    // Each font flag is copied from the cell's own text format, so styling can
                    // differ from cell to cell.
                    rtFont.Bold = txtFormat.Bold;
                    rtFont.Italic = txtFormat.Italic;
                    rtFont.Strike = txtFormat.Strikeout;
                    rtFont.UnderLine = txtFormat.Underline;
                    rtFont.Name = txtFormat.TypeFaceName;
                    // Point height is cast because the EPPlus font size is a float.
                    rtFont.Size = (float)txtFormat.CharHeightInPts;
                }
                // Add the merges (we have to do this after all the cell values have been set
                foreach (ModelTableAnnotationCell cell in data.Cells.Where(cell => cell.IsCellMerged && cell.LastChildRowIndex != -1 && cell.LastChildColumnIndex != -1).ToList())
                {
                    ws.Cells[cell.Row.Index + 1, cell.Column.Index + 1, cell.LastChildRowIndex + 1, cell.LastChildColumnIndex + 1].Merge = true;
                }
                // Set the rows
                data.Rows.ForEach(row => ws.Row(row.Index + 1).Height = row.HeightInDidotPoints);
                // Set the columns
                data.Columns.ForEach(col => ws.Column(col.Index + 1).Width = col.WidthInCharacterUnits);
            }
            /// <summary>
            /// None and any unlisted justification fall back to General, letting Excel align by
            /// content type.
            /// </summary>
            private static ExcelHorizontalAlignment ConvertFromSolidWorksHorizontalAlignmentToOfficeOpen(swTextJustification_e textHorizontalAligment)
            {
                switch (textHorizontalAligment)
                {
                    case swTextJustification_e.swTextJustificationNone:
                        return ExcelHorizontalAlignment.General;
                    case swTextJustification_e.swTextJustificationLeft:
                        return ExcelHorizontalAlignment.Left;
                    case swTextJustification_e.swTextJustificationCenter:
                        return ExcelHorizontalAlignment.Center;
                    case swTextJustification_e.swTextJustificationRight:
                        return ExcelHorizontalAlignment.Right;
                    default:
                        return ExcelHorizontalAlignment.General;
                }
            }
            /// <summary>
            /// Middle maps to Center, and any unlisted value also becomes Center.
            /// </summary>
            private static ExcelVerticalAlignment ConvertFromSolidWorksVerticalAlignmentToOfficeOpen(swTextAlignmentVertical_e textVerticalAligment)
            {
                switch (textVerticalAligment)
                {
                    case swTextAlignmentVertical_e.swTextAlignmentTop:
                        return ExcelVerticalAlignment.Top;
                    case swTextAlignmentVertical_e.swTextAlignmentMiddle:
                        return ExcelVerticalAlignment.Center;
                    case swTextAlignmentVertical_e.swTextAlignmentBottom:
                        return ExcelVerticalAlignment.Bottom;
                    default:
                        return ExcelVerticalAlignment.Center;
                }
            }
            /// <summary>
            /// Snapshots a table annotation into plain objects so later passes can relate cells to
            /// rows, columns and merges without further table calls.
            /// </summary>
            private static ModelTableAnnotationData GetTableData(ModelTableAnnotation tableAnnotation)
            {
                // Table-level title and justification are stored here, while worksheet styling
                // reads the per-cell values instead.
                ModelTableAnnotationData data = new ModelTableAnnotationData()
                {
                    Title = tableAnnotation.Title,
                    Rows = new List<ModelTableAnnotationRow>(),
                    Columns = new List<ModelTableAnnotationColumn>(),
                    Cells = new List<ModelTableAnnotationCell>(),
                    TextHorizontalJustification = tableAnnotation.TextHorizontalJustification,
                    TextVerticalAlignment = tableAnnotation.TextVerticalJustification
                };

                // Create the rows
                for (int i = 0; i < tableAnnotation.RowCount; i++)
                {
                    ModelTableAnnotationRow row = new ModelTableAnnotationRow()
                    {
                        Index = i,
                        HeightInMetres = tableAnnotation.GetRowHeight(i),
                        Cells = new List<ModelTableAnnotationCell>()
                    };

                    data.Rows.Add(row);
                }
                // Create the columns
                for (int i = 0; i < tableAnnotation.ColumnCount; i++)
                {
                    ModelTableAnnotationColumn col = new ModelTableAnnotationColumn()
                    {
                        Index = i,
                        WidthInMetres = tableAnnotation.GetColumnWidth(i),
                        Title = tableAnnotation.GetColumnTitle(i),
                        Cells = new List<ModelTableAnnotationCell>()
                    };

                    data.Columns.Add(col);
                }
                // Create the cells
                for (int rowIndex = 0; rowIndex < tableAnnotation.RowCount; rowIndex++)
                {
                    for (int colIndex = 0; colIndex < tableAnnotation.ColumnCount; colIndex++)
                    {
                        ModelTableAnnotationCell cell = new ModelTableAnnotationCell()
                        {
                            DisplayedText = tableAnnotation.DisplayedText(rowIndex, colIndex),
                            Row = data.Rows[rowIndex],
                            Column = data.Columns[colIndex],
                            TextHorizontalJustification = tableAnnotation.GetCellTextHorizontalJustification(rowIndex, colIndex),
                            TextVerticalAlignment = tableAnnotation.GetCellTextVerticalJustification(rowIndex, colIndex),
                            TextFormat = tableAnnotation.GetCellTextFormat(rowIndex, colIndex),
                            IsCellMerged = tableAnnotation.IsCellMerged(rowIndex, colIndex, out int mergeRowID, out int mergeColumnID)
                        };
                        data.Cells.Add(cell);
                    }
                }
                // Main loop to link all the cells, rows, and columns together
                data.Rows.ForEach(row => row.Cells = data.Cells.Where(cell => cell.Row == row).ToList());
                data.Columns.ForEach(column => column.Cells = data.Cells.Where(cell => cell.Column == column).ToList());
                foreach (ModelTableAnnotationCell cell in data.Cells)
                {
                    if (cell.IsCellMerged)
                    {
                        int rowIndex = cell.Row.Index;
                        int colIndex = cell.Column.Index;
                        tableAnnotation.IsCellMerged(rowIndex, colIndex, out int mergeRowID, out int mergeColumnID);
                        // A merged cell whose anchor position equals its own is the anchor and
                        // gets an empty child list; every other merged cell joins its anchor's
                        // list.
                        if (rowIndex == mergeRowID && colIndex == mergeColumnID)
                        {
                            cell.ChildrenOfTheMerge = new List<ModelTableAnnotationCell>();
                        }
                        else
                        {
                            // Relies on the anchor coming earlier in row-major order than the
                            // cells merged into it, so its child list already exists. Children are
                            // appended in that same order, so the last child is the bottom-right
                            // cell.
                            data.Cells.First(cell => cell.Row.Index == mergeRowID && cell.Column.Index == mergeColumnID).ChildrenOfTheMerge.Add(cell);
                        }
                    }
                }
                return data;
            }
        }
        /// <summary>
        /// Holds a table snapshot; RowCount and ColumnCount are read live from the lists.
        /// </summary>
        private class ModelTableAnnotationData
        {
            internal ModelTableAnnotationData() { }
            public string Title { get; set; }
            public List<ModelTableAnnotationRow> Rows { get; set; }
            public int RowCount { get => Rows.Count; }
            public List<ModelTableAnnotationColumn> Columns { get; set; }
            public int ColumnCount { get => Columns.Count; }
            public List<ModelTableAnnotationCell> Cells { get; set; }
            public swTextJustification_e TextHorizontalJustification { get; set; }
            public swTextAlignmentVertical_e TextVerticalAlignment { get; set; }
        }
        private class ModelTableAnnotationRow
        {
            internal ModelTableAnnotationRow() { }
            public int Index { get; set; }
            public double HeightInMetres { get; set; }
            /// <summary>
            /// Scales metres by a fixed factor; a row 0.01 m high gives 0.01 × 2659.11478069 ≈
            /// 26.59.
            /// </summary>
            public double HeightInDidotPoints { get => HeightInMetres * 2659.11478069; }
            public List<ModelTableAnnotationCell> Cells { get; set; }
        }
        private class ModelTableAnnotationColumn
        {
            internal ModelTableAnnotationColumn() { }
            public int Index { get; set; }
            public string Title { get; set; }
            public double WidthInMetres { get; set; }
            /// <summary>
            /// Scales metres by a fixed factor; a column 0.02 m wide gives 0.02 × 472.4409448819 ≈
            /// 9.45.
            /// </summary>
            public double WidthInCharacterUnits { get => WidthInMetres * 472.4409448819; }
            public List<ModelTableAnnotationCell> Cells { get; set; }
        }
        /// <summary>
        /// A cell refers to the shared row and column objects, so Row.Index and Column.Index give
        /// its table position.
        /// </summary>
        private class ModelTableAnnotationCell
        {
            internal ModelTableAnnotationCell() { }
            public ModelTableAnnotationRow Row { get; set; }
            public ModelTableAnnotationColumn Column { get; set; }
            // data
            public string DisplayedText { get; set; }
            public swTextJustification_e TextHorizontalJustification { get; set; }
            public swTextAlignmentVertical_e TextVerticalAlignment { get; set; }
            public AnnotationTextFormat TextFormat { get; set; }
            // merge
            public bool IsCellMerged { get; set; }
            public ModelTableAnnotationCell ParentOfTheMerge { get; set; }
            public List<ModelTableAnnotationCell> ChildrenOfTheMerge { get; set; }
            /// <summary>
            /// Returns the row of the last child in the merge, or -1 when the cell has no children
            /// or is not an anchor. Because children are added in row-major order, this is the
            /// merge's bottom row.
            /// </summary>
            public int LastChildRowIndex { get => this.ChildrenOfTheMerge?.Any() == true ? this.ChildrenOfTheMerge.Last().Row.Index : -1; }
            /// <summary>
            /// Same as LastChildRowIndex but for the column; together they give the bottom-right
            /// corner used to size the Excel merge.
            /// </summary>
            public int LastChildColumnIndex { get => this.ChildrenOfTheMerge?.Any() == true ? this.ChildrenOfTheMerge.Last().Column.Index : -1; }
        }
    }
}
