/*
 * Rebuilds the SolidCAM data of a part or assembly: it finds and loads the SolidCAM add-in and
 * connects to the SolidCAM API. It then synchronises the CAM part, optionally calculates every
 * operation while suppressing those that fail, and optionally generates G-code. A separate
 * monitor, tied to the SolidCAM process ID, closes any SolidCAM window that has stayed open for
 * more than three seconds, and it runs until Execute returns. The parameter events link the two
 * options so that G-code generation always has calculation turned on.
 */
using System.ComponentModel;
using PrivaLor.Licensing.Client;

namespace SolidQueue.Tasks {
    [SolidQueueTask("SolidCAM Rebuild", "SolidQueue.Tasks.Icons.SolidCAM-20x20.png", "SolidCAM", "Performs a SolidCAM rebuild and generates G Code files. It requires the SolidCAM add-in to be installed and licensed prior to running the task, the addin will be automatically loaded if not currently set to active within SolidWorks ", "")]
    public class SolidCamRebuild : SolidQueueTask {
        #region Constants
        /// <summary>
        /// Internal IDs shared by parameter registration, the parameter events and Execute.
        /// </summary>
        internal const string SYNCHRONISE_PARAM_ID = "Synchronise";
        internal const string CALCULATE_OPERATIONS_PARAM_ID = "CalculateOperations";
        internal const string GENERATE_GCODE_PARAM_ID = "GenerateGCode";
        #endregion

