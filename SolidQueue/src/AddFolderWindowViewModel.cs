/*
 * View model for a dialog where the user chooses a folder and which SolidWorks file types
 * (.sldprt, .sldasm, .slddrw, .sldlfp) to collect from it. Accepting starts a BackgroundWorker
 * that walks the folder, and optionally its subfolders, with an explicit stack. It lists each
 * folder through the PDM vault when the folder belongs to the configured vault and the login
 * succeeded, and through the file system otherwise. The matching files go to Files. Only a run
 * that ends without error or cancellation sets ApplyChanges and closes the window, so a caller
 * should check ApplyChanges before using Files. Validation requires an existing directory and at
 * least one file type.
 */
using PrivaLor.SolidWorks.PDM;
using PrivaLor.WpfHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using WPFCustomMessageBox;

namespace SolidQueue {
    class AddFolderWindowViewModel : ValidationViewModelBase {

        #region Private Fields

        private string _directoryPath;
        private bool _includeSubFolders;
        private bool _includeHiddenFiles;
        private bool _showApplySettingsToAllFolders;
        private bool _applySettingsToAllFolders;
        private ICommand _selectFolderCommand;
        private ICommand _closeWindow;
        private ICommand _acceptWindow;
        private ICommand _cancelFolderAddCommand;
        #endregion

        /// <summary>
        /// Loaded once per dialog; supplies the PDM switch, user name, password and vault name that
        /// TraverseTree uses.
        /// </summary>
        public Settings Settings { get; } = Settings.LoadSettings();

        #region Constructors

        public AddFolderWindowViewModel(SolidQueueTierE tier) {
            Tier = tier;
            // The worker's handlers must be attached before AcceptWindow can start it.
            InitialiseBackgroundWorker();
        }

        #endregion

        #region ViewModelProperties

        /// <summary>
        /// Along with Settings.PdmEnabled, the tier decides whether TraverseTree may use the PDM
        /// vault at all.
        /// </summary>
        private SolidQueueTierE Tier { get; }

        [Required]
        public string DirectoryPath {
            get { return _directoryPath; }
            set {
                SetProperty(ref _directoryPath, value, nameof(DirectoryPath));
            }
        }

        private bool _enableFolder = true;

        public bool EnableFolder {
            get { return _enableFolder; }
            set { SetProperty(ref _enableFolder, value, nameof(EnableFolder)); }
        }

        public bool IncludeSubFolders {
            get { return _includeSubFolders; }
            set {
                SetProperty(ref this._includeSubFolders, value, nameof(IncludeSubFolders));
            }
        }

        public bool IncludeHiddenFiles {
            get { return _includeHiddenFiles; }
            set {
                SetProperty(ref _includeHiddenFiles, value, nameof(IncludeHiddenFiles));
            }
        }

        private bool _includeParts = true;
        
        public bool IncludeParts {
            get { return this._includeParts; }
            set {
                SetProperty(ref this._includeParts, value, nameof(IncludeParts));
                // Validation for each of the four type flags depends on all four, so a change
                // re-raises notifications for the other three and lets their "No file types
                // selected" state refresh.
                NotifyPropertyChanged(nameof(IncludeAssemblies));
                NotifyPropertyChanged(nameof(IncludeDrawings));
                NotifyPropertyChanged(nameof(IncludeLibraryFeatures));
            }
        }

        private bool _includeAssemblies = true;
        
        public bool IncludeAssemblies {
            get { return this._includeAssemblies; }
            set {
                SetProperty(ref this._includeAssemblies, value, nameof(IncludeAssemblies));
                NotifyPropertyChanged(nameof(IncludeParts));
                NotifyPropertyChanged(nameof(IncludeDrawings));
                NotifyPropertyChanged(nameof(IncludeLibraryFeatures));
            }
        }

        private bool _includeDrawings = true;
        
        public bool IncludeDrawings {
            get { return this._includeDrawings; }
            set {
                SetProperty(ref this._includeDrawings, value, nameof(IncludeDrawings));
                NotifyPropertyChanged(nameof(IncludeAssemblies));
                NotifyPropertyChanged(nameof(IncludeParts));
                NotifyPropertyChanged(nameof(IncludeLibraryFeatures));
            }
        }

        private bool _includeLibraryFeatures = true;

        public bool IncludeLibraryFeatures {
            get { return this._includeLibraryFeatures; }
            set {
                SetProperty(ref this._includeLibraryFeatures, value, nameof(IncludeLibraryFeatures));
                NotifyPropertyChanged(nameof(IncludeParts));
                NotifyPropertyChanged(nameof(IncludeAssemblies));
                NotifyPropertyChanged(nameof(IncludeDrawings));
            }
        }

