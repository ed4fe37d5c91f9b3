/*
 * Drives a filterable file grid. A CollectionView over Files hides files whose type is not in
 * FileTypes or whose path does not match SearchText, and a three-state header checkbox both
 * mirrors and sets the ToProcess flags of the visible files. Assigning Files moves the change
 * handlers from the old collection and its items to the new ones and rebuilds the view, so View
 * exists only after a non-null collection is assigned. Column visibility is read from and saved to
 * Settings. Context commands act on the grid selection, passed in as an IList, to show reports,
 * load components, open Explorer or remove rows.
 */
namespace SolidQueue
{
    using Microsoft.Win32;
    using SolidQueue.UI;
    using PrivaLor.WpfHelper;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Forms;
    using System.Windows.Input;
    using WPFCustomMessageBox;

    class FilesViewModel : ViewModelBase
    {
        FileDropHandler _fileDropHandler; public FileDropHandler FileDropHandler { get => this._fileDropHandler; set => this.SetProperty(ref this._fileDropHandler, value); }

        ObservableCollection<ISolidQueueProcessingFile> _files; public ObservableCollection<ISolidQueueProcessingFile> Files
        {
            get => this._files;
            set
            {
                // Handlers are detached from the previous collection and from each of its items
                // first, so a replaced list no longer drives the header checkbox.
                if (Files != null)
                {
                    Files.CollectionChanged -= this.Files_CollectionChanged;
                    foreach (ISolidQueueProcessingFile file in Files)
                    {
                        file.PropertyChanged -= this.File_PropertyChanged;
                    }
                }

                // The view is rebuilt, and every current item and then the collection are
                // subscribed, only when SetProperty reports a change and the new collection is not
                // null.
                if (this.SetProperty(ref this._files, value) &&
                    Files != null)
                {
                    SetupView();

                    foreach (ISolidQueueProcessingFile file in Files)
                    {
                        file.PropertyChanged += this.File_PropertyChanged;
                    }

                    Files.CollectionChanged += this.Files_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Keeps per-item subscriptions in step with additions and removals, then recomputes the
        /// header state because the set of files changed.
        /// </summary>
        private void Files_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems is not null)
            {
                foreach (ISolidQueueProcessingFile file in e.OldItems.Cast<ISolidQueueProcessingFile>())
                {
                    file.PropertyChanged -= this.File_PropertyChanged;
                }
            }

            if (e.NewItems is not null)
            {
                foreach (ISolidQueueProcessingFile file in e.NewItems.Cast<ISolidQueueProcessingFile>())
                {
                    file.PropertyChanged += this.File_PropertyChanged;
                }
            }

            RefreshToProcessCheckboxHeaderState();
        }

        private void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ToProcess changes are ignored while the header setter is itself writing ToProcess to
            // every visible file, so the header is not recomputed halfway through that loop.
            if (this._preventCheckboxHeaderUpdate)
            {
                return;
            }

            if (e.PropertyName == nameof(ISolidQueueProcessingFile.ToProcess))
            {
                RefreshToProcessCheckboxHeaderState();
            }
        }

        FileViewHeaderColumnE _fileViewHeaderColumns = FileViewHeaderColumnE.PdmVault; public FileViewHeaderColumnE FileViewHeaderColumns { get => this._fileViewHeaderColumns; set => this.SetProperty(ref this._fileViewHeaderColumns, value); }

        /// <summary>
        /// Set while the header state is recomputed from the files, so the setter stores the
        /// computed value without pushing it back onto the files.
        /// </summary>
        bool _changeCheckboxHeaderStateIndirectly;
        /// <summary>
        /// Set while the header pushes its state onto the files; it blocks both the item handler
        /// and re-entry into the header setter.
        /// </summary>
        bool _preventCheckboxHeaderUpdate;

        CheckState _toProcessCheckboxHeaderState = CheckState.Checked;
        public CheckState ToProcessCheckboxHeaderState
        {
            get => this._toProcessCheckboxHeaderState;
            set
            {
                if (this._preventCheckboxHeaderUpdate)
                {
                    return;
                }

                // If just changed the check state manually by the user, then instead of using the indetermined state, rather use the clear all state.
                if (!this._changeCheckboxHeaderStateIndirectly)
                {
                    // A user-driven change never stores Indeterminate. It becomes Unchecked, so
                    // clicking the header from a mixed state clears every visible file.
                    value = value == CheckState.Indeterminate ? CheckState.Unchecked : value;
                }

                this.SetProperty(ref this._toProcessCheckboxHeaderState, value);

                // Only select all/deselect all when the user has manually changed the state.
                if (this._changeCheckboxHeaderStateIndirectly)
                {
                    return;
                }

                this._preventCheckboxHeaderUpdate = true;
                // Only files in the filtered View are changed; files hidden by type or search keep
                // their ToProcess value.
                foreach (ISolidQueueProcessingFile file in View.Cast<ISolidQueueProcessingFile>())
                {
                    file.ToProcess = this._toProcessCheckboxHeaderState == CheckState.Checked;
                }
                this._preventCheckboxHeaderUpdate = false;
            }
        }


