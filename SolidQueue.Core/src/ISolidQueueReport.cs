namespace SolidQueue
{
    /// <summary>
    /// Report gathering the report items, documents and exported files of processed files
    /// </summary>
    public interface ISolidQueueReport
    {
        /// <summary>
        /// Report title
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Report items logged by the Conditions and Tasks
        /// </summary>
        RangeObservableCollection<ISolidQueueReportItem> ReportItems { get; }

        /// <summary>
        /// Documents tracked by the Tasks
        /// </summary>
        RangeObservableCollection<IDocument> Documents { get; }

        /// <summary>
        /// Exported files tracked by the Tasks
        /// </summary>
        RangeObservableCollection<IExportFile> ExportFiles { get; }

        /// <summary>
        /// Number of errors
        /// </summary>
        int Errors { get; }

        /// <summary>
        /// Number of warnings
        /// </summary>
        int Warnings { get; }

        /// <summary>
        /// Current report status
        /// </summary>
        ReportStatusE Status { get; }

        /// <summary>
        /// Save the report to the specified path
        /// </summary>
        /// <param name="savePath"></param>
        /// <param name="errorMessage"></param>
        bool SaveReport(string savePath, out string errorMessage);

        /// <summary>
        /// Clear the report
        /// </summary>
        void Clear();
    }
}