        /// <summary>
        /// Set only in the completion handler, after a scan that neither failed nor was cancelled.
        /// </summary>
        public bool ApplyChanges { get; private set; }

        public bool ShowApplySettingsToAllFolders {
            get { return _showApplySettingsToAllFolders; }
            set {
                SetProperty(ref _showApplySettingsToAllFolders, value, nameof(ShowApplySettingsToAllFolders));
            }
        }

        public bool ApplySettingsToAllFolders {
            get { return _applySettingsToAllFolders; }
            set {
                SetProperty(ref _applySettingsToAllFolders, value, nameof(ApplySettingsToAllFolders));
            }
        }

        /// <summary>
        /// Copies the filter choices and the apply-to-all flags from another dialog, but not
        /// DirectoryPath, so one dialog's choices can be reused for another folder.
        /// </summary>
        public void SetSettings(AddFolderWindowViewModel addFolderViewModel) {
            IncludeSubFolders = addFolderViewModel.IncludeSubFolders;
            IncludeHiddenFiles = addFolderViewModel.IncludeHiddenFiles;
            IncludeParts = addFolderViewModel.IncludeParts;
            IncludeAssemblies = addFolderViewModel.IncludeAssemblies;
            IncludeDrawings = addFolderViewModel.IncludeDrawings;
            IncludeLibraryFeatures = addFolderViewModel.IncludeLibraryFeatures;

            ShowApplySettingsToAllFolders = addFolderViewModel.ShowApplySettingsToAllFolders;
            ApplySettingsToAllFolders = addFolderViewModel.ApplySettingsToAllFolders;
        }

        #endregion

        #region Commands

        public ICommand SelectFolderCommand {
            get {
                return _selectFolderCommand ?? (_selectFolderCommand = new RelayCommand(() => {
                    using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog()) {
                        // A cancelled folder dialog leaves DirectoryPath unchanged.
                        if (folderBrowserDialog.ShowDialog() != DialogResult.OK) {
                            return;
                        }

                        DirectoryPath = folderBrowserDialog.SelectedPath;
                    }
                }));
            }
        }

        public ICommand CloseWindow {
            get {
                return _closeWindow ?? (_closeWindow = new RelayCommand<Window>(
                           window => {
                               window.Close();
                           }));
            }
        }

        public ICommand AcceptWindow {
            get {
                return _acceptWindow ?? (_acceptWindow = new RelayCommand<Window>(
                           window => {
                               // Repeated accepts during a scan are ignored; the window is passed
                               // as the worker argument so the completion handler can close it.
                               if (BackgroundWorker.IsBusy) {
                                   return;
                               }
                               BackgroundWorker.RunWorkerAsync(window);
                           },
                           window => string.IsNullOrWhiteSpace(Error)));
            }
        }



        public ICommand CancelFolderAddCommand {
            get {
                return _cancelFolderAddCommand ??
                       (_cancelFolderAddCommand =
                           new RelayCommand(
                               () => {
                                   // Cancellation is cooperative: TraverseTree checks
                                   // CancellationPending between folders and files and stops at
                                   // the next check.
                                   BackgroundWorker.CancelAsync();
                               },
                               () => BackgroundWorker.WorkerSupportsCancellation
                                     && BackgroundWorker.IsBusy
                                     && !BackgroundWorker.CancellationPending));
            }
        }

        protected override string OnValidate(string propertyName) {
            if (propertyName == nameof(DirectoryPath)) {
                // The directory is checked on disk each time DirectoryPath is validated.
                if (!System.IO.Directory.Exists(DirectoryPath)) {
                    return "Directory does not exist";
                }
            }

            if (
                new[] {
                        nameof(IncludeParts),
                        nameof(IncludeAssemblies),
                        nameof(IncludeDrawings),
                        nameof(IncludeLibraryFeatures)
                      }.Contains(propertyName)) {
                // Example: with parts, assemblies, drawings and library features all turned off,
                // each of the four flags reports "No file types selected".
                if (!IncludeParts && !IncludeAssemblies && !IncludeDrawings && !IncludeLibraryFeatures) {
                    return "No file types selected";
                }
            }

            return base.OnValidate(propertyName);
        }

        #endregion

        #region Background Worker

        private BackgroundWorker BackgroundWorker { get; } = new BackgroundWorker();

        public List<FileInfo> Files { get; set; }

