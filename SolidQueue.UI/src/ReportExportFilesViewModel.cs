using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using PrivaLor.WpfHelper;

namespace SolidQueue.UI
{
    /// <summary>
    /// Lists the files the run exported, with the task and source file of each.
    /// </summary>
    internal class ReportExportFilesViewModel : ViewModelBase
    {
        #region Private Fields

        private ISolidQueueReport _report;
        private ICommand _openFileLocationCommand;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Setting the report also notifies ExportFiles, which is read from it.
        /// </summary>
        public ISolidQueueReport Report
        {
            get => _report;
            set
            {
                if (SetProperty(ref _report, value))
                {
                    NotifyPropertyChanged(nameof(ExportFiles));
                }
            }
        }

        public RangeObservableCollection<IExportFile> ExportFiles => Report?.ExportFiles;

        #endregion Public Properties

        #region Commands

        /// <summary>
        /// Opens Explorer with the exported file selected; a file that no longer exists opens
        /// nothing.
        /// </summary>
        public ICommand OpenFileLocationCommand => _openFileLocationCommand ??= new RelayCommand<IExportFile>(exportFile =>
        {
            Process.Start("explorer.exe", $"/select,\"{exportFile.FilePath}\"");
        },
            exportFile => exportFile != null && File.Exists(exportFile.FilePath));

        #endregion Commands
    }
}
