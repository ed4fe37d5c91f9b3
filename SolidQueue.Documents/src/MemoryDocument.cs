/*
 * Builds an in-memory document from a CSV or Excel source. It hands the source to a T that fills
 * itself through the matching ReadData overload. The document takes the source's name and uses
 * "InMemory" as its path, so SaveAndClose has nothing to write.
 */
using System;

namespace SolidQueue.Documents
{
    [Obsolete("This document is a work in progress")]
    public interface IMemoryDocumentData
    {
        void ReadData(CsvDocument csvDocument, IReportLogger logger);
        void ReadData(ExcelDocument excelDocument, IReportLogger logger);
    }

    [Obsolete("This document is a work in progress")]
    public class MemoryDocument<T> : Document where T : IMemoryDocumentData
    {
        public MemoryDocument(ISolidQueueTask task, CsvDocument csvDocument, T data, IReportLogger logger) : base(task, csvDocument.Name, "InMemory") 
        {
            Data = data;
            // Reading happens inside the constructor, so any exception from ReadData aborts
            // construction.
            Data.ReadData(csvDocument, logger);
        }

        public MemoryDocument(ISolidQueueTask task, ExcelDocument excelDocument, T data, IReportLogger logger) : base(task, excelDocument.Name, "InMemory")
        {
            Data = data;
            Data.ReadData(excelDocument, logger);
        }
        public T Data { get; private set; }
        public override bool SaveAndClose(IReportLogger logger)
        {
            return true;
        }
    }
}