        /// <summary>
        /// Returns a list of files contained within the given directory, with the ability to include subdirectories.
        /// </summary>
        /// <param name="rootFolder">The directory at which to start searching for EPDM files.</param>
        /// <param name="fileExtensions">The file extensions to search for.</param>
        /// <param name="recursive">Should this method work recursively?</param>
        /// <param name="matchingFile">A method for matching the <see cref="FileInfo"/> objects that describe each file.</param>
        /// <param name="worker">An optional background worker to support progress reporting and cancelling the directory traversal.</param>
        /// <param name="e">An optional <see cref="DoWorkEventArgs"/> to accompany <paramref name="worker"/> for cancelling the directory traversal. </param>
        private List<FileInfo> TraverseTree(string rootFolder, List<string> fileExtensions, bool recursive, Func<FileInfo, bool> matchingFile = null, BackgroundWorker worker = null, DoWorkEventArgs e = null) {
            // Copies a pending cancellation into e.Cancel and then returns e.Cancel, so once set
            // it stays set and every later loop also stops.
            bool CancelWork() {
                //if the user has cancelled then stop looking for EPDM files
                if (worker != null && worker.CancellationPending) {
                    e.Cancel = true;
                }
                return e.Cancel;
            }

            var pdmVault = PdmVault.GetPdmVault();

            // Try to find the vault containing the folder (i.e. if the folder is a vault, or a subfolder within the vault)
            // that we're currently processing and log in to the vault if so
            if (pdmVault != null && Tier.IsPdmIntegrationAvailable() && Settings.PdmEnabled) {
                if (!pdmVault.LoginEx(Settings.PdmUsername, Settings.GetPdmPassword(), Settings.PdmVaultName, out var pdmLoginErrorMessage)) {
                    var result = MessageBoxResult.None;

                    // The worker runs off the UI thread, so the question is shown through the
                    // application dispatcher, and Invoke waits for the answer before going on.
                    System.Windows.Application.Current.Dispatcher.Invoke(() => {
                        result = CustomMessageBox.ShowOKCancel(
                            $"Failed to login to PDM as '{Settings.PdmUsername}': {pdmLoginErrorMessage}{Environment.NewLine}{Environment.NewLine}Would you like to continue adding the folder (only local files will be added if this is a PDM folder)?",
                            "Add local files only? (PDM Login Failed)",
                            "Add Local Files",
                            "Cancel",
                            MessageBoxImage.Question);
                    });

                    // Cancel returns an empty list. OK keeps the vault object, but because it is
                    // not logged in, the IsLoggedIn checks below send every folder to the file
                    // system.
                    if (result != MessageBoxResult.OK) {
                        return new List<FileInfo>();
                    }
                }
            } else {
                pdmVault = null;
            }

            // This procedure has been generalized so that it can work on any collection of files, e.g. could list only .sldprt
            // files, or .xls files etc

            var directories = new Stack<string>(20);
            var fileInfos = new List<FileInfo>();

            // Inside the worker this exception ends up in e.Error and is shown by the completion
            // handler.
            if (!Directory.Exists(rootFolder)) {
                throw new ArgumentException($"Directory '{rootFolder}' does not exist", nameof(rootFolder));
            }

            directories.Push(rootFolder);

            PdmError currentFolderLoginError;
            var currentFolderVaultName = pdmVault?.GetVaultNameFromPath(rootFolder, out currentFolderLoginError) ?? String.Empty;

            var isPdmRootFolder = pdmVault?.RootFolderPath.Equals(rootFolder, StringComparison.OrdinalIgnoreCase) ??
                                  !String.IsNullOrEmpty(currentFolderVaultName) &&
                                  currentFolderVaultName.Equals(Settings.PdmVaultName, StringComparison.OrdinalIgnoreCase);

            while (directories.Count > 0) {
                if (CancelWork()) {
                    break;
                }

                var currentDirectory = directories.Pop();

                // Each popped folder is checked again, so only folders inside the vault are
                // treated as part of the vault.
                if (pdmVault != null) {
                    // Vault membership is worked out again for each folder, so one walk can move
                    // between vault and non-vault folders.
                    currentFolderVaultName = pdmVault.GetVaultNameFromPath(currentDirectory, out currentFolderLoginError);
                    isPdmRootFolder = pdmVault.RootFolderPath.Equals(currentDirectory, StringComparison.OrdinalIgnoreCase) ||
                                      !String.IsNullOrEmpty(currentFolderVaultName) &&
                                      currentFolderVaultName.Equals(Settings.PdmVaultName, StringComparison.OrdinalIgnoreCase);
                }

                var directoriesToBeSearched = new List<string>();

                //Step one: get a list of all the folders within the current folder, and push them all into the stack
                if (recursive) {
                    try {
                        // Subfolders come from the vault listing only for vault folders with an
                        // active login, and from the file system otherwise.
                        if (isPdmRootFolder && pdmVault.IsLoggedIn) {

                            foreach (var pdmSubFolder in pdmVault.GetFolderFromPath(currentDirectory, out var pdmFolderError).GetSubFolders(false)) {

                                if (CancelWork()) {
                                    break;
                                }

                                directoriesToBeSearched.Add(pdmSubFolder.LocalPath);
                            }
                        } else {
                            directoriesToBeSearched = Directory.GetDirectories(currentDirectory).ToList();
                        }
                    } catch (UnauthorizedAccessException) {
                        continue;
                    } catch (DirectoryNotFoundException) {
                        continue;
                    }
                }

                var files = new List<string>();

                try {

                    if (isPdmRootFolder && pdmVault.IsLoggedIn) {
                        foreach (var pdmFile in pdmVault.GetFolderFromPath(currentDirectory, out var pdmFolderError).GetFiles()) {
                            if (CancelWork()) {
                                break;
                            }

                            var ext = Path.GetExtension(pdmFile.Name);

                            // Vault file names are matched on extension without regard to case.
                            if (fileExtensions.Contains(ext, StringComparer.OrdinalIgnoreCase))
                            {
                                files.Add(Path.Combine(currentDirectory, pdmFile.Name));
                            }
                        }
                    } else {
                        foreach (var filter in fileExtensions) {
                            // The file system branch runs one search per extension, for example
                            // "*.sldprt", and adds the results together.
                            files.AddRange(Directory.GetFiles(currentDirectory, "*" + filter));
                        }
                    }
                } catch (UnauthorizedAccessException) {
                    // On any of these errors the folder's files are skipped, along with any
                    // subfolders already gathered for it.
                    continue;
                } catch (DirectoryNotFoundException) {
                    continue;
                } 
                catch (PathTooLongException) {
                    continue;
                }

                // Sorting gives each folder's files a stable order, whichever listing produced
                // them.
                files.Sort();
                foreach (var file in files) {
                    if (CancelWork()) {
                        break;
                    }

                    try {
                        var fileInfo = new FileInfo(file);

                        // Files rejected by the caller's filter are left out; the filter is
                        // optional.
                        if (matchingFile != null && !matchingFile(fileInfo)) {
                            continue;
                        }

                        fileInfos.Add(fileInfo);
                    } catch (PathTooLongException) {

                    }
                }

                //step three: push the sub-directories onto the list so they're then searched for the following files
                foreach (var subDirectory in directoriesToBeSearched) {
                    directories.Push(subDirectory);
                }
            }

            // After a cancellation this holds only the files collected before the stop.
            return fileInfos;
        }

