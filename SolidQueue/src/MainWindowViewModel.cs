/*
 * Backs the main window by wrapping the active project held by API in a file-list view model and a
 * task-list view model, and by exposing commands for new, load, save, save-as, queue processing,
 * reports, settings, help and updates. When API reports a new active project, the child view
 * models are handed the new collections. Loading and saving go through LoadProjectFile and
 * SaveProjectFile. Before touching the file, both close API.ActiveProjectFileStreamLock. A failed
 * reload calls API.SetActiveProject again with the current path and project. An UpdateChecker is
 * queried in the background at construction, and its result becomes a badge string. Several menu
 * commands close the flyout menu after running.
 */
using SolidQueue.UI;
using PrivaLor.WpfHelper;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using WPFCustomMessageBox;

namespace SolidQueue
{
    internal class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// One checker per view model, shared with the About window and the update command.
        /// </summary>
        public UpdateChecker UpdateChecker { get; } = new UpdateChecker("https://updates.example/downloads/updates.txt");

        public MainWindowViewModel(SolidQueueTierE tier, bool showVersion, Window window)
        {
            ShowVersion = showVersion;
            Tier = tier;
            // Both child view models start from the collections of the project that is active at
            // construction time.
            BatchFilesViewModel = new BatchFilesViewModel(API.ActiveProject.Files, Tier, window);
            TaskListViewModel = new TaskListViewModel(API.ActiveProject.Tasks, Tier);
            // The collections are swapped into the existing child view models rather than
            // rebuilding them, so bindings to BatchFilesViewModel and TaskListViewModel stay
            // attached.
            API.ActiveProjectChanged += p =>
            {
                BatchFilesViewModel.Files = API.ActiveProject.Files;
                TaskListViewModel.TaskList = API.ActiveProject.Tasks;
            };
            API.ActiveProjectFilePathChanged += activeProjectFilePath =>
            {
                // A blank path means the project has no file yet. That restores the same label the
                // field starts with.
                if (string.IsNullOrWhiteSpace(activeProjectFilePath))
                {
                    ActiveProjectFilePath = "Project not saved";
                }
                else
                {
                    ActiveProjectFilePath = activeProjectFilePath;
                    // Any non-blank path also flashes the save icon for one second.
                    ShowSaveIcon();
                }
            };
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The check is started and not awaited, so the constructor returns before any version
            // is known and the badge fills in later.
            Task.Run(async () =>
            {
                await UpdateChecker.GetLatestVersionAsync();
            });
            UpdateChecker.LatestVersionChanged += (s, e) =>
            {
                // The badge reads "Update" only while an update is available. Null clears it.
                if (UpdateChecker.UpdateAvailable)
                {
                    UpdateAvailableBadge = "Update";
                }
                else
                {
                    UpdateAvailableBadge = null;
                }
            };
        }

        public bool ShowVersion { get; }

        /// <summary>
        /// Null hides the badge until the checker reports an available update.
        /// </summary>
        private string _updateAvailableBadge;
        public string UpdateAvailableBadge
        {
            get
            {
                return _updateAvailableBadge;
            }
            private set
            {
                SetProperty(ref _updateAvailableBadge, value);
            }
        }

        public string Version { get; }
        public SolidQueueTierE Tier { get; }

        private bool _flyoutMenuOpen = false;
        public bool FlyoutMenuOpen
        {
            get
            {
                return _flyoutMenuOpen;
            }
            set
            {
                SetProperty(ref _flyoutMenuOpen, value);
            }
        }

        public BatchFilesViewModel BatchFilesViewModel { get; }
        public TaskListViewModel TaskListViewModel { get; }

        /// <summary>
        /// Shown in the window until API reports a project file path.
        /// </summary>
        private string _activeProjectFilePath = "Project not saved";
        public string ActiveProjectFilePath
        {
            get
            {
                return _activeProjectFilePath;
            }
            set
            {
                SetProperty(ref _activeProjectFilePath, value);
            }
        }

        private bool _saveIconVisible = false;
        public bool SaveIconVisible
        {
            get
            {
                return _saveIconVisible;
            }
            set
            {
                SetProperty(ref _saveIconVisible, value);
            }
        }

