/*
 * Exports a SWOOD report for the open model by making sure the SWOOD Design add-in is loaded and
 * loading or unloading the SWOOD CAM add-in per the task options. It then calls the SWOOD
 * reporting API, either with a folder built from the custom path parameter or with null for
 * SWOOD's default location. While that call runs, a background monitor polls the open windows and
 * answers or closes SWOOD dialogs and Excel windows so the export is not left waiting for a user.
 * The monitor shares the logger and the overwrite setting with Execute and stops once Execute
 * returns.
 */
using System.ComponentModel;
using PrivaLor.Licensing.Client;

namespace SolidQueue.Tasks {
    [SolidQueueTask("SWOOD Report", "SolidQueue.Tasks.Icons.SWOODReporting-20x20.png", "SWOOD", "This task will export an SWOOD report for models containing SWOOD data. It requires the SWOOD addin to be installed, licensed and configured prior to running the task, however the addin will be automatically loaded if not currently set to active within SolidWorks.", "")]
    public class SWoodReporting : SolidQueueTask {
        #region Constants
        /// <summary>
        /// Parameter IDs used both when registering in the constructor and when reading values in
        /// Execute, so each ID must match in both places or the lookup fails.
        /// </summary>
        private const string _includeCamDataParamId = "IncludeCamData";
        private const string _overwriteExistingReportParamId = "Overwrite";
        private const string _useCustomReportPathParamId = "UseCustomReportPath";
        private const string _reportPathParamId = "ReportPath";
        #endregion
        #region Constructor
        /// <summary>
        /// Registers four parameters whose defaults are: include CAM data on, overwrite on, custom
        /// path off, and the report folder disabled.
        /// </summary>
        public SWoodReporting() : base() {
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_includeCamDataParamId, "Include CAM data", "If checked then ensures SWOOD CAM is loaded and thus CAM data is included in the report. If unchecked then only SWOOD Design will be loaded", true));
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_overwriteExistingReportParamId, "Overwrite existing report", "If checked then overwrites any existing reports", true));
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_useCustomReportPathParamId, "Use Custom Report Path", "If checked then a custom report path is used, otherwise the report is saved if the default location defined by SWOOD", false));
            TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(_reportPathParamId, "Report Path", "The folder in which to export the report (only valid if 'Use Custom Report Path' is checked)", null, null, new List<SpecialVariableItem>() {
                    new (SpecialVariableE.None, ""),
                    new (SpecialVariableE.None, @"\SWOOD Reports")
                }) { Enabled = false });
        }
        #endregion

        #region Overrides
        public override bool RequiresSaveAfterExecution => false;
        /// <summary>
        /// Runs the steps in a fixed order: find and load Design, find CAM, load or unload CAM,
        /// build and validate the path, then export under the dialog monitor; any failed step logs
        /// an error and returns before the export.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger) {
            var addinRegistryKeys = PrivaLor.SolidWorks.SolidWorksAddinRegistryKey.GetInstalledSolidWorksAddins(Microsoft.Win32.RegistryView.Registry64);
            // SingleOrDefault yields null when no add-in title matches, but it throws if more than
            // one installed add-in title starts with this text.
            var designAddinPath = addinRegistryKeys.SingleOrDefault(a => a.Title.StartsWith("SWOOD DESIGN", StringComparison.OrdinalIgnoreCase))?.GetAddinPath();
            if(string.IsNullOrWhiteSpace(designAddinPath) || !File.Exists(designAddinPath)) {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"It appears the SWOOD Design add-in is not installed on this machine"));
                return;
            }

            var swApplication = new PrivaLor.SolidWorks.SolidWorksApplication(file.Sldworks);

            var designError = swApplication.LoadAddIn(designAddinPath);
            // An add-in that is already loaded counts as success, so reruns on a session where
            // SWOOD is active still proceed.
            var designAddinLoaded = designError == SolidWorks.Interop.swconst.swLoadAddinError_e.swLoadAddinError_NoError || designError == SolidWorks.Interop.swconst.swLoadAddinError_e.swApplicationAlreadyLoaded;
            if(!designAddinLoaded) {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to load the SWOOD Design Add-in. Error {designError}"));
                return;
            }

            // The CAM add-in must be found even when CAM data is off, because the else branch
            // below unloads it by this path.
            var camAddinPath = addinRegistryKeys.SingleOrDefault(a => a.Title.StartsWith("SWOOD CAM", StringComparison.OrdinalIgnoreCase))?.GetAddinPath();
            if(string.IsNullOrWhiteSpace(camAddinPath) || !File.Exists(camAddinPath)) {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"It appears the SWOOD CAM add-in is not installed on this machine"));
                return;
            }

            // With CAM data on, CAM is loaded; with it off, CAM is unloaded so that only Design is
            // active when the report is built.
            if(TaskParameters.GetSingleParameter(_includeCamDataParamId).GetValue<bool>()) {
                var camError = swApplication.LoadAddIn(camAddinPath);
                var camAddinLoaded = camError == SolidWorks.Interop.swconst.swLoadAddinError_e.swLoadAddinError_NoError || camError == SolidWorks.Interop.swconst.swLoadAddinError_e.swApplicationAlreadyLoaded;
                if(!camAddinLoaded) {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to load the SWOOD CAM add-in. Error {camError}"));
                    return;
                }
            } else {
                var camAddinUnloaded = swApplication.UnloadAddin(camAddinPath);
                if(!camAddinUnloaded) {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to unload the SWOOD CAM add-in"));
                    return;
                }
            }

            var overrideExisting = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_overwriteExistingReportParamId).Value;
            var useCustomReportPath = TaskParameters.GetParameter<SolidQueueBooleanParameter>(_useCustomReportPathParamId).Value;

            // Special variables are taken from the current model so the folder parameter can
            // expand model-specific values.
            var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);

            string reportPath = string.Empty;
            ValidateSavePathResultE res = default;
            if (useCustomReportPath) {
                reportPath = TaskParameters.GetParameter<SolidQueueFolderBrowserParameter>(_reportPathParamId).GetEvaluatedString(specialVariables);

                // The model's file name is appended to the chosen folder, e.g. folder C:\Out and
                // file Bracket give C:\Out\Bracket.
                reportPath = Path.Combine(reportPath, model.FileName);
                // ValidateSavePath takes the path by ref and may change it; a false result ends
                // the task without exporting.
                if (!ValidateSavePath(ref reportPath, overrideExisting, logger, out res))
                    return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $@"Exporting report to {(useCustomReportPath ? @$"'{reportPath}'" : "the default location defined by SWOOD")}"));
            // The monitor starts before the Reporting call so that dialogs raised during it are
            // handled, and the using declaration keeps it running until Execute returns.
            using var _ = new MonitorSwoodDialogs(new WorkerData(logger, overrideExisting));
            // Passing null instead of a path lets SWOOD write the report to its own default
            // location.
            var result = new EFICAD.SWOOD.Interop.API.CSWOODAPIMgrClass().Reporting(file.Sldworks, (useCustomReportPath ? reportPath : null));

            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"SWOOD returned with code '{result}'"));
            
            // Only a custom path is registered as an export, since with the default location this
            // method never learns where SWOOD wrote the file.
            if (useCustomReportPath)
                DocumentManager.RegisterExportFile(reportPath, this, file.File, logger);
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier) {
            return tier >= SolidQueueTierE.Professional;
        }

        /// <summary>
        /// Blocks on the async licence check, and treats the product as licensed only when a
        /// licence file comes back.
        /// </summary>
        public override bool IsLicensed() {
            var activation = new ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-SWOODReporting").Result;
            return activation.LicenseFile != null;
        }
        #endregion

        /// <summary>
        /// Carries the logger and the overwrite choice into the background worker as its single
        /// argument; a null logger throws at construction.
        /// </summary>
        private class WorkerData {
            public WorkerData(IReportLogger logger, bool overrideReport) {
                OverrideReport = overrideReport;
                Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            }

            public bool OverrideReport { get; }
            public IReportLogger Logger { get; }
        }

        /// <summary>
        /// Starts polling as soon as it is constructed; disposal only requests cancellation, and
        /// the loop ends at its next check of CancellationPending.
        /// </summary>
        private class MonitorSwoodDialogs : IDisposable {
            private readonly BackgroundWorker _worker;

            public MonitorSwoodDialogs(WorkerData workerData) {
                _worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                _worker.DoWork += DoWork;
                _worker.RunWorkerAsync(workerData);
            }
            private void DoWork(object sender, DoWorkEventArgs e) {
                var workerData = (WorkerData)e.Argument;
                // Polls continuously with no delay between passes until cancellation is requested.
                while (!_worker.CancellationPending) {
                    var windows = SystemUtils.GetOpenWindows();
                    
                    // Only windows owned by a sldworks.exe process whose title contains SWOOD are
                    // handled here.
                    foreach(var window in windows.Where(w => w.GetProcessFilePath().EndsWith("sldworks.exe", StringComparison.OrdinalIgnoreCase)).Where(w => w.Title.Contains("SWOOD", StringComparison.OrdinalIgnoreCase))) {
                        var windowMessage = window.GetWindowMessage();

                        var overrideMessage = windowMessage.StartsWith("Export Directory", StringComparison.OrdinalIgnoreCase);
                        // A dialog whose message begins with "Export Directory" is answered with
                        // Yes only when overwrite is on; the click must also succeed for this
                        // branch to be taken.
                        if (overrideMessage && workerData.OverrideReport && window.ClickButton("&Yes"))
                            workerData.Logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Overwriting existing report"));
                        else {
                            if (overrideMessage && workerData.OverrideReport)
                                workerData.Logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to select 'Yes' on SWOOD dialog window"));
                            // Every other matched dialog is closed. For example, with overwrite
                            // off an "Export Directory" dialog is closed and logged as
                            // Information, while any unrelated SWOOD dialog is logged as a
                            // Warning.
                            window.CloseWindow();
                            workerData.Logger.Log(new ReportEntry(overrideMessage ? ReportEntryTypeE.Information : ReportEntryTypeE.Warning, $"Closed SWOOD dialog window '{windowMessage}'"));
                        }
                    }
                    
                    // Excel windows whose message mentions SWOOD are closed as well, so they do
                    // not keep the export waiting.
                    foreach(var window in windows.Where(w => w.GetProcessFilePath().EndsWith("excel.exe", StringComparison.OrdinalIgnoreCase)).Where(w => w.GetWindowMessage().Contains("SWOOD", StringComparison.OrdinalIgnoreCase))) {
                        window.CloseWindow();
                        workerData.Logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Closed SWOOD dialog window '{window.GetWindowMessage()}'"));
                    }
                }
            }

            public void Dispose() {
                _worker.CancelAsync();
            }
        }
    }
}