        private bool _progressBarVisible;

        public bool ProgressBarVisible {
            get { return _progressBarVisible; }
            set {
                SetProperty(ref _progressBarVisible, value, nameof(ProgressBarVisible));
            }
        }

        private void InitialiseBackgroundWorker() {
            BackgroundWorker.WorkerSupportsCancellation = true;
            BackgroundWorker.DoWork += BackgroundWorker_DoWork;
            BackgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {

            // Shown while the scan runs and hidden again in the completion handler.
            ProgressBarVisible = true;
            var fileExtensions = new List<string>();
            // Each selected type adds its extension; validation ensures at least one is selected
            // before Accept can run.
            if (IncludeParts) {
                fileExtensions.Add(".sldprt");
            }
            if (IncludeAssemblies) {
                fileExtensions.Add(".sldasm");
            }
            if (IncludeDrawings) {
                fileExtensions.Add(".slddrw");
            }

            if (IncludeLibraryFeatures) {
                fileExtensions.Add(".sldlfp");
            }

            // A file is kept if it no longer exists (so its attributes are not checked), if hidden
            // files are wanted, or if it is not hidden. Example: a hidden .sldprt with
            // IncludeHiddenFiles false is dropped.
            Files = TraverseTree(DirectoryPath, fileExtensions, IncludeSubFolders, fileInfo => !fileInfo.Exists ||
                                                               IncludeHiddenFiles ||
                                                               !fileInfo.Attributes.HasFlag(FileAttributes.Hidden),
                                                                BackgroundWorker, e);

            // The window from RunWorkerAsync is passed on as the result for the completion handler
            // to close.
            e.Result = e.Argument;
        }

        /// <summary>
        /// On an error the message is shown and the window stays open. After a cancellation the
        /// window also stays open and ApplyChanges stays false. Otherwise the window is closed with
        /// ApplyChanges set.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            ProgressBarVisible = false;
            if (e.Error != null) {
                CustomMessageBox.Show(e.Error.Message, "An error occurred", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!e.Cancelled) {
                ApplyChanges = true;
                ((Window)e.Result).Close();
            }
        }

        #endregion
    }
}