        /// <summary>
        /// Each call creates its own one-second System.Timers.Timer. The handler stops that timer
        /// and hides the icon, so two quick calls each hide it a second after their own start.
        /// Elapsed runs on a thread-pool thread, so the change notification is raised off the UI
        /// thread.
        /// </summary>
        public void ShowSaveIcon()
        {
            SaveIconVisible = true;
            var hideIconTimer = new System.Timers.Timer(1000);
            hideIconTimer.Start();
            hideIconTimer.Elapsed += (source, e) =>
            {
                ((System.Timers.Timer)source).Stop();
                SaveIconVisible = false;
            };
        }

        /// <summary>
        /// Runs inside the ProgressBarWindow work delegate started by LoadCommand, which is why
        /// every dialog is shown through window.Dispatcher.Invoke. Returns true only when the
        /// loaded project has been made active. It throws for a null callback, a blank path or a
        /// missing file, and reports every other failure in a message box and returns false.
        /// </summary>
        public bool LoadProjectFile(string filePath, Window window, Action<double> progressCallback, Func<bool> cancellationFunc = null)
        {
            if (progressCallback == null)
            {
                throw new ArgumentNullException(nameof(progressCallback));
            }
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }
            if (!System.IO.File.Exists(filePath))
            {
                throw new ArgumentException("File does not exist", nameof(filePath));
            }
            bool reloadingProject = false;
            // Reopening the file that is already active needs confirmation, because the in-memory
            // changes are replaced.
            if (filePath.Equals(API.ActiveProjectFilePath))
            {
                MessageBoxResult messageBoxResult = MessageBoxResult.None;
                window.Dispatcher.Invoke(() =>
                {
                    messageBoxResult = CustomMessageBox.ShowOKCancel(
                        "Are you sure you want to re-open this project, losing all unsaved changes?", "Discard unsaved changes?",
                        "Reload and Discard Changes", "Cancel", icon: MessageBoxImage.Warning);
                });

                if (messageBoxResult != MessageBoxResult.OK)
                {
                    return false;
                }

                // The lock is closed so the file can be read again. reloadingProject records that
                // the failure paths below must call SetActiveProject to restore the current
                // project.
                API.ActiveProjectFileStreamLock?.Close();
                reloadingProject = true;
            }

