using PrivaLor.SolidWorks.PDM;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace SolidQueue
{
    /// <summary>
    /// The program's shared state: the tier from the licence, the active project with the file it
    /// was saved to (kept locked against other writers while it is open), and the jobs several
    /// screens start: adding files and folders to the queue, the logged-in PDM vault, the website.
    /// </summary>
    internal static class API
    {
        #region Members

        public const string WebsiteUrl = "https://vendor.example";

        private static Project _activeProject = new Project();
        private static string _activeProjectFilePath = string.Empty;

        #endregion

        #region Events

        /// <summary>
        /// Raised after another project became active; the view models re-point their collections.
        /// </summary>
        public static event Action<Project> ActiveProjectChanged;

        /// <summary>
        /// Raised with the new path after a save or a load; an empty path means never saved.
        /// </summary>
        public static event Action<string> ActiveProjectFilePathChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Set once by Program from the licence before the main window is created.
        /// </summary>
        public static SolidQueueTierE Tier { get; set; } = SolidQueueTierE.NotLoaded;

        public static Project ActiveProject => _activeProject;

        /// <summary>
        /// Held open for reading (others may read, none may write) while the project is active, so
        /// the saved file cannot be changed behind the program's back. Whoever writes the file
        /// closes it first; setting ActiveProjectFilePath opens it again.
        /// </summary>
        public static FileStream ActiveProjectFileStreamLock { get; private set; }

        /// <summary>
        /// Setting the path means the active project now lives in that file as saved: the file is
        /// locked again and ActiveProjectFilePathChanged is raised.
        /// </summary>
        public static string ActiveProjectFilePath
        {
            get => _activeProjectFilePath;
            set
            {
                _activeProjectFilePath = value ?? string.Empty;

                ActiveProjectFileStreamLock?.Close();
                ActiveProjectFileStreamLock = null;
                if (File.Exists(_activeProjectFilePath))
                {
                    ActiveProjectFileStreamLock = new FileStream(_activeProjectFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }

                ActiveProjectFilePathChanged?.Invoke(_activeProjectFilePath);
            }
        }

        #endregion

        #region Active project

        /// <summary>
        /// Makes the project active (raising ActiveProjectChanged), then sets its file path. An empty
        /// path starts a project that was never saved.
        /// </summary>
        public static void SetActiveProject(string filePath, Project project)
        {
            _activeProject = project ?? throw new ArgumentNullException(nameof(project));
            ActiveProjectChanged?.Invoke(_activeProject);
            ActiveProjectFilePath = filePath;
        }

        /// <summary>
        /// A project never saved has unsaved changes as soon as it holds any file, task or report;
        /// a saved one when what a save would write differs from the file. A project from an older
        /// version therefore counts as changed, since saving upgrades it.
        /// </summary>
        public static bool ActiveProjectHasUnsavedChanges(SolidQueueTierE tier)
        {
            if (string.IsNullOrWhiteSpace(ActiveProjectFilePath) || !File.Exists(ActiveProjectFilePath))
            {
                return ActiveProject.ContainsData();
            }

            // ToJson stamps the running version on the project; the stamp is put back so that
            // asking does not hide an upgrade from the save command.
            Version version = ActiveProject.Version;
            string json;
            try
            {
                json = ActiveProject.ToJson(tier);
            }
            finally
            {
                ActiveProject.Version = version;
            }

            return !json.Equals(ReadActiveProjectFile(), StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads through the lock when it is held; saved projects are UTF-16 text.
        /// </summary>
        private static string ReadActiveProjectFile()
        {
            if (ActiveProjectFileStreamLock == null)
            {
                return File.ReadAllText(ActiveProjectFilePath, Encoding.Unicode);
            }

            ActiveProjectFileStreamLock.Position = 0;
            using StreamReader reader = new StreamReader(ActiveProjectFileStreamLock, Encoding.Unicode, true, 4096, leaveOpen: true);
            return reader.ReadToEnd();
        }

        #endregion

        #region Files

        /// <summary>
        /// Queues the files at index (-1 or past the end appends), in the given order. Paths that are
        /// not SOLIDWORKS files, or that are already queued (paths compared ignoring case), are
        /// skipped.
        /// </summary>
        public static void AddFiles(int index, params string[] filePaths)
        {
            if (filePaths == null)
            {
                return;
            }

            var files = ActiveProject.Files;
            var queuedPaths = new HashSet<string>(files.Select(f => f.File.FilePath), StringComparer.OrdinalIgnoreCase);
            int insertIndex = index < 0 || index > files.Count ? files.Count : index;

            foreach (string filePath in filePaths)
            {
                if (string.IsNullOrWhiteSpace(filePath) ||
                    !Constants.SupportedFileExtensions.Contains(Path.GetExtension(filePath), StringComparer.OrdinalIgnoreCase) ||
                    !queuedPaths.Add(filePath))
                {
                    continue;
                }

                files.Insert(insertIndex, new ProcessingFileItem(new BatchFileItem(filePath)));
                insertIndex++;
            }
        }

        /// <summary>
        /// Asks for a folder and its filters, scans it and queues what it found at index. folder
        /// null lets the user pick the folder. With several folders dropped at once
        /// (multipleDirectories) the window offers to apply its choices to all of them; when the
        /// previous folder's window had that ticked, its choices are taken and the scan starts
        /// without asking. The returned view model is handed to the next folder as previous.
        /// </summary>
        public static AddFolderWindowViewModel AddFolder(SolidQueueTierE tier, int index, string folder, bool multipleDirectories, AddFolderWindowViewModel previous, Window owner)
        {
            var window = new AddFolderWindow(tier) { Owner = owner };
            var viewModel = window.ViewModel;

            if (previous != null)
            {
                viewModel.SetSettings(previous);
            }

            viewModel.ShowApplySettingsToAllFolders = multipleDirectories;
            if (folder != null)
            {
                viewModel.DirectoryPath = folder;
            }

            if (previous?.ApplySettingsToAllFolders == true && multipleDirectories)
            {
                window.Loaded += (sender, e) =>
                {
                    if (viewModel.AcceptWindow.CanExecute(window))
                    {
                        viewModel.AcceptWindow.Execute(window);
                    }
                };
            }

            window.ShowDialog();

            if (viewModel.ApplyChanges && viewModel.Files != null)
            {
                AddFiles(index, viewModel.Files.Select(f => f.FullName).ToArray());
            }

            return viewModel;
        }

        #endregion

        #region PDM

        /// <summary>
        /// The vault of the settings, logged in with the settings' user; null when the tier has no
        /// PDM integration, PDM is off in the settings, no PDM client is installed or the login
        /// fails.
        /// </summary>
        public static PdmVault GetLoggedInPdmVault(SolidQueueTierE tier)
        {
            Settings settings = Settings.LoadSettings();
            if (!tier.IsPdmIntegrationAvailable() || !settings.PdmEnabled)
            {
                return null;
            }

            PdmVault pdmVault = PdmVault.GetPdmVault();
            if (pdmVault == null)
            {
                return null;
            }

            return pdmVault.LoginEx(settings.PdmUsername, settings.GetPdmPassword(), settings.PdmVaultName, out PdmError _) ? pdmVault : null;
        }

        #endregion

        #region Website

        public static void OpenWebsite()
        {
            Process.Start(new ProcessStartInfo(WebsiteUrl) { UseShellExecute = true });
        }

        #endregion
    }
}
