/*
 * Backs a batch file list view: it holds the shared collection of processing files, turns
 * drag-and-drop paths into folder or file additions, and exposes commands to add files, add
 * folders, import path lists, refresh, clear and show per-file reports. Additions go through
 * API.AddFiles and API.AddFolder rather than changing the collection directly. Replacing the whole
 * collection through Files also reassigns API.ActiveProject.Files, so the view model and the
 * active project point at the same list. Each command is built on first access and cached in its
 * backing field.
 */
namespace SolidQueue
{
    using Microsoft.Win32;
    using SolidQueue.UI;
    using PrivaLor.WpfHelper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using WPFCustomMessageBox;

    class BatchFilesViewModel : ViewModelBase
    {
        #region Properties

        ObservableCollection<ISolidQueueProcessingFile> _files = new ObservableCollection<ISolidQueueProcessingFile>();
        #endregion


        public BatchFilesViewModel(ObservableCollection<ISolidQueueProcessingFile> files, SolidQueueTierE tier, Window window)
        {
            // The caller's collection is stored directly, not through the Files setter, so
            // construction does not write to API.ActiveProject.Files; a null collection throws at
            // once.
            this._files = files ?? throw new ArgumentNullException(nameof(files));
            Tier = tier;

            // Each dropped path is classified by its file attributes: a directory goes to
            // API.AddFolder with the tier and window, and its result is returned to the drop
            // handler, while any other path goes to API.AddFiles at the same insert index and the
            // handler gets null.
            this.FileDropHandler = new FileDropHandler((filePath, insertIndex, multipleDirectories, addFolderViewModel) =>
            {
                if (File.GetAttributes(filePath).HasFlag(FileAttributes.Directory))
                {
                    return API.AddFolder(this.Tier, insertIndex, filePath, multipleDirectories, addFolderViewModel, window);
                }
                else
                {
                    API.AddFiles(insertIndex, filePath);
                    return null;
                }

            });
        }

        SolidQueueTierE Tier { get; }
        public FileDropHandler FileDropHandler { get; }

        public ObservableCollection<ISolidQueueProcessingFile> Files
        {
            get => this._files;
            set
            {
                this.SetProperty(ref this._files, value);
                // Keeps the active project on the same collection instance; ClearAllCommand relies
                // on this, because it empties the project's list by assigning a new empty
                // collection here.
                API.ActiveProject.Files = Files;
            }
        }

        #region Commands

        ICommand _openHelp; public ICommand OpenHelp => this._openHelp ?? (this._openHelp = new RelayCommand<string>(topic => HelpFileHelper.OpenHelp(topic)));

        ICommand _generationReportCommand;
        /// <summary>
        /// Enabled only when a file is given, the project has a report and that file's part of it
        /// has at least one item; executing shows that part in a modal ReportWindow.
        /// </summary>
        public ICommand GenerationReportCommand => this._generationReportCommand ?? (this._generationReportCommand = new RelayCommand<IBatchFileItem>(file => new ReportWindow(file.GetFileReport(API.ActiveProject.Report)).ShowDialog(),
                                                                                                                                                                         file => file is not null && API.ActiveProject.Report is not null && file.GetFileReport(API.ActiveProject.Report).ReportItems.Any()));
        ICommand _refreshFilesCommand; public ICommand RefreshFilesCommand => this._refreshFilesCommand ?? (this._refreshFilesCommand = new RelayCommand(() =>
        {
            // The vault for this tier is fetched once and reused for every file's refresh; the
            // command is disabled while the list is empty.
            PrivaLor.SolidWorks.PDM.PdmVault pdmVault = API.GetLoggedInPdmVault(Tier);

            foreach (ISolidQueueProcessingFile file in Files)
            {
                file.File.Refresh(pdmVault);
            }
        }, () => Files.Any()));


        ICommand _clearAllCommand;
        public ICommand ClearAllCommand => this._clearAllCommand ?? (this._clearAllCommand = new RelayCommand(() => Files = new ObservableCollection<ISolidQueueProcessingFile>(), () => Files.Any()));

        ICommand _addFilesCommand; public ICommand AddFilesCommand => this._addFilesCommand ?? (this._addFilesCommand = new RelayCommand(() =>
        {
            OpenFileDialog openFileDialog = new OpenFileDialog { Multiselect = true, Filter = "SolidWorks Files (*.sldasm;*.sldprt;*.slddrw;*.sldlfp)|*.sldasm;*.sldprt;*.slddrw;*.sldlfp" };
            if (!openFileDialog.ShowDialog().GetValueOrDefault())
            {
                return;
            }

            string[] files = openFileDialog.FileNames;
            // Passes -1 as the insert index, unlike drops, which pass the index supplied by the
            // drop handler.
            API.AddFiles(-1, files);
        }));

        ICommand _addFoldersCommand;
        public ICommand AddFoldersCommand => this._addFoldersCommand ?? (this._addFoldersCommand = new RelayCommand<Window>(window =>
        {
            // Passes no path, false for multiple directories and no folder view model, unlike the
            // drop handler, which supplies the dropped path.
            API.AddFolder(Tier, -1, null, false, null, window);
        }));

        ICommand _importFileListCommand; public ICommand ImportFileListCommand => this._importFileListCommand ?? (this._importFileListCommand = new RelayCommand(
            () =>
            {
                OpenFileDialog openFileDialog = new OpenFileDialog { Multiselect = true, Filter = "File List (*.txt;*.csv)|*.txt;*.csv" };
                if (!openFileDialog.ShowDialog().GetValueOrDefault())
                {
                    return;
                }

                IEnumerable<string> lines = new List<string>();

                try
                {
                    // ReadLines is lazy; it opens each selected file here, but read errors while iterating
                    // later are not caught by this block.
                    lines = openFileDialog.FileNames.Select(fileName => File.ReadLines(fileName)).ToList().SelectMany(fileLines => fileLines);
                }
                catch (Exception ex)
                {
                    CustomMessageBox.Show("Could not read file: " + ex.Message, "Import File List",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Lines from all chosen files are joined in selection order, and only non-blank
                // lines whose Path.GetExtension value is in Constants.SupportedFileExtensions,
                // compared ignoring case, are kept; for example a line ending in .SLDPRT passes if
                // the list holds .sldprt, while a header line with no extension is dropped.
                string[] files = lines.Where(line => !string.IsNullOrWhiteSpace(line) &&
                    Constants.SupportedFileExtensions.Contains(Path.GetExtension(line), StringComparer.OrdinalIgnoreCase)).ToArray();
                API.AddFiles(-1, files);
            }
        ));
        #endregion
    }
}
