/*
 * Tracks one queued file's processing flags and a summary of its report entries for display.
 * UpdateStatus recounts the entries that belong to this file and derives a status from them. The
 * count setters also announce LogEntriesCount, because that value is computed from all three
 * counts.
 */
namespace SolidQueue
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    using PrivaLor.WpfHelper;

    [DataContract]
    public class ProcessingFileItem : ViewModelBase, IProcessingFileItemShared, ISolidQueueProcessingFile
    {
        [DataMember(Name = "File")]
        private IBatchFileItem _file;

        /// <summary>
        /// New items are marked for processing by default.
        /// </summary>
        private bool _toProcess = true;

        private bool _isProcessing = false;

        private ReportStatusE _status;

        private int _totalReportEntriesCount;

        private int _errors;

        private int _warnings;
        
        public ProcessingFileItem(IBatchFileItem file)
        {
            _file = file;
        }

        public IBatchFileItem File => _file;

        IFile IProcessingFile.File => File;

        public bool ToProcess { get => _toProcess; set => SetProperty(ref _toProcess, value); }

        public bool IsProcessing { get => _isProcessing; set => SetProperty(ref _isProcessing, value); }

        public ReportStatusE Status { get => _status; private set => SetProperty(ref _status, value); }

        public int TotalReportEntriesCount { get => _totalReportEntriesCount; private set { SetProperty(ref _totalReportEntriesCount, value, nameof(TotalReportEntriesCount)); NotifyPropertyChanged(nameof(LogEntriesCount)); } }

        /// <summary>
        /// Counts the entries that are neither errors nor warnings; for 5 entries with 1 error and
        /// 2 warnings this is 2.
        /// </summary>
        public int LogEntriesCount => TotalReportEntriesCount - Errors - Warnings;

        public int Errors { get => _errors; private set { SetProperty(ref _errors, value, nameof(Errors)); NotifyPropertyChanged(nameof(LogEntriesCount)); } }

        public int Warnings { get => _warnings; private set { SetProperty(ref _warnings, value, nameof(Warnings)); NotifyPropertyChanged(nameof(LogEntriesCount)); } }

        public void UpdateStatus(ISolidQueueReport report)
        {
            if (report is null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            // Materialised once so the three counts below scan the same snapshot.
            var reportItems = report.ReportItems.Where(ri => ri.File == File).ToList();
            TotalReportEntriesCount = reportItems.Count;
            Errors = reportItems.Count(r => r.ReportEntry.ReportEntryType == ReportEntryTypeE.Error);
            Warnings = reportItems.Count(r => r.ReportEntry.ReportEntryType == ReportEntryTypeE.Warning);

            if (reportItems.Any())
            {
                ReportStatusE status = ReportStatusE.NoErrorsOrWarnings;

                // Errors are checked after warnings so they overwrite the status: 1 error and 2
                // warnings give Errors, 0 errors and 2 warnings give Warnings.
                if (Warnings > 0)
                {
                    status = ReportStatusE.Warnings;
                }

                if (Errors > 0)
                {
                    status = ReportStatusE.Errors;
                }
                
                Status = status;
            }
            else
            {
                // A file with no entries gets None rather than NoErrorsOrWarnings.
                Status = ReportStatusE.None;
            }
        }

        public override string ToString()
        {
            return $"[{TotalReportEntriesCount} Report Entries] - {File}";
        }
    }
}