        CollectionView _view;
        public CollectionView View { get => this._view; set => this.SetProperty(ref this._view, value); }


        bool _canUserDeleteRows; public bool CanUserDeleteRows { get => this._canUserDeleteRows; set => this.SetProperty(ref this._canUserDeleteRows, value); }


        /// <summary>
        /// Changing the text re-runs the view filter at once.
        /// </summary>
        string _searchText; public string SearchText { get => this._searchText; set { this.SetProperty(ref this._searchText, value); this.View?.Refresh(); } }

        /// <summary>
        /// Defaults to all four SolidWorks types. Changing the set refilters the view and then
        /// recomputes the header, since the files still visible may now be all checked or all
        /// unchecked.
        /// </summary>
        FileTypeE _fileTypes = FileTypeE.SolidWorksPart | FileTypeE.SolidWorksAssembly | FileTypeE.SolidWorksDrawing | FileTypeE.SolidWorksLibraryFeaturePart; public FileTypeE FileTypes { get => this._fileTypes; set { this.SetProperty(ref this._fileTypes, value); this.View?.Refresh(); this.RefreshToProcessCheckboxHeaderState(); } }

        public Window ParentWindow { get; set; }

        public FilesViewModel()
        {
            // Column visibility starts from the saved settings.
            Settings settings = Settings.LoadSettings();
            FileViewHeaderColumns = settings.FileViewHeaderColumnsShown;
        }

        #region Commands
        ICommand _generationReportCommand;
        public ICommand GenerationReportCommand => this._generationReportCommand ?? (this._generationReportCommand = new RelayCommand<IBatchFileItem>(file => new ReportWindow(file.GetFileReport(API.ActiveProject.Report)).ShowDialog(),
                                                                                                                                                                         file => file is not null && API.ActiveProject.Report is not null && file.GetFileReport(API.ActiveProject.Report).ReportItems.Any()));

        ICommand _containsEnum; public ICommand ContainsEnum => this._containsEnum ?? (this._containsEnum = new RelayCommand<FileViewHeaderColumnE>(property => FileViewHeaderColumns.HasFlag(property)));

        ICommand _addComponentsCommand; public ICommand AddComponentsCommand => this._addComponentsCommand ?? (this._addComponentsCommand = new RelayCommand<object>(
            files =>
            {
                // Only the first selected file is used; CanExecute already limits the selection to
                // exactly one existing part file.
                ISolidQueueProcessingFile selectedFile = ((IList)files).Cast<ISolidQueueProcessingFile>().FirstOrDefault();
                if (selectedFile is null)
                {
                    return;
                }

                DocumentManagerHelper documentManagerHelper = new DocumentManagerHelper();
                // A null application means Document Manager could not be obtained; its error
                // message is shown and nothing is loaded.
                if (documentManagerHelper.GetApplication(out string errorMessage) == null)
                {
                    CustomMessageBox.ShowOK(errorMessage, "Document Manager", "Close", MessageBoxImage.Error);
                    return;
                }

                // Get the components.
                IEnumerable<ComponentFileToAddViewModel> uniqueComponentFiles = Array.Empty<ComponentFileToAddViewModel>();
                string warningMessage = null;

                ProgressBarWindow loadComponentsWindow = new ProgressBarWindow(
                    "Loading components",
                    "Loading component data",
                    (e, reportProgress, cancellationPending) =>
                    {
                        BackgroundWorkerData backgroundWorkerData = new BackgroundWorkerData(e, reportProgress, cancellationPending);
                        ComponentLoader componentLoader = new ComponentLoader(documentManagerHelper);
                        uniqueComponentFiles = componentLoader.GetUniqueComponentFiles(selectedFile.File.FilePath, out warningMessage, backgroundWorkerData);
                    },
                    e =>
                    {
                        // A cancelled load opens nothing. An error is reported, but the add window
                        // still opens with whatever component list and warning were captured,
                        // which is the empty array if loading threw.
                        if (e.Cancelled)
                        {
                            return;
                        }

                        if (e.Error is not null)
                        {
                            CustomMessageBox.ShowOK(
                                e.Error.Message,
                                "An error occurred",
                                "Close",
                                MessageBoxImage.Error);
                        }

                        Window window = new AddComponentsWindow(selectedFile.File, uniqueComponentFiles, warningMessage);
                        // Owned by ParentWindow, which the caller must set for the dialog to be
                        // parented to the files window.
                        window.Owner = this.ParentWindow;
                        window.ShowDialog();
                    },
                    true,
                    false);

                loadComponentsWindow.ShowDialog();
            },
            files => files is IList list &&
                     list.Count == 1 &&
                     list[0] is ISolidQueueProcessingFile file &&
                     file.File.FileType == FileTypeE.SolidWorksPart &&
                     file.File.Exists));