            try
            {
                // On failure the loader returns null and fills loadError. Each message it reports
                // along the way is shown in its own dialog on the UI thread.
                var project = Project.LoadFromJsonFile(filePath, Tier, out string loadError, progressCallback, message =>
                {
                    window.Dispatcher.Invoke(() => CustomMessageBox.Show(message.Message, "Loading Project", MessageBoxButton.OK, message.Type.ToMessageBoxImage()));
                });

                if (project == null)
                {
                    if (reloadingProject)
                    {
                        // Passing the current path and project back re-establishes the active
                        // project after its lock was closed above.
                        API.SetActiveProject(API.ActiveProjectFilePath, API.ActiveProject);
                    }

                    window.Dispatcher.Invoke(() => CustomMessageBox.Show($"Project could not be loaded: {loadError}", "Project not loaded", MessageBoxButton.OK, MessageBoxImage.Error));
                    return false;
                }

                // Cancellation is checked only once loading has finished. A cancelled load still
                // reads the whole file but never becomes active.
                if (cancellationFunc?.Invoke() == true)
                {
                    if (reloadingProject)
                    {
                        API.SetActiveProject(API.ActiveProjectFilePath, API.ActiveProject);
                    }
                    return false;
                }

                // Tasks outside the current tier can be dropped. With five tasks of which two are
                // not included in Tier, accepting keeps a new collection of three.
                if (project.Tasks.Any(t => !t.IsIncludedInTier(Tier)))
                {
                    MessageBoxResult messageBoxResult = MessageBoxResult.None;
                    window.Dispatcher.Invoke(() =>
                    {
                        messageBoxResult = CustomMessageBox.ShowOKCancel(
                            "The project contains tasks that are not available in this version of SOLIDQ.", "Load project without unsupported tasks?",
                            "Load Without Tasks", "Don't Load", icon: MessageBoxImage.Warning);
                    });
                    if (messageBoxResult != MessageBoxResult.OK)
                    {
                        return false;
                    }
                    // The filter builds a new collection, so the order of the kept tasks is
                    // unchanged.
                    project.Tasks = new ObservableCollection<ISolidQueueTask>(project.Tasks.Where(t => t.IsIncludedInTier(Tier)).ToList());
                }
                // The loaded project only becomes active after every check above has passed.
                API.SetActiveProject(filePath, project);
                return true;
            }
            catch (Exception e)
            {
                // Any exception from loading or from the steps after it ends up here, with the
                // same restore for a reload as the null case.
                if (reloadingProject)
                {
                    API.SetActiveProject(API.ActiveProjectFilePath, API.ActiveProject);
                }

                window.Dispatcher.Invoke(() => CustomMessageBox.Show(e.Message ?? "", "Failed to load project", MessageBoxButton.OK, MessageBoxImage.Error));
                return false;
            }
        }

        /// <summary>
        /// Called from SaveCommand and SaveAsCommand on the UI thread, so the error box is shown
        /// directly without a dispatcher. Returns true once the file is written and set as the
        /// active path.
        /// </summary>
        public bool SaveProjectFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // Legacy .sldqueueproj files are migrated. For a.sldqueueproj with no a.sldqproj
            // beside it, the project is written to a.sldqproj, that path becomes active, and
            // a.sldqueueproj is deleted. If a.sldqproj already exists, a.sldqueueproj itself is
            // overwritten and kept.
            var savingOldProjectType = System.IO.Path.GetExtension(filePath) == ".sldqueueproj";
            var newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), System.IO.Path.GetFileNameWithoutExtension(filePath) + ".sldqproj");
            savingOldProjectType = savingOldProjectType && !System.IO.File.Exists(newPath);

            var actualFilePath = savingOldProjectType ? newPath : filePath;
            try
            {
                // Creates the target folder when a path from the dialog or from API points at a
                // folder that is no longer there.
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(actualFilePath)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(actualFilePath));
                }

                // The lock is closed before the writer opens the path for overwriting.
                API.ActiveProjectFileStreamLock?.Close();
                // Overwrites rather than appends, using UTF-16 encoding, with the tier-specific
                // JSON from the active project.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(actualFilePath, false, System.Text.Encoding.Unicode))
                {
                    file.Write(API.ActiveProject.ToJson(Tier));
                }

                API.ActiveProjectFilePath = actualFilePath;
                if (savingOldProjectType)
                {
                    // The legacy file is deleted only after the new file has been written and made
                    // active. A write failure leaves it in place.
                    System.IO.File.Delete(filePath);
                }

                return true;
            }
            catch (Exception e)
            {
                CustomMessageBox.Show(e.Message ?? "", "Failed to save project", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        private ICommand _showReportCommand;
        public ICommand ShowReportCommand
        {
            get
            {
                // Commands are built on first access and cached. This one is enabled only while
                // the active project holds a report.
                return _showReportCommand ?? (_showReportCommand = new RelayCommand(() =>
                {
                    new ReportWindow(API.ActiveProject.Report).ShowDialog();
                },
                () =>
                {
                    return API.ActiveProject.Report != null;
                }));
            }
        }

        private ICommand _processQueueCommand;
        public ICommand ProcessQueueCommand
        {
            get
            {
                return _processQueueCommand ?? (_processQueueCommand = new RelayCommand<Window>(window =>
                {
                    // Processing replaces any existing report, so the user must confirm first.
                    // Cancelling leaves the report untouched.
                    if (API.ActiveProject.Report != null)
                    {
                        var result = CustomMessageBox.ShowOKCancel("Processing the queue will clear the existing report.", "Process Queue", "Process Queue", "Cancel", icon: MessageBoxImage.Warning);
                        if (result != MessageBoxResult.OK)
                        {
                            return;
                        }
                        API.ActiveProject.Report = null;
                    }

                    var files = API.ActiveProject.Files;
                    // Standard tier counts only files marked ToProcess. With 51 marked files, a
                    // warning is shown and nothing is processed. With 50 marked files, processing
                    // goes ahead.
                    if (Tier == SolidQueueTierE.Standard)
                    {
                        int maxFiles = 50;
                        if (files.Count(f => f.ToProcess) > maxFiles)
                        {
                            CustomMessageBox.Show($"SOLIDQ Standard is limited to process a maximum of {maxFiles} files. Please reduce the number of files to process.", "SOLIDQ Standard File Limit Exceeded", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }

                    // Only files marked ToProcess are passed in, together with all project tasks
                    // and freshly loaded settings. The dialog is owned by the window passed as the
                    // command parameter.
                    var prep = new PreProcessingWindow(new SolidQueueFileProcessingQueueData(Tier, new ObservableCollection<ISolidQueueProcessingFile>(files.Where(f => f.ToProcess)), API.ActiveProject.Tasks, Settings.LoadSettings()))
                    {
                        Owner = window
                    };
                    prep.ShowDialog();
                }, (window) =>
                {
                    // Enabled when the bound file and task collections are non-empty, whether or
                    // not any file is marked ToProcess.
                    var files = BatchFilesViewModel.Files;
                    var tasks = TaskListViewModel.TaskList;
                    return files != null && files.Any() && tasks != null && tasks.Any();
                }));
            }
        }

        private ICommand _openSettingsCommand;
        public ICommand OpenSettingsCommand
        {
            get
            {
                return _openSettingsCommand ?? (_openSettingsCommand = new RelayCommand<Window>(window =>
                {
                    new SettingsWindow(Tier) { Owner = window }.ShowDialog();
                    if (FlyoutMenuOpen)
                    {
                        FlyoutMenuOpen = false;
                    }
                }));
            }
        }
        private ICommand _newCommand;
        public ICommand NewCommand
        {
            get
            {
                return _newCommand ?? (_newCommand = new RelayCommand(() =>
                {
                    // The prompt appears only when API reports unsaved changes for this tier.
                    if (API.ActiveProjectHasUnsavedChanges(Tier) && CustomMessageBox.ShowOKCancel($"There are unsaved changes that will be lost.", "New Project", "Discard Changes", "Cancel", icon: MessageBoxImage.Warning) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    // An empty path marks the new project as unsaved, which the path handler shows
                    // as "Project not saved".
                    API.SetActiveProject(string.Empty, new Project());
                    if (FlyoutMenuOpen)
                    {
                        FlyoutMenuOpen = false;
                    }
                }));
            }
        }
        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand<Window>(window =>
                {
                    // A project that has never been saved goes through Save As instead.
                    if (string.IsNullOrWhiteSpace(API.ActiveProjectFilePath))
                    {
                        SaveAsCommand.Execute(null);
                    }
                    else
                    {
                        // Projects from an older service pack are copied to a backup before being
                        // overwritten.
                        if (API.ActiveProject.IsProjectServicePackLower())
                        {
                            var result = CustomMessageBox.ShowOKCancel("This project was last saved in a previous version of SOLIDQ." + Environment.NewLine +
                                            Environment.NewLine + "Compatibility with previous versions will be lost when saved." +
                                            Environment.NewLine + Environment.NewLine + "A backup will be created automatically.", "Project Upgrade", "Upgrade Project", "Cancel", icon: MessageBoxImage.Information);
                            if (result != MessageBoxResult.OK)
                            {
                                return;
                            }
                            // For a.sldqproj the first choice is a-backup.sldqproj. If that
                            // exists, the name becomes a-backup1.sldqproj, then a-backup2.sldqproj
                            // and so on, until a free name is found.
                            string backupFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(API.ActiveProjectFilePath), System.IO.Path.GetFileNameWithoutExtension(API.ActiveProjectFilePath) + "-backup" + System.IO.Path.GetExtension(API.ActiveProjectFilePath));
                            int i = 1;
                            while (System.IO.File.Exists(backupFileName))
                            {
                                backupFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(API.ActiveProjectFilePath), $"{System.IO.Path.GetFileNameWithoutExtension(API.ActiveProjectFilePath)}-backup{i}{System.IO.Path.GetExtension(API.ActiveProjectFilePath)}");
                                i++;
                            }
                            System.IO.File.Copy(API.ActiveProjectFilePath, backupFileName);
                        }
                        SaveProjectFile(API.ActiveProjectFilePath);
                    }
                    if (FlyoutMenuOpen)
                    {
                        FlyoutMenuOpen = false;
                    }
                }));
            }
        }
        private ICommand _saveAsCommand;
        public ICommand SaveAsCommand
        {
            get
            {
                return _saveAsCommand ?? (_saveAsCommand = new RelayCommand(() =>
                {
                    // Only the current .sldqproj extension is offered for new saves.
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog()
                    {
                        Title = "Save the SolidQueue project",
                        Filter = "SolidQueue Project|*.sldqproj",
                        OverwritePrompt = true,
                        AddExtension = true
                    };

                    if (saveFileDialog.ShowDialog() == true)
                    {
                        string saveFile = saveFileDialog.FileName;
                        if (string.IsNullOrWhiteSpace(saveFile))
                        {
                            return;
                        }

                        SaveProjectFile(saveFile);
                    }

                    if (FlyoutMenuOpen)
                    {
                        FlyoutMenuOpen = false;
                    }
                }));
            }
        }
        private ICommand _loadCommand;
        public ICommand LoadCommand
        {
            get
            {
                return _loadCommand ?? (_loadCommand = new RelayCommand(() =>
                {
                    // Both the current and the legacy extension can be opened. Legacy files are
                    // migrated on their next save.
                    Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog()
                    {
                        Title = "Open a SolidQueue project",
                        Filter = "SolidQueue Project|*.sldqproj;*.sldqueueproj",
                        AddExtension = true
                    };

                    if (openFileDialog.ShowDialog() == true)
                    {
                        string filePath = openFileDialog.FileName;
                        string filename = Path.GetFileNameWithoutExtension(filePath);

                        // Declared before assignment so the work delegate can capture the variable
                        // and use the window as the dispatcher for LoadProjectFile's dialogs.
                        Window progressWindow = null;

                        progressWindow = new ProgressBarWindow("Loading Project '" + filename + "'", "Loading project '" + filePath + "'",
                                delegate (DoWorkEventArgs e, ReportProgressAction reportProgress, Func<bool> cancellationPending)
                                {
                                    // The load's true or false result is not used here, because
                                    // all feedback comes from the dialogs inside LoadProjectFile.
                                    LoadProjectFile(filePath, progressWindow, progressPercentage =>
                                    {
                                        // Progress is rounded to a whole percent with Math.Round's
                                        // default to-even rule, so 42.6 becomes 43 and 42.5
                                        // becomes 42.
                                        reportProgress((int)Math.Round(progressPercentage, 0), null);
                                    }, cancellationPending);
                                },
                                (e) => { },
                                true, false
                            );

                        progressWindow.ShowDialog();
                    }

                    if (FlyoutMenuOpen)
                    {
                        FlyoutMenuOpen = false;
                    }
                }));
            }
        }

        private bool _showProgressBar = false;
        public bool ShowProgressBar
        {
            get
            {
                return _showProgressBar;
            }
            set
            {
                SetProperty(ref _showProgressBar, value);
            }
        }
        private int _progressValue = 0;
        public int ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                SetProperty(ref _progressValue, value);
            }
        }

        private ICommand _openWebsiteCommand;
        public ICommand OpenWebsiteCommand
        {
            get
            {
                return _openWebsiteCommand ?? (_openWebsiteCommand = new RelayCommand(API.OpenWebsite));
            }
        }
        private ICommand _openProjectLocation;
        public ICommand OpenProjectLocation
        {
            get
            {
                return _openProjectLocation ?? (_openProjectLocation = new RelayCommand(() =>
                {
                    // Any quotes are stripped from the path before it is wrapped in quotes, so the
                    // /select argument that Explorer uses to highlight the file stays one
                    // argument.
                    string argument = "/select, \"" + API.ActiveProjectFilePath.Replace("\"", string.Empty) + "\"";

                    ProcessStartInfo startInfo = new ProcessStartInfo("explorer.exe", argument)
                    {
                        UseShellExecute = true
                    };

                    Process.Start(startInfo);
                }, () => API.ActiveProjectFilePath?.Trim().Length > 0));
            }
        }

        private ICommand _showAboutWindowCommand;
        public ICommand ShowAboutWindowCommand
        {
            get
            {
                return _showAboutWindowCommand ?? (_showAboutWindowCommand = new RelayCommand<Window>(window =>
                {
                    new AboutWindow(Tier, UpdateChecker) { Owner = window }.ShowDialog();
                }));
            }
        }
        private ICommand _openHelpCommand;
        public ICommand OpenHelpCommand
        {
            get
            {
                return _openHelpCommand ?? (_openHelpCommand = new RelayCommand(() =>
                {
                    HelpFileHelper.OpenHelp((string)null);
                    if (FlyoutMenuOpen)
                    {
                        FlyoutMenuOpen = false;
                    }
                }));
            }
        }
        private ICommand _updateCommand;
        public ICommand UpdateCommand
        {
            get
            {
                return _updateCommand ?? (_updateCommand = new RelayCommand<Window>(window =>
                {
                    // With an update available, the update starts directly. Otherwise the About
                    // window opens, owned by the window passed as the parameter.
                    if (UpdateChecker.UpdateAvailable)
                    {
                        UpdateChecker.Update();
                    }
                    else
                    {
                        ShowAboutWindowCommand.Execute(window);
                    }
                }));
            }
        }

        private ICommand _exitCommand;
        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand<Window>(window =>
                {
                    window.Close();
                }));
            }
        }
    }
}