        #region Constructor
        /// <summary>
        /// The Synchronise option is registered checked and disabled, so users see it but cannot
        /// change it.
        /// </summary>
        public SolidCamRebuild() : base() {
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(SYNCHRONISE_PARAM_ID, SYNCHRONISE_PARAM_ID, "The SolidCAM data will be synchronised with the model data", true) { Enabled = false });
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(CALCULATE_OPERATIONS_PARAM_ID, "Calculate Operations", "If checked all operations will be calculate, those which cannot be calculated (for example they reference geometry that no longer exists) will be suppressed", true));
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(GENERATE_GCODE_PARAM_ID, "Generate G-code", "If checked then any existing file will be overwritten", true));
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The task is offered for parts and assemblies only.
        /// </summary>
        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes => new() { SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART, SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY };

        public override bool SupportsSolidTask => true;

        /// <summary>
        /// Keeps the two options consistent: whenever G-code is on, Calculate Operations is forced
        /// on and locked; the initial call applies this to the values already loaded.
        /// </summary>
        protected override void RegisterParameterEvents() {
            var calculateOperationsParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(CALCULATE_OPERATIONS_PARAM_ID);
            var generateGCodeParam = TaskParameters.GetParameter<SolidQueueBooleanParameter>(GENERATE_GCODE_PARAM_ID);
            
            generateGCodeParam.ValueChanged += (sender, newValue) => UpdateRowOptions();
            UpdateRowOptions();
            // For example, checking Generate G-code with Calculate Operations off sets it to true
            // and disables it, while unchecking G-code re-enables it and keeps its current value.
            void UpdateRowOptions() {
                calculateOperationsParam.Enabled = !generateGCodeParam.Value;
                if (generateGCodeParam.Value)
                    calculateOperationsParam.Value = true;
            }
        }

        public override void Execute(SwProcessingFile file, IReportLogger logger) {
            var swApplication = new PrivaLor.SolidWorks.SolidWorksApplication(file.Sldworks);
            var model = new PrivaLor.SolidWorks.Model(file.ModelDoc);

            var calculateOperations = TaskParameters.GetParameter<SolidQueueBooleanParameter>(CALCULATE_OPERATIONS_PARAM_ID).Value;
            var generateGCode = TaskParameters.GetParameter<SolidQueueBooleanParameter>(GENERATE_GCODE_PARAM_ID).Value;

            var addinRegistryKeys = PrivaLor.SolidWorks.SolidWorksAddinRegistryKey.GetInstalledSolidWorksAddins(Microsoft.Win32.RegistryView.Registry64);
            // The add-in is chosen by a title beginning with "SolidCAM2023"; more than one match
            // makes SingleOrDefault throw.
            var addinPath = addinRegistryKeys.SingleOrDefault(a => a.Title.StartsWith("SolidCAM2023", StringComparison.OrdinalIgnoreCase))?.GetAddinPath();
            if(string.IsNullOrWhiteSpace(addinPath) || !File.Exists(addinPath)) {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"It appears the SolidCAM add-in is not installed on this machine"));
                return;
            }

            var error = swApplication.LoadAddIn(addinPath);
            // A load that reports the add-in as already loaded is treated the same as a fresh
            // load.
            var result = error == SolidWorks.Interop.swconst.swLoadAddinError_e.swLoadAddinError_NoError || error == SolidWorks.Interop.swconst.swLoadAddinError_e.swApplicationAlreadyLoaded;
            if (!result) {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to load the SolidCAM Add-in. Error {error}"));
                return;
            }

            var launcher = new Interop.SolidCAM2Lib.LauncherClass();
            // The launcher connects to the SolidCAM instance running inside the CAD session; a
            // result that is not an IApplication ends the task.
            var camApp = launcher.LaunchFromCAD() as Interop.SolidCAM2Lib.IApplication;
            if (camApp == null){
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to connect to SolidCAM API"));
                return;
            }

            // A null Part means the open document carries no SolidCAM data, so there is nothing to
            // rebuild.
            Interop.SolidCAM2Lib.IPart camPart = camApp.Part as Interop.SolidCAM2Lib.IPart;
            if(camPart == null){
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"This is not a SolidCAM part"));
                return;
            }

            var processId = camApp.pid;
            // The monitor only watches windows of this process ID and is disposed when Execute
            // returns, including through the finally path.
            using var _ = new MonitorSolidCamDialogs(logger, processId);
            
            // The current CommandInProgress value is saved, and the finally block restores it, so
            // the application is left as it was found even after an exception.
            var originalCommandInProgress = swApplication.CommandInProgress;
            swApplication.CommandInProgress = false;
            try {
                // The logged values are the negation of what each SolidCAM call returns.
                var result1 = !camPart.CheckSynchronization();
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Check Synchronize: {result1}"));

                var result2 = !camPart.Synchronize();
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Synchronize: {result2}"));

                // This return happens inside try, so the finally block still restores the flag and
                // closes the CAM part.
                if(!calculateOperations) return;
                
                var camOperations = camPart.Operations as Interop.SolidCAM2Lib.IOperations;
                // Operations are indexed from 0 to Count-1, and items that are not IOperation are
                // skipped.
                for(int i=0; i < camOperations.Count; i++) {
                    var camOperation = camOperations.Item(i) as Interop.SolidCAM2Lib.IOperation;

                    if(camOperation != null) {
                        // Each operation is calculated and then checked through Calculated; a
                        // failure does not stop the loop, and the operation is suppressed so it is
                        // left out of later output.
                        camOperation.Calculate(true);
                        var operationName = camOperation.Name;
                        if(camOperation.Calculated)
                            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Operation '{operationName}' was calculated successfully"));
                        else {
                            logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Operation '{operationName}' failed to calculate and will be suppressed"));
                            camOperation.Suppressed = true;
                        }
                    }
                }

                // G-code is generated once for the whole operations collection, after every
                // operation has been calculated or suppressed.
                if(generateGCode) {
                    var result3 = !camOperations.GenerateGCode();
                    logger.Log(new ReportEntry(ReportEntryTypeE.Log, $"Generate G Code: {result3}"));
                }
            } catch(Exception e) {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, e.Message));
            } finally {
                // The CAM part is closed with false on every path through the try block, including
                // the early return.
                swApplication.CommandInProgress = originalCommandInProgress;
                
                if(camPart != null)
                    camPart.Close2(false);   
            }
        }

        /// <summary>
        /// The task needs the Professional tier or higher and also a valid licence, which is
        /// checked through a blocking call.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) {
            return tier >= SolidQueueTierE.Professional && IsLicensed();
        }

        /// <summary>
        /// Counts as licensed only when the licence check returns a licence file.
        /// </summary>
        public override bool IsLicensed() {
            var activation = new ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-SolidCAMRebuild").Result;
            return activation.LicenseFile != null;
        }
        #endregion
    }

    /// <summary>
    /// Runs a background worker from construction until Dispose and closes SolidCAM windows of one
    /// process that stay open too long.
    /// </summary>
    class MonitorSolidCamDialogs : IDisposable {
        private readonly BackgroundWorker _worker;
        public MonitorSolidCamDialogs(IReportLogger logger, int processId) {
            _worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            _worker.DoWork += DoWork;
            _worker.RunWorkerAsync(new WorkData(logger, processId));
        }
        
        private void DoWork(object sender, DoWorkEventArgs e) {
            var data = (WorkData)e.Argument;
            // Records when each window handle was first seen, so the age of each window is
            // measured across polling passes.
            var dialogWindowTimings = new Dictionary<IntPtr, DateTime>();
            while(!_worker.CancellationPending) {
                // Keeps only windows of the SolidCAM process whose title starts with "SolidCAM".
                var windows = SystemUtils.GetOpenWindows().Where(w => w.GetProcessId() == data.ProcessId).ToList().Where(w=>w.Title.StartsWith("SolidCAM", StringComparison.OrdinalIgnoreCase)).ToList();
                foreach(var window in windows) {
                    // The first sighting only records a timestamp. A window first seen at t=0 is
                    // closed on the first pass after t=3s, and it is closed again and logged on
                    // each later pass while it stays open.
                    if(!dialogWindowTimings.ContainsKey(window.Handle))
                        dialogWindowTimings.Add(window.Handle, DateTime.Now);
                    else if((DateTime.Now - dialogWindowTimings[window.Handle]).TotalSeconds > 3) {
                        var message = window.GetWindowMessage();
                        data.Logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Closed SolidCAM dialog window as displayed for >3 seconds '{message}'"));
                        window.CloseWindow();
                    }
                }
            }
        }
        /// <summary>
        /// Only requests cancellation, and the worker stops at its next loop check.
        /// </summary>
        public void Dispose() {
            _worker?.CancelAsync();
        }

        /// <summary>
        /// Bundles the logger and process ID into the single argument passed to RunWorkerAsync.
        /// </summary>
        private class WorkData {
            public WorkData(IReportLogger logger, int processId) {
                Logger = logger;
                ProcessId = processId;
            }

            public IReportLogger Logger { get; }
            public int ProcessId { get; }
        }
    }
}
