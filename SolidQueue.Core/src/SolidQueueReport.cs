/*
 * Collects processing log entries, documents and exported files under a title, summarises them as
 * error and warning counts with an overall status, and saves them to disk. SaveReport picks the
 * format from the file extension. A .sldqreport file gets the report's own JSON; other supported
 * extensions get a five-column table of the log entries as tab-separated text, comma-separated
 * text or an Excel workbook. The three collections are observable so views can follow them, and
 * Clear empties all of them but keeps the title.
 */
namespace SolidQueue
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    
    using OfficeOpenXml;

    [DataContract]
    public class SolidQueueReport : JsonSerialise<SolidQueueReport>, ISolidQueueReport
    {
        [DataMember(Name = "Title")]
        private string _title;

        [DataMember(Name = "ReportItems")]
        private RangeObservableCollection<ISolidQueueReportItem> _reportItems;

        [DataMember(Name = "Documents")]
        private RangeObservableCollection<IDocument> _documents;

        [DataMember(Name = "ExportFiles")]
        private RangeObservableCollection<IExportFile> _exportFiles;

        /// <summary>
        /// Constructor used for deserialising the Report from file
        /// </summary>
        private SolidQueueReport()
        {
        }

        public SolidQueueReport(string title, IEnumerable<ISolidQueueReportItem> reportItems = null, IEnumerable<IDocument> documents = null, IEnumerable<IExportFile> exportFiles = null)
        {
            _title = title ?? throw new ArgumentNullException(nameof(title));
            // A null argument gives an empty collection, so none of the three collections is null
            // after this constructor.
            _reportItems = reportItems is null ? new RangeObservableCollection<ISolidQueueReportItem>() : new RangeObservableCollection<ISolidQueueReportItem>(reportItems);
            _documents = documents is null ? new RangeObservableCollection<IDocument>() : new RangeObservableCollection<IDocument>(documents);
            _exportFiles = exportFiles is null ? new RangeObservableCollection<IExportFile>() : new RangeObservableCollection<IExportFile>(exportFiles);
        }

        public string Title => _title;

        public RangeObservableCollection<ISolidQueueReportItem> ReportItems => _reportItems;

        public RangeObservableCollection<IDocument> Documents => _documents;

        public RangeObservableCollection<IExportFile> ExportFiles => _exportFiles;

        /// <summary>
        /// Recounted from the current items on every read.
        /// </summary>
        public int Errors => ReportItems.Count(r => r.ReportEntry.ReportEntryType == ReportEntryTypeE.Error);

        public int Warnings => ReportItems.Count(r => r.ReportEntry.ReportEntryType == ReportEntryTypeE.Warning);

        public ReportStatusE Status
        {
            get
            {
                // An empty report is None; otherwise errors outrank warnings, so 1 error and 4
                // warnings give Errors.
                if (!ReportItems.Any())
                {
                    return ReportStatusE.None;
                }

                if (Errors > 0)
                {
                    return ReportStatusE.Errors;
                }

                if (Warnings > 0)
                {
                    return ReportStatusE.Warnings;
                }

                return ReportStatusE.NoErrorsOrWarnings;
            }
        }

        public bool SaveReport(string savePath, out string errorMessage)
        {
            // A whitespace-only path also throws ArgumentNullException.
            if (string.IsNullOrWhiteSpace(savePath))
            {
                throw new ArgumentNullException(nameof(savePath));
            }

            // Lowercased so ".CSV" and ".csv" take the same branch below.
            string fileExtension = Path.GetExtension(savePath).ToLower();

            // An existing file is deleted only when the extension is a supported format.
            if (File.Exists(savePath) && (fileExtension == ".sldqreport" || fileExtension == ".txt" || fileExtension == ".tsv" || fileExtension == ".csv" || fileExtension == ".xlsx"))
            {
                // A failed delete stops the save and returns its message, leaving the old file in
                // place; a file with any other extension is never deleted.
                try
                {
                    File.Delete(savePath);
                }
                catch (Exception error)
                {
                    errorMessage = error.Message;
                    return false;
                }
            }

            // The "Report" is a JSON file with a custom file extension
            if (fileExtension == ".sldqreport")
            {
                // Write failures here and in the table formats below are not caught and reach the
                // caller.
                using (StreamWriter sw = new(savePath, false, Encoding.Unicode))
                {
                    sw.Write(ToJson());
                }
            }
            else
            {
                // Every row has these five columns in this order, for all three table formats.
                List<string> headerRow = new List<string>()
                {
                    "FilePath", "Task", "Type", "Message", "Time"
                };

                List<List<string>> rows = new();
                foreach (ISolidQueueReportItem reportItem in this.ReportItems)
                {
                    // A missing file or task leaves that cell null, which string.Join writes as an
                    // empty field and the workbook leaves blank.
                    List<string> newRow = new List<string>()
                    {
                        reportItem.File?.FilePath,
                        reportItem.Task?.ToString(),
                        reportItem.ReportEntry.ReportEntryType.ToString(),
                        reportItem.ReportEntry.Message,
                        reportItem.ReportEntry.Time.ToString(),
                    };
                    rows.Add(newRow);
                }

                string delimiter;
                switch (fileExtension)
                {
                    case ".txt":
                    case ".tsv":
                        delimiter = "\t";
                        break;

                    case ".csv":
                        delimiter = ",";
                        break;

                    case ".xlsx":
                        FileInfo excelFile = new FileInfo(savePath);
                        using (ExcelPackage excelPackage = new(excelFile))
                        {
                            ExcelWorkbook workbook = excelPackage.Workbook;
                            workbook.Properties.Author = "SolidQueue";
                            workbook.Properties.Title = this.Title;
                            ExcelWorksheet worksheet = workbook.Worksheets.Add("SolidQueue Report");

                            // Worksheet cells start at 1: the header fills row 1, and with three
                            // items the data fills rows 2 to 4.
                            int rowPos = 1;

                            // Worksheets are indexed with [1, 1] as the first cell
                            for (int columnPos = 0; columnPos < headerRow.Count; columnPos++)
                            {
                                worksheet.Cells[rowPos, columnPos + 1].Value = headerRow[columnPos]; // headerRow is index [0]
                            }

                            rowPos++;
                            foreach (var row in rows)
                            {
                                for (int columnPos = 0; columnPos < row.Count; columnPos++)
                                {
                                    worksheet.Cells[rowPos, columnPos + 1].Value = row[columnPos];
                                }

                                rowPos++;
                            }

                            // Columns 1 to 5 are sized to their contents only after all values are
                            // written.
                            for (int i = 1; i <= headerRow.Count; i++)
                            {
                                worksheet.Column(i).AutoFit();
                            }

                            excelPackage.SaveAs(excelFile);
                        }

                        // The workbook branch returns here, so the text writer below runs only for
                        // the tab and comma formats.
                        errorMessage = string.Empty;
                        return true;

                    default:
                        // An unrecognised extension, including none at all, writes nothing.
                        errorMessage = "Failed to save file, type not recognised";
                        return false;
                }

                using StreamWriter sw = new StreamWriter(savePath, false, Encoding.Unicode);
                // The writer is disposed when the else block ends, after the last row is written.
                sw.WriteLine(string.Join(delimiter, headerRow));

                foreach (List<string> row in rows)
                {
                    sw.WriteLine(string.Join(delimiter, row));
                }
            }

            errorMessage = string.Empty;
            return true;
        }

        public void Clear()
        {
            // The title is kept; only the contents are emptied.
            this.ReportItems.Clear();
            this.Documents.Clear();
            this.ExportFiles.Clear();
        }
    }
}
