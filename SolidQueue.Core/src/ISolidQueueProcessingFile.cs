using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// Processing file that contains a property called Report of type ISolidQueueReport that returns a SolidQueueReport,
    /// providing easier access to the processed SolidWorks files.
    /// </summary>
    public interface ISolidQueueProcessingFile : IProcessingFile, INotifyPropertyChanged
    {
        /// <summary>
        /// Attached batch file item, containing all the file information
        /// </summary>
        IBatchFileItem File { get; }

        /// <summary>
        /// The was item checked and does it need to be processed
        /// </summary>
        bool ToProcess { get; set; }
        /// <summary>
        /// True while this file is being processed.
        /// </summary>
        bool IsProcessing { get; }
        /// <summary>
        /// Status, counts, errors and warnings reflect the report last passed to UpdateStatus.
        /// </summary>
        ReportStatusE Status { get; }
        /// <summary>
        /// Total number of report entries for this file.
        /// </summary>
        int TotalReportEntriesCount { get; }
        /// <summary>
        /// Number of log entries for this file.
        /// </summary>
        int LogEntriesCount { get; }
        /// <summary>
        /// Number of error entries for this file.
        /// </summary>
        int Errors { get; }
        /// <summary>
        /// Number of warning entries for this file.
        /// </summary>
        int Warnings { get; }

        /// <summary>
        /// Update the current SolidQueue report status
        /// </summary>
        /// <param name="report"></param>
        void UpdateStatus(ISolidQueueReport report);
    }
}
