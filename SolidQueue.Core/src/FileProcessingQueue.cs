using PrivaLor.SolidWorks.PDM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace SolidQueue
{
    /// <summary>
    /// Runs queued files through one application on a background worker. The order is:
    /// initialisation, PDM login when enabled, PdmInitialised (always, the vault may be null), the
    /// application start, ApplicationInitialised, then each file in turn, and at the end the
    /// application is closed when the settings say so. Queue lines are reported as IReportEntry,
    /// file lines as IReportItem, and a finished file as its IFile.
    /// </summary>
    public abstract class FileProcessingQueue<TManager, TApp> : BackgroundWorkerWrapper, IFileProcessingQueue
        where TManager : IApplicationManager<TApp>
    {
        #region Members

        /// <summary>
        /// Read once ApplicationInitialised has run, so a subclass may reorder or replace it there.
        /// </summary>
        protected List<IProcessingFile> _files;

        private readonly Func<TManager> _applicationManagerCreator;
        private readonly ManualResetEventSlim _resumeEvent = new ManualResetEventSlim(true);
        private volatile bool _pauseRequested;
        private volatile bool _isPaused;
        private volatile bool _applicationClosed;

        #endregion Members

        #region Constructors

        public FileProcessingQueue(
            IEnumerable<IProcessingFile> files,
            Func<TManager> applicationManagerCreator,
            IFileProcessingQueueSettings fileProcessingSettings,
            IPdmSettings pdmSettings)
            : base(reportProgress: true, supportCancellation: true)
        {
            _files = files?.ToList() ?? throw new ArgumentNullException(nameof(files));
            _applicationManagerCreator = applicationManagerCreator ?? throw new ArgumentNullException(nameof(applicationManagerCreator));
            FileProcessingSettings = fileProcessingSettings ?? throw new ArgumentNullException(nameof(fileProcessingSettings));
            PdmSettings = pdmSettings ?? throw new ArgumentNullException(nameof(pdmSettings));
        }

        #endregion Constructors

        #region Properties

        public IEnumerable<IProcessingFile> Files => _files;

        public IFileProcessingQueueSettings FileProcessingSettings { get; }

        public IPdmSettings PdmSettings { get; }

        /// <summary>
        /// True only while the worker waits between two files.
        /// </summary>
        public bool IsPaused => _isPaused;

        public bool PauseRequested => _pauseRequested;

        /// <summary>
        /// False again by the time QueueCompleted runs.
        /// </summary>
        public bool IsRunning => BackgroundWorker.IsBusy;

        public int ProgressPercentage { get; protected set; }

        protected PdmHelper PdmHelper { get; } = new PdmHelper();

        #endregion Properties

        #region Pause

        /// <summary>
        /// The file being processed is finished first; the queue then waits until Resume or
        /// Cancel.
        /// </summary>
        public void Pause()
        {
            if (!IsRunning)
            {
                return;
            }

            _resumeEvent.Reset();
            _pauseRequested = true;
        }

        public void Resume()
        {
            _pauseRequested = false;
            _resumeEvent.Set();
        }

        /// <summary>
        /// Returns false when the queue was cancelled during the pause.
        /// </summary>
        private bool WaitWhilePaused(Func<bool> cancellationPending)
        {
            if (!_pauseRequested)
            {
                return true;
            }

            _isPaused = true;

            // Polled so that a cancel, which does not touch the event, also ends the wait.
            while (_pauseRequested && !cancellationPending())
            {
                _resumeEvent.Wait(100);
            }

            _isPaused = false;
            return !cancellationPending();
        }

        #endregion Pause

        #region Virtual hooks

        /// <summary>
        /// Runs before the vault and the application; false stops the queue.
        /// </summary>
        protected virtual bool Initialisation(IReportLogger logger) => true;

        /// <summary>
        /// Always called, with null when PDM is disabled; false stops the queue.
        /// </summary>
        protected virtual bool PdmInitialised(PdmVault pdmVault, IReportLogger logger) => true;

        /// <summary>
        /// Called once after the first start of the application; false stops the queue.
        /// </summary>
        protected virtual bool ApplicationInitialised(TApp application, IReportLogger logger) => true;

        /// <summary>
        /// Decides before any check-out whether the file is processed at all.
        /// </summary>
        protected virtual bool PreCheckoutPreProcessFile(IProcessingFile file, IReportItemLogger logger) => true;

        /// <summary>
        /// Called before each attempt; IsProcessing is still false before the first one. False
        /// skips the file without further attempts.
        /// </summary>
        protected virtual bool PreProcessFile(IProcessingFile file, IReportLogger logger) => true;

        /// <summary>
        /// A file that will be saved is checked out of PDM before it is processed.
        /// </summary>
        protected virtual bool RequiresSaveAfterProcessing(IFile file, IReportLogger logger) => true;

        protected abstract void ProcessFile(TApp application, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved);

        /// <summary>
        /// Called for every file that passed the pre-checkout checks, before the queue checks it in.
        /// </summary>
        protected virtual void PostProcessFile(IFile file, PdmVault pdmVault, bool processedSuccessfully, bool fileSaved, bool fileWasCheckedOutOfPdm, IReportLogger logger)
        {
        }

        protected virtual bool CanApplicationBeClosedAfterProcessing(TApp application, out string reason)
        {
            reason = string.Empty;
            return true;
        }

        protected virtual void QueueCompleted(RunWorkerCompletedEventArgs e)
        {
        }

        #endregion Virtual hooks

        #region BackgroundWorkerWrapper

        protected sealed override void DoWork(DoWorkEventArgs e, ReportProgressAction reportProgress, Func<bool> cancellationPending)
        {
            IReportLogger logger = new ReportLogger(entry => reportProgress(ProgressPercentage, entry));
            ProgressPercentage = 0;
            _applicationClosed = false;

            logger.Log(new ReportEntry(ReportEntryTypeE.Progress, "Initialising"));
            if (!Initialisation(logger))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Initialisation failed, no files were processed"));
                return;
            }

            PdmVault pdmVault = null;
            if (PdmSettings.PdmEnabled && !LoginToPdm(logger, out pdmVault))
            {
                return;
            }

            if (!PdmInitialised(pdmVault, logger))
            {
                return;
            }

            TManager applicationManager = _applicationManagerCreator();
            applicationManager.ApplicationClosed += ApplicationManager_ApplicationClosed;

            try
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Progress, "Starting the application"));
                if (!applicationManager.StartApp(out string errorMessage))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to start {applicationManager.GetApplicationInformation()}: {errorMessage}"));
                    return;
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"{applicationManager.GetApplicationInformation()} started"));

                if (!ApplicationInitialised(applicationManager.Application, logger))
                {
                    return;
                }

                ProcessFiles(applicationManager, pdmVault, logger, reportProgress, cancellationPending);

                if (cancellationPending())
                {
                    e.Cancel = true;
                    logger.Log(new ReportEntry(ReportEntryTypeE.Progress, "Processing cancelled"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Progress, "Processing completed"));
                }

                CloseApplication(applicationManager, logger);
            }
            finally
            {
                applicationManager.ApplicationClosed -= ApplicationManager_ApplicationClosed;
                applicationManager.Dispose();
                Resume();
            }
        }

        protected sealed override void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            QueueCompleted(e);
        }

        #endregion BackgroundWorkerWrapper

        #region Processing

        private void ProcessFiles(TManager applicationManager, PdmVault pdmVault, IReportLogger logger, ReportProgressAction reportProgress, Func<bool> cancellationPending)
        {
            List<IProcessingFile> files = _files.ToList();
            int maxAttempts = Math.Max(1, FileProcessingSettings.MaxAttemptsPerModel);
            int filesSinceRestart = 0;

            for (int i = 0; i < files.Count; i++)
            {
                if (cancellationPending() || !WaitWhilePaused(cancellationPending))
                {
                    return;
                }

                // Checked before a file rather than after one, so no restart follows the last file.
                // Zero files between restarts means never.
                if (FileProcessingSettings.FilesBetweenRestart > 0 && filesSinceRestart >= FileProcessingSettings.FilesBetweenRestart)
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Progress, $"Restarting {applicationManager.GetApplicationInformation()} after {filesSinceRestart} files"));
                    applicationManager.Restart();
                    filesSinceRestart = 0;
                }

                IFile file = files[i].File;
                logger.Log(new ReportEntry(ReportEntryTypeE.Progress, $"Processing '{file.FileName}{file.FileExtension}' ({i + 1} / {files.Count})"));

                if (ProcessQueuedFile(applicationManager, files[i], pdmVault, reportProgress, maxAttempts))
                {
                    filesSinceRestart++;
                }

                ProgressPercentage = (int)((i + 1) * 100.0 / files.Count);
                reportProgress(ProgressPercentage, file);
            }
        }

        /// <summary>
        /// Returns false when the file was skipped before reaching the application. The application
        /// is restarted before a further attempt after an exception or after it closed on its own.
        /// </summary>
        private bool ProcessQueuedFile(TManager applicationManager, IProcessingFile processingFile, PdmVault pdmVault, ReportProgressAction reportProgress, int maxAttempts)
        {
            IFile file = processingFile.File;
            IReportLogger fileLogger = new ReportLogger(entry => reportProgress(ProgressPercentage, new ReportItem(entry, file)));
            IReportItemLogger itemLogger = new ReportItemLogger(item => reportProgress(ProgressPercentage, item));

            if (!PreCheckoutPreProcessFile(processingFile, itemLogger))
            {
                return false;
            }

            bool readOnly = FileProcessingSettings.OpenFilesReadOnly;
            bool checkedOut = false;
            if (!readOnly && RequiresSaveAfterProcessing(file, fileLogger))
            {
                CheckOutFileResult checkOutResult = PdmHelper.CheckoutFile(pdmVault, file.FilePath, fileLogger, null);
                if (!checkOutResult.ProcessedSuccessfully)
                {
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, "The file was not processed as it could not be checked out of PDM"));
                    return false;
                }

                checkedOut = checkOutResult.CheckedOutOfPdm;
            }

            bool preProcessed = true;
            bool processedSuccessfully = false;
            bool fileSaved = false;

            for (int attempt = 1; attempt <= maxAttempts && !processedSuccessfully; attempt++)
            {
                if (!applicationManager.IsRunning)
                {
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"{applicationManager.GetApplicationInformation()} is not running and will be restarted"));
                    applicationManager.Restart();
                }

                if (!PreProcessFile(processingFile, fileLogger))
                {
                    preProcessed = false;
                    break;
                }

                // Stays set across attempts, so PreProcessFile can tell a retry from the first try.
                processingFile.IsProcessing = true;
                _applicationClosed = false;

                try
                {
                    ProcessFile(applicationManager.Application, file, readOnly, fileLogger, out fileSaved);
                    processedSuccessfully = !_applicationClosed;

                    if (!processedSuccessfully)
                    {
                        fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Attempt {attempt} of {maxAttempts} failed: the application closed during processing"));
                    }
                }
                catch (Exception ex)
                {
                    fileSaved = false;
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Attempt {attempt} of {maxAttempts} failed: {ex.Message}"));
                }

                if (!processedSuccessfully && attempt < maxAttempts)
                {
                    fileLogger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Restarting {applicationManager.GetApplicationInformation()} before the next attempt"));
                    applicationManager.Restart();
                }
            }

            if (preProcessed && !processedSuccessfully)
            {
                fileLogger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The file could not be processed in {maxAttempts} attempt(s)"));
            }

            processingFile.IsProcessing = false;

            PostProcessFile(file, pdmVault, processedSuccessfully, fileSaved, checkedOut, fileLogger);

            if (checkedOut)
            {
                CheckInFile(pdmVault, file.FilePath, fileSaved, fileLogger);
            }

            return true;
        }

        /// <summary>
        /// Kills the application when the settings ask for it to be closed and the subclass agrees;
        /// otherwise it is left running and only no longer watched.
        /// </summary>
        private void CloseApplication(TManager applicationManager, IReportLogger logger)
        {
            if (!FileProcessingSettings.CloseApplicationAfterProcessing || !applicationManager.IsRunning)
            {
                applicationManager.CloseApp();
                return;
            }

            if (!CanApplicationBeClosedAfterProcessing(applicationManager.Application, out string reason))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, reason));
                applicationManager.CloseApp();
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Closing {applicationManager.GetApplicationInformation()}"));
            applicationManager.KillProcess();
        }

        /// <summary>
        /// The queue's own kills (restarts, the close at the end) are UserCalled and no failure.
        /// </summary>
        private void ApplicationManager_ApplicationClosed(object sender, ApplicationClosedEventArgs e)
        {
            if (e.Reason != ApplicationClosedReason.UserCalled)
            {
                _applicationClosed = true;
            }
        }

        #endregion Processing

        #region PDM

        private bool LoginToPdm(IReportLogger logger, out PdmVault pdmVault)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Progress, $"Logging in to PDM vault '{PdmSettings.PdmVaultName}'"));

            pdmVault = PdmVault.GetPdmVault();
            if (pdmVault == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "PDM is enabled in the settings, but no PDM client is installed on this machine"));
                return false;
            }

            if (!pdmVault.LoginEx(PdmSettings.PdmUsername, PdmSettings.GetPdmPassword(), PdmSettings.PdmVaultName, out PdmError pdmError))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to log in to PDM vault '{PdmSettings.PdmVaultName}' as '{PdmSettings.PdmUsername}': {pdmError}"));
                pdmVault = null;
                return false;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.PDM, $"Logged in to PDM vault '{PdmSettings.PdmVaultName}' as '{PdmSettings.PdmUsername}'"));
            return true;
        }

        /// <summary>
        /// A saved file is checked in with the settings' comment when check-in is on, or stays
        /// checked out when it is off; a file that was not saved has its check-out undone.
        /// </summary>
        private void CheckInFile(PdmVault pdmVault, string filePath, bool fileSaved, IReportLogger logger)
        {
            if (fileSaved && !PdmSettings.PdmCheckIn)
            {
                return;
            }

            PdmFile pdmFile = pdmVault.GetFileFromPath(filePath, out PdmFolder _, out PdmError pdmError);
            if (pdmFile == null)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to find '{filePath}' in the PDM vault to check it in: {pdmError}"));
                return;
            }

            if (fileSaved)
            {
                if (pdmFile.UnlockFile(PdmSettings.PdmCheckInComment, out pdmError))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.PDM, $"Checked in '{filePath}'"));
                }
                else
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to check in '{filePath}': {pdmError}"));
                }
            }
            else if (pdmFile.UndoLockFile(out pdmError))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.PDM, $"Check-out of '{filePath}' was undone as the file was not saved"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to undo the check-out of '{filePath}': {pdmError}"));
            }
        }

        #endregion PDM
    }
}
