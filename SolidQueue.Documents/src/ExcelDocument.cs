/*
 * Wraps an EPPlus package opened on the document's file path, together with one newly added
 * worksheet that callers fill, using CurrentRow to track their position. SaveAndClose writes the
 * package and disposes it, and on any exception it logs an error entry and returns false.
 */
using OfficeOpenXml;
using System;
using System.IO;

namespace SolidQueue.Documents
{
    public class ExcelDocument : Document
    {
        public ExcelDocument(ISolidQueueTask task, string documentName, string filePath, string worksheetName) : base(task, documentName, filePath)
        {
            // A whitespace-only name is rejected as well, and it is also reported as
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(worksheetName))
            {
                throw new ArgumentNullException(nameof(worksheetName));
            }
            ExcelPackage = new ExcelPackage(new FileInfo(FilePath));
            Worksheet = ExcelPackage.Workbook.Worksheets.Add(worksheetName);
        }
        public ExcelPackage ExcelPackage { get; }
        public ExcelWorksheet Worksheet { get; }
        public int CurrentRow { get; set; }
        public override bool SaveAndClose(IReportLogger logger)
        {
            try
            {
                ExcelPackage.Save();
                // Dispose runs only after Save succeeds, and once it has run the package and
                // worksheet are no longer usable.
                ExcelPackage.Dispose();
            }
            catch (Exception ex)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Error saving document: {ex.Message}"));
                return false;
            }

            return true;
        }
    }
}
