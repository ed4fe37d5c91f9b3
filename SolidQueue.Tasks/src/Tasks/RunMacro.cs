using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Model task that runs a SW Macro
    /// </summary>
    [SolidQueueTask("Run Macro", "SolidQueue.Tasks.Icons.RunMacro-20x20.png", ModelCategory,
        "Runs a SolidWorks VBA macro", "")]
    public class RunMacro : SolidQueueTask
    {
        #region Constructeurs et destructeur

        /// <summary>
        /// Constructor, note that all this will be called when the queue is first created too, so don't try and access queue data during construction
        /// </summary>
        public RunMacro()
        {
            SolidQueueOpenFileBrowserParameter macroFileParam = new SolidQueueOpenFileBrowserParameter(_macroFilePathId, "Macro File", "The file path of the macro to run", "SW VBA Macros (*.swp)|*.swp", "Macro File Path");
            TaskParameters.RegisterParameter(macroFileParam);

            TaskParameters.RegisterParameter(new SolidQueueStringParameter(_macroModuleNameId, "Module", "The name of the module in the macro file to run", "Module Name"));

            TaskParameters.RegisterParameter(new SolidQueueStringParameter(_macroProcedureNameId, "Procedure", "The name of the procedure in the macro file to run", "Procedure Name"));
        }

        #endregion

        #region Propriétés et indexeurs

        /// <summary>
        /// Determines if the task is allowed to run when running on a Solid format
        /// </summary>
        public override bool SupportsSolidTask
        {
            get { return true; }
        }

        /// <summary>
        /// Determines if the task supports being run independently across multiple configurations
        /// in the case where a method ignored configurations, then this should return false
        /// </summary>
        public override bool SupportsRunOnAllConfigurations
        {
            get { return true; }
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Run the SW macro
        /// </summary>
        /// <param name="file">File to be processed</param>
        /// <param name="logger">A log to be provided to return information during the run</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Special variables are resolved from the current model so the macro path can contain
            // per-file placeholders.
            SpecialVariables variables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            string macroFile = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_macroFilePathId).GetEvaluatedString(variables);

            // The path is checked after evaluation, so a path built from variables that resolves
            // to nothing here is reported with its evaluated form.
            if (!File.Exists(macroFile))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Macro file was not found: {macroFile}"));
                return;
            }

            string module = TaskParameters.GetParameter<SolidQueueStringParameter>(_macroModuleNameId).Value;
            string procedure = TaskParameters.GetParameter<SolidQueueStringParameter>(_macroProcedureNameId).Value;

            PrivaLor.SolidWorks.SolidWorksApplication sldworksApplication = new PrivaLor.SolidWorks.SolidWorksApplication(file.Sldworks);

            // The monitor must be running before the macro starts, because a debug dialog blocks
            // RunMacro until it is dismissed; disposing it stops the polling once the call
            // returns.
            using (var monitor = new MonitorMacroDialogs())
            {
                // The macro is unloaded after the run so each file starts it fresh.
                bool result = sldworksApplication.RunMacro(macroFile, module, procedure, swRunMacroOption_e.swRunMacroUnloadAfterRun, out swRunMacroError_e error);

                // A closed debug dialog is logged as an error even when RunMacro then reports
                // success.
                if (monitor.ClosedWindow)
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Macro debug dialog window was displayed and closed by clicking 'End' to prevent the queue from halting"));

                if (result)
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Successfully ran '{module}.{procedure}' in macro '{macroFile}'"));
                else
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to run '{module}.{procedure}' in macro '{macroFile}'. Error: {ErrorChecking.GetRunMacroError(error)}"));
            }
        }

        /// <summary>
        /// Determines whether the task is included within a given tier
        /// </summary>
        /// <param name="tier">The tier being queried</param>
        /// <returns></returns>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Standard;
        }

        #endregion

        #region Classes Internes

        /// <summary>
        /// Class to enabled dealing with debug dialogs via a background worker
        /// </summary>
        /// <remarks>This makes te assumption that there are no other copies of SW monitoring and pairing this class would result in a side effect addressing other instances of SW</remarks>
        private class MonitorMacroDialogs : IDisposable
        {
            #region Constructeurs et destructeur

            /// <summary>
            /// Default constructor, starts monitoring for debug dialogs in the background
            /// </summary>
            public MonitorMacroDialogs()
            {
                // Cancellation support is required because Dispose stops the loop through
                // CancelAsync.
                _worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                _worker.DoWork += _worker_DoWork;
                _worker.RunWorkerAsync();
            }

            #endregion

            #region Méthodes

            /// <summary>
            /// Polls without any delay until either a dialog is found or cancellation is requested,
            /// so it keeps a thread busy for the whole macro run.
            /// </summary>
            private void _worker_DoWork(object sender, DoWorkEventArgs e)
            {
                e.Result = false;

                while (!_worker.CancellationPending)
                {
                    // Only windows owned by a process whose path ends in sldworks.exe are
                    // considered, with the title compared exactly.
                    var debugDialogWindow = SystemUtils.GetOpenWindows().Where(w => w.GetProcessFilePath().EndsWith("sldworks.exe", StringComparison.OrdinalIgnoreCase)).ToList().FirstOrDefault(w => w.Title == "Microsoft Visual Basic");

                    if (debugDialogWindow != null)
                    {
                        // Clicking End stops the macro so RunMacro can return; the loop exits
                        // after the first dialog, so a second one appearing later is not handled.
                        debugDialogWindow.ClickButton("End");
                        ClosedWindow = true;
                        return;
                    }
                }
            }

            public void Dispose()
            {
                // Only requests cancellation and does not wait, so the worker can still be
                // finishing its current pass after Dispose returns.
                _worker.CancelAsync();
            }

            #endregion

            #region Propriétés et indexeurs

            /// <summary>
            /// Written from the worker thread and read on the caller's thread after RunMacro
            /// returns.
            /// </summary>
            public bool ClosedWindow { get; private set; }

            #endregion

            #region Champs privés

            private readonly BackgroundWorker _worker;

            #endregion
        }

        #endregion

        #region Champs privés

        private const string _macroFilePathId = "MacroFilePath";
        private const string _macroModuleNameId = "MacroModuleName";
        private const string _macroProcedureNameId = "MacroProcedureName";

        #endregion
    }
}