        ICommand _openInWindowsExplorerCommand; public ICommand OpenInWindowsExplorerCommand => this._openInWindowsExplorerCommand ?? (this._openInWindowsExplorerCommand = new RelayCommand<object>(
            files =>
            {
                List<ISolidQueueProcessingFile> fileList = ((IList)files).Cast<ISolidQueueProcessingFile>().ToList();
                // Explorer's /select switch opens the containing folder with the file highlighted;
                // the path is quoted so spaces survive. The command is enabled only for one
                // existing file.
                Process.Start(new ProcessStartInfo("explorer.exe", $@"/select,""{fileList[0].File.FilePath}"""));
            },
            files => files is IList list && list.Count == 1 && ((ISolidQueueProcessingFile)list[0]).File.Exists));

        ICommand _removeFilesFromListCommand; public ICommand RemoveFilesFromListCommand => this._removeFilesFromListCommand ?? (this._removeFilesFromListCommand = new RelayCommand<object>(
            files =>
            {
                // The selection is copied first because removing items from Files can change the
                // bound selection list being iterated. The command is enabled only while the grid
                // allows row deletion.
                foreach (ISolidQueueProcessingFile file in ((IList)files).Cast<ISolidQueueProcessingFile>().ToList())
                {
                    this.Files.Remove(file);
                }
            },
            files => files is IList && CanUserDeleteRows));

        ICommand _propertyShowToggleCommand; public ICommand PropertyShowToggleCommand => this._propertyShowToggleCommand ?? (this._propertyShowToggleCommand = new RelayCommand<FileViewHeaderColumnE>(
            property =>
            {
                // Settings are reloaded from storage, the column flag is flipped and saved, and
                // then the stored flags are copied to FileViewHeaderColumns so the grid picks up
                // the change.
                Settings settings = Settings.LoadSettings();
                FlipPropertyColumn(property, settings);
                settings.SaveSettings(out string errorMessage);

                FileViewHeaderColumns = settings.FileViewHeaderColumnsShown;
            }));

        ICommand _fileTypeToggleCommand; public ICommand FileTypeToggleCommand => this._fileTypeToggleCommand ?? (this._fileTypeToggleCommand = new RelayCommand<FileTypeE>(fileType =>
        {
            // Each assignment goes through the FileTypes setter, which refilters the view and
            // refreshes the header; for example, with Part and Drawing shown, toggling Drawing
            // leaves only Part.
            if (FileTypes.HasFlag(fileType))
            {
                FileTypes &= ~fileType;
            }
            else
            {
                FileTypes |= fileType;
            }
        }));
        #endregion


        #region Helpers
        /// <summary>
        /// Removes the flag if it is set and otherwise adds it, changing only the settings object
        /// passed in.
        /// </summary>
        private void FlipPropertyColumn(FileViewHeaderColumnE property, Settings settings)
        {
            if (settings.FileViewHeaderColumnsShown.HasFlag(property))
            {
                settings.FileViewHeaderColumnsShown = EnumExtensions.RemoveFlag(settings.FileViewHeaderColumnsShown, property);
                return;
            }

            settings.FileViewHeaderColumnsShown = EnumExtensions.AddFlag(settings.FileViewHeaderColumnsShown, property);
        }

        private void SetupView()
        {
            // The default view is the one WPF shares with every control bound to this same
            // collection, so the filter applies there too.
            View = (CollectionView)CollectionViewSource.GetDefaultView(Files);
            View.Filter = item =>
            {
                if (item is not ISolidQueueProcessingFile batchFile)
                {
                    return false;
                }

                // With Part and Assembly selected in FileTypes, a drawing fails this check and is
                // hidden.
                if (!FileTypes.HasFlag(batchFile.File.FileType))
                {
                    return false;
                }

                // No search text, so nothing more to filter.
                if (string.IsNullOrWhiteSpace(this.SearchText))
                {
                    return true;
                }

                string filePath = batchFile.File.FilePath;

                // The search text is tried as a case-insensitive regular expression; an invalid
                // pattern such as part( throws, and the filter falls back to a plain
                // case-insensitive substring match on the full path.
                string filter = this.SearchText.Trim();
                try
                {
                    return Regex.Match(filePath, filter, RegexOptions.IgnoreCase).Success;
                }
                catch (Exception)
                {
                    return filePath.Contains(filter, StringComparison.OrdinalIgnoreCase);
                }
            };
        }

        /// <summary>
        /// Requires View to exist. With an empty view All is true, so the header shows Checked; two
        /// checked and one unchecked visible file give Indeterminate. The flag is cleared in
        /// finally, so later user changes are treated as manual even if this throws.
        /// </summary>
        void RefreshToProcessCheckboxHeaderState()
        {
            this._changeCheckboxHeaderStateIndirectly = true;
            try
            {
                if (View.Cast<ISolidQueueProcessingFile>().All(f => f.ToProcess))
                {
                    this.ToProcessCheckboxHeaderState = CheckState.Checked;
                    return;
                }
                if (View.Cast<ISolidQueueProcessingFile>().All(f => !f.ToProcess))
                {
                    this.ToProcessCheckboxHeaderState = CheckState.Unchecked;
                    return;
                }
                this.ToProcessCheckboxHeaderState = CheckState.Indeterminate;
            }
            finally
            {
                this._changeCheckboxHeaderStateIndirectly = false;
            }
        }
        #endregion
    }
}
