/*
 * Holds the shared state for one processing run: the tier, files, tasks, settings, a document
 * manager and the report that gathers results. GetFileProcessingQueue picks the queue type from
 * what the tasks need, and InitialiseTasks wires each task to PDM vault callbacks before
 * processing starts. While work runs, ReportProgress buffers incoming files and report items under
 * a lock and starts a timer. Each tick, BatchUpdateReportLog moves the buffers into the report and
 * refreshes file statuses. QueueCompleted stops the timer, flushes what is left, saves and closes
 * documents, records the outcome and assigns the report to the active project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PrivaLor.SolidWorks.PDM;

namespace SolidQueue
{
    public class SolidQueueFileProcessingQueueData : INotifyPropertyChanged
    {
        /// <summary>
        /// A null or empty files or tasks collection throws ArgumentNullException in both cases,
        /// and a null settings also throws. The timer's Tick is hooked here once; the timer itself
        /// is only started by ReportProgress.
        /// </summary>
        public SolidQueueFileProcessingQueueData(
            SolidQueueTierE tier,
            System.Collections.ObjectModel.ObservableCollection<ISolidQueueProcessingFile> files,
            System.Collections.ObjectModel.ObservableCollection<ISolidQueueTask> tasks,
            Settings settings)
        {
            if (files == null || !files.Any())
            {
                throw new ArgumentNullException(nameof(files));
            }

            if (tasks == null || !tasks.Any())
            {
                throw new ArgumentNullException(nameof(tasks));
            }

            Tier = tier;
            Files = files;
            Tasks = tasks;
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));

            // Ticks call BatchUpdateReportLog, which empties the buffers that ReportProgress
            // fills.
            _timer.Tick += BatchUpdateReportLog;
        }

        public DocumentManager DocumentManager { get; } = new();
        public ISolidQueueReport Report { get; } = new SolidQueueReport("Processing Report", null, null, null);
        public SolidQueueTierE Tier { get; }
        public Settings Settings { get; }
        public System.Collections.ObjectModel.ObservableCollection<ISolidQueueProcessingFile> Files { get; }
        public System.Collections.ObjectModel.ObservableCollection<ISolidQueueTask> Tasks { get; }
        private string _progressLabel = "Initialising";

        // This is refreshed regularly
        private readonly Timer _timer = new() { Interval = (int)TimeSpan.FromSeconds(1.5).TotalMilliseconds };
        /// <summary>
        /// Guards both pending buffers and the timer start and stop, so ReportProgress and
        /// BatchUpdateReportLog never touch the lists at the same time.
        /// </summary>
        private object _processLogLock = new();


        public string ProgressLabel
        {
            get => _progressLabel;
            // SetProperty raises PropertyChanged only when the text actually changes.
            set => SetProperty(ref _progressLabel, value);
        }


        /// <summary>
        /// Files reported through ReportProgress whose export files are still to be copied into the
        /// report on the next flush.
        /// </summary>
        private List<IFile> _filesToProcess = new();
        /// <summary>
        /// Report items waiting to be appended to Report.ReportItems on the next flush.
        /// </summary>
        private List<ISolidQueueReportItem> _reportItemsToProcess = new();

        /// <summary>
        /// The Document Manager queue is chosen only when every task supports Document Manager
        /// execution and none has conditions that require SolidWorks; otherwise the full SolidWorks
        /// queue is used. Tasks is never empty here, because the constructor rejects an empty
        /// collection. The settings argument, not the Settings property, goes to the application
        /// manager factory.
        /// </summary>
        public ISolidQueueFileProcessingQueue GetFileProcessingQueue(Settings settings)
        {
            if (Tasks.All(t => t.SupportsDocumentManagerExecution && !t.ConditionManager.RequiresSolidWorks()))
            {
                return new SolidQueueSolidWorksDocumentManagerFileProcessingQueue(this,
                    () => new SolidWorksDocumentManagerApplicationManager(settings));
            }

            return new SolidQueueSolidWorksFileProcessingQueue(
                this, () => new SolidWorksApplicationManager(settings));
        }

        /// <summary>
        /// Each task is cast to ISolidQueueTaskInternal, so a task that does not implement it
        /// throws InvalidCastException. It receives three callbacks bound to the given vault: can a
        /// file be overwritten, check a file out, and does a path exist in PDM.
        /// </summary>
        public void InitialiseTasks(PdmHelper pdmHelper, PdmVault pdmVault)
        {
            foreach (var task in Tasks)
            {
                ((ISolidQueueTaskInternal)task).InitialiseTask(DocumentManager, (filePath, logger) => pdmHelper.CanFileBeOverwritten(pdmVault, filePath, logger), (filePath, logger) => pdmHelper.CheckoutFile(pdmVault, filePath, logger, null), filePath => PdmHelper.ExistsInPdm(pdmVault, filePath));
            }
        }

        /// <summary>
        /// A file already being processed returns true with no copy made. Otherwise the file is
        /// copied into a folder named "Backup " plus the current time in yyyy-MM-dd HH-mm-ss form,
        /// so backups made within the same second share one folder.
        /// </summary>
        public bool BackupFile(IProcessingFile file, out string error)
        {
            if (file.IsProcessing)
            {
                error = string.Empty;
                return true;
            }

            var folder = new System.IO.DirectoryInfo(System.IO.Path.Combine(Settings.BackupFolder,
                $"Backup {DateTime.Now:yyyy-MM-dd HH-mm-ss}"));
            if (!folder.Exists)
            {
                folder.Create();
            }

            var backupFilePath = System.IO.Path.Combine(folder.FullName,
                System.IO.Path.GetFileName(file.File.FilePath));
            // Starts at 1 so the first renamed copy is "(2)". For example, if the plain name is
            // taken, the loop tries "{FileName} (2){FileExtension}", then "(3)", until a free name
            // is found.
            var copyNumber = 1;

            while (System.IO.File.Exists(backupFilePath))
            {
                copyNumber++;
                backupFilePath = System.IO.Path.Combine(folder.FullName,
                    $"{file.File.FileName} ({copyNumber}){file.File.FileExtension}");
            }

            // Only the copy is inside the try. A copy failure returns false with the exception
            // message in error.
            try
            {
                System.IO.File.Copy(file.File.FilePath, backupFilePath);
            }
            catch (Exception ex)
            {
                error = "Could not create a backup of the file: " + ex.Message;
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Does nothing unless a vault is given and logged in. If PdmCheckInExportedFiles is set,
        /// exported files are first added to the vault where needed and checked in. Then any file a
        /// task checked out that is not in the export list has its check-out undone. Finally every
        /// task's checked-out list is cleared. The undo and clear steps run whatever the check-in
        /// setting is.
        /// </summary>
        public void CheckInExportedFiles(IFile file, PdmVault pdmVault, IReportLogger logger)
        {
            if (pdmVault != null && pdmVault.IsLoggedIn)
            {
                var exportedFiles = DocumentManager.GetExportFiles(file);

                if (Settings.PdmCheckInExportedFiles)
                {
                    foreach (var exportedFile in exportedFiles)
                    {
                        // Skips exported files that are not on disk or whose path resolves to no
                        // vault name.
                        if (!System.IO.File.Exists(exportedFile.FilePath) ||
                            string.IsNullOrEmpty(pdmVault.GetVaultNameFromPath(exportedFile.FilePath,
                                out PdmError pdmError)))
                        {
                            continue;
                        }

                        var pdmFile = pdmVault.GetFileFromPath(exportedFile.FilePath, out PdmFolder folder, out pdmError);

                        if (pdmFile == null)
                        {
                            var directoryName = System.IO.Path.GetDirectoryName(exportedFile.FilePath);
                            var vaultFolder = pdmVault.GetFolderFromPath(directoryName, out pdmError);
                            if (vaultFolder == null)
                            {
                                // A missing folder is created along the whole path from the vault
                                // root.
                                vaultFolder = pdmVault.RootFolder.CreateFolderPath(directoryName, out pdmError);
                            }

                            if (vaultFolder != null)
                            {
                                vaultFolder.AddFile(exportedFile.FilePath, out _, out PdmError addFileError);
                                // Success is judged by looking the file up again after AddFile,
                                // not by AddFile's own result.
                                pdmFile = pdmVault.GetFileFromPath(exportedFile.FilePath, out folder, out pdmError);
                                if (pdmFile != null)
                                {
                                    logger.Log(new ReportEntry(ReportEntryTypeE.Information,
                                        "Added exported file '" + exportedFile.FilePath + "' to PDM vault"));
                                }
                                else
                                {
                                    logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                                        $"Could not add exported file '{exportedFile.FilePath}' to PDM vault: {addFileError}"));
                                }
                            }
                            else
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                                    $"Could not add exported file '{exportedFile.FilePath}' to PDM vault: {pdmError?.ToString() ?? "folder does not exist in vault"}"));
                            }
                        }

                        if (pdmFile != null)
                        {
                            if (pdmFile.UnlockFile(Settings.PdmCheckInComment, out pdmError))
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Information,
                                    "Checked in exported file '" + exportedFile.FilePath + "' to PDM vault"));
                            }
                            else
                            {
                                logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                                    $"Could not check-in exported file '{exportedFile.FilePath}' to PDM vault: {pdmError}"));
                            }
                        }
                    }
                }

                // Except uses the default string comparer, which is case-sensitive, so a path
                // differing only in letter case from its export entry still counts as unexported.
                // It also drops duplicate paths.
                foreach (var filePath in Tasks.SelectMany(t => ((ISolidQueueTaskInternal)t).CheckedOutFiles).ToList()
                             .Except(exportedFiles.Select(f => f.FilePath)).ToList())
                {
                    // File is still checked out, undo check-out
                    if (string.IsNullOrEmpty(pdmVault.GetVaultNameFromPath(filePath, out PdmError pdmError)))
                    {
                        continue;
                    }

                    var pdmFile = pdmVault.GetFileFromPath(filePath, out PdmFolder pdmFolder, out pdmError);
                    // Only files still locked get an undo; files that are already checked in are
                    // left alone.
                    if (pdmFile != null && pdmFile.IsLocked)
                    {
                        if (pdmFile.UndoLockFile(out pdmError))
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Information,
                                "Check-out was undone as '" + filePath +
                                "' was not registered as being successfully exported"));
                        }
                        else
                        {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Error,
                                $"Could not undo check-out for '{filePath}': {pdmError}"));
                        }
                    }
                }

                // Clearing here means the next file starts with empty check-out lists.
                foreach (var task in Tasks)
                {
                    ((ISolidQueueTaskInternal)task).CheckedOutFiles.Clear();
                }
            }
        }

        /// <summary>
        /// Dispatches on the type of e.UserState. An IFile is only buffered for export collection
        /// and returns without starting the timer. Report items and entries are wrapped as needed
        /// and buffered. Any other state is ignored.
        /// </summary>
        public void ReportProgress(ProgressChangedEventArgs e)
        {
            lock (_processLogLock)
            {
                ISolidQueueReportItem reportItemToAdd;

                // Add any new entries to the report log
                switch (e.UserState)
                {
                    case IFile file:
                        _filesToProcess.Add(file);
                        return;
                    // Matched before IReportItem so items already in this form are added unchanged
                    // instead of being wrapped again.
                    case ISolidQueueReportItem emittedReportItem:
                        reportItemToAdd = emittedReportItem;
                        break;
                    case IReportItem reportItem:
                        // The item's File is cast to IBatchFileItem, so a file of another type
                        // throws.
                        reportItemToAdd = new SolidQueueReportItem(reportItem.ReportEntry, (IBatchFileItem)reportItem.File,
                            null, null);
                        break;
                    case IReportEntry reportEntry:
                        reportItemToAdd = new SolidQueueReportItem(reportEntry, null, null, null);
                        break;
                    default:
                        return;
                }

                // Progress entries also update ProgressLabel at once, as well as going into the
                // report.
                if (((IReportItem)reportItemToAdd).ReportEntry.ReportEntryType == ReportEntryTypeE.Progress)
                {
                    ProgressLabel = ((IReportItem)reportItemToAdd).ReportEntry.Message;
                }

                _reportItemsToProcess.Add(reportItemToAdd);

                // Restart the check to update the report log
                if (!_timer.Enabled)
                {
                    // The timer is started only if it is stopped, and each flush stops it again. A
                    // burst of reports therefore leads to one flush about 1.5 s later.
                    _timer.Start();
                }
            }
        }

        public void QueueCompleted(RunWorkerCompletedEventArgs e, Action<int> setProgressPercentage)
        {
            // Stopping the timer first keeps a later tick from running after the final flush
            // below.
            _timer.Stop();

            // Now the queue has completed, add any remaining entries to the report log
            BatchUpdateReportLog(null, null);


            // Entries logged while closing documents go straight into the report, not into the
            // buffers, because the last flush has already run.
            var closeLogger = new ReportLogger(reportEntry => { Report.ReportItems.Add(new SolidQueueReportItem(reportEntry, null, null, null)); });

            DocumentManager.SaveAndCloseAllDocuments(closeLogger);

            Report.Documents.AddRange(DocumentManager.Documents);

            // An error takes precedence over cancellation. Cancelled sets the percentage to 0,
            // success sets it to 100, and an error leaves it as it was. setProgressPercentage may
            // be null.
            if (e.Error != null)
            {
                var reportItem =
                    new SolidQueueReportItem(
                        new ReportEntry(ReportEntryTypeE.Error, "An error occurred: " + e.Error.Message), null, null, null);
                ProgressLabel = "An error occurred during processing";
                Report.ReportItems.Add(reportItem);
            }
            else if (e.Cancelled)
            {
                ProgressLabel = "Processing was cancelled by the user";
                setProgressPercentage?.Invoke(0);
            }
            else
            {
                setProgressPercentage?.Invoke(100);
            }

            API.ActiveProject.Report = Report;
        }


        /// <summary>
        /// Returns false with a warning when no task supports any document type that the file's
        /// extension maps to.
        /// </summary>
        internal bool PreCheckoutPreProcessFile(IProcessingFile file, IReportItemLogger logger)
        {
            var solidQueueFile = (IBatchFileItem)file.File;
            var possibleDocumentTypes = Constants.GetDocumentTypes(file.File.FileExtension);

            if (!Tasks.Any(t => t.SupportedDocumentTypes.Any(type => possibleDocumentTypes.Contains(type))))
            {
                logger.Log(new ReportItem(
                    new ReportEntry(ReportEntryTypeE.Warning,
                        "There are no tasks in the queue that run on this type of model, the file will therefore not be processed"),
                    solidQueueFile));
                return false;
            }

            // Pre-open conditions are checked only for tiers with conditions (Professional and up). Any stops at the
            // first passing task, so later tasks log no condition results. Each logged item is
            // tagged with the file and the task that produced it.
            if (Tier >= SolidQueueTierE.Professional && !Tasks.Any(t => t.ConditionManager.PreOpenIsMatch(file.File,
                    SpecialVariablesNonModelData.GetSpecialVariablesNonModelData(file.File),
                    new SolidQueueReportItemLogger(reportItem =>
                    {
                        logger.Log(new SolidQueueReportItem(reportItem.ReportEntry, solidQueueFile, t,
                            reportItem.Condition));
                    }))))
            {
                logger.Log(new ReportItem(
                    new ReportEntry(ReportEntryTypeE.Warning,
                        "There are no tasks that pass all file pre-open conditions for this model, the file will therefore not be processed"),
                    solidQueueFile));
                return false;
            }

            return true;
        }

        /// <summary>
        /// When the file is not already being processed, a failed backup is logged as an error and
        /// false is returned.
        /// </summary>
        internal bool PreProcessFile(IProcessingFile file, IReportLogger logger)
        {
            // Create backup if set
            if (!file.IsProcessing)
            {
                if (!BackupFile(file, out string error))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, error));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stops the timer so it does not tick again until ReportProgress restarts it. It collects
        /// the export files of each buffered file, moves buffered items into the report, and clears
        /// both buffers. It then refreshes the status of every file not currently processing from
        /// the updated report.
        /// </summary>
        private void BatchUpdateReportLog(object sender, EventArgs e)
        {
            lock (_processLogLock)
            {
                _timer.Stop();

                foreach (var file in _filesToProcess)
                {
                    var exportedFiles = DocumentManager.GetExportFiles(file);
                    Report.ExportFiles.AddRange(exportedFiles);
                }

                _filesToProcess.Clear();

                Report.ReportItems.AddRange(_reportItemsToProcess);
                _reportItemsToProcess.Clear();

                foreach (var file in Files)
                {
                    if (!file.IsProcessing)
                    {
                        file.UpdateStatus(Report);
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new(propertyName));
        }

        /// <summary>
        /// Uses the default equality comparer, so equal strings compare by value. An unchanged
        /// value returns false and raises no event.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }
    }
}
