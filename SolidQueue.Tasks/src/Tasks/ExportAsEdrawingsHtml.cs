/*
 * Exports the part or assembly as an eDrawings HTML file by hosting an eDrawings viewer control on
 * a hidden, minimized form that runs on its own STA thread. Execute queues the configurations to
 * export, then blocks until that thread ends. ExportNext takes one configuration at a time from
 * the queue. It shows and saves that configuration, resolves the .html path and reopens the file
 * in the viewer. The viewer's load and save events then save the HTML and call ExportNext again,
 * until an empty queue closes the form. After that, Execute restores the configuration that was
 * active at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolidQueue;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using EModelView;
using PrivaLor.Licensing.Client;

namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Export as eDrawings HTML",
               image: "SolidQueue.Tasks.Icons.eDrawings-20x20.png",
               category: "Model",
               description: "Exports the model as an eDrawings HTML file for display on the web.")]
    public class ExportAsEdrawingsHtml : SolidQueueTask
    {
        /// <summary>
        /// These parameter ids are used both to register the parameters and to look them up again
        /// in ValidateSavePath, so each pair must stay identical.
        /// </summary>
        internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
        internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";

        public ExportAsEdrawingsHtml() : base()
        {
            // By default the export folder resolves to the folder of the file being processed.
            this.TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(SAVE_DIRECTORY_PATH_PARAM_ID,
                                                                                        "Export Folder",
                                                                                        "The folder to export the file to",
                                                                                        null,
                                                                                        null,
                                                                                        new List<SpecialVariableItem>()
                                                                                        {
                                                                                            new SpecialVariableItem(SpecialVariableE.FileDirectory, "")
                                                                                        }));

            // The default name joins the file name, " (", the active configuration name and ")",
            // so a file "Bracket" in configuration "Default" gives "Bracket (Default)", and
            // ValidateSavePath then adds ".html".
            this.TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SAVE_FILE_NAME_PARAM_ID,
                                                                                        "Export File Name",
                                                                                        "The file name to export the file as",
                                                                                        null,
                                                                                        new List<SpecialVariableItem>()
                                                                                        {
                                                                                            new SpecialVariableItem(SpecialVariableE.FileName, ""),
                                                                                            new SpecialVariableItem(SpecialVariableE.None, " ("),
                                                                                            new SpecialVariableItem(SpecialVariableE.ActiveConfigurationName, ""),
                                                                                            new SpecialVariableItem(SpecialVariableE.None, ")")
                                                                                        })
            { AllowUniqueNumber = true });

            // Defaults to false, so an existing export file is not replaced unless the user checks
            // this.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID,
                                                                                OVERWRITE_PARAM_ID,
                                                                                "If checked then any existing file will be overwritten",
                                                                                false));
        }

        /// <summary>
        /// Only parts and assemblies are accepted, and each read of this property returns a new
        /// list.
        /// </summary>
        public override List<swDocumentTypes_e> SupportedDocumentTypes
        {
            get
            {
                return new List<swDocumentTypes_e>()
                { 
                    swDocumentTypes_e.swDocASSEMBLY,
                    swDocumentTypes_e.swDocPART 
                };
            }
        }

        public override bool SupportsSolidTask => true;

        public override bool RequiresSaveAfterExecution => true;

        public override bool SupportsRunOnAllConfigurations => true;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var model = new Model(file.ModelDoc);

            string filePath = model.FilePath;
            // Captured before any export so the model can be put back into this configuration once
            // the export thread has finished.
            string currentConfigurationName = model.ConfigurationManager.ActiveConfiguration.Name;

            // Setup the list of configurations to process
            ConfigurationsToExport = new List<string>() { currentConfigurationName };

            // eDrawings can't run on an MTA thread as it uses OLE so the EModelViewControl can render it's UI, therefore we need to create a thread to display this UI, and we need to set it as an STA thread, otherwise we will get an 'OleInitialize() has not been called' exception
            var thread = new Thread(() =>
            {
                // Create the host of the EModelViewControl which is used to interact with eDrawings (this includes loading and saving the HTML file)
                var host = new EDrawingsHost();
                // All four viewer events are wired before the first ExportNext call opens a
                // document, so that no load or save notification is missed.
                host.ControlLoaded += modelViewControl =>
                {
                    modelViewControl.OnFinishedLoadingDocument += loadedFilePath =>
                    {
                        // The load of the reopened file finishing is what triggers the HTML save
                        // for the current configuration.
                        ProcessFile(modelViewControl);
                    };

                    modelViewControl.OnFailedLoadingDocument += (failedFilePath, errorCode, errorString) =>
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to load the file when saved in configuration '{CurrentConfigurationToExport}' in eDrawings, it will not be exported"));
                        // A load failure logs a warning and moves on, so one bad configuration
                        // does not stop the rest.
                        ExportNext(modelViewControl, model, failedFilePath, logger);
                    };

                    modelViewControl.OnFinishedSavingDocument += () =>
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Saved the file '{SaveFilePath}' in configuration '{CurrentConfigurationToExport}' successfully"));
                        // The export file is registered only after the viewer reports a successful
                        // save, and then the next configuration starts.
                        DocumentManager.RegisterExportFile(SaveFilePath, this, file.File, logger);
                        ExportNext(modelViewControl, model, filePath, logger);
                    };

                    modelViewControl.OnFailedSavingDocument += (failedFilePath, errorCode, errorString) =>
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to export the file when saved in configuration '{CurrentConfigurationToExport}' in eDrawings, it will not be exported"));
                        ExportNext(modelViewControl, model, failedFilePath, logger);
                    };

                    // This starts the chain that the event handlers above keep going.
                    ExportNext(modelViewControl, model, filePath, logger);
                };

                // The form only hosts the viewer control, so it stays minimized and out of the
                // taskbar.
                var winForm = new Form()
                {
                    ShowIcon = false,
                    ShowInTaskbar = false,
                    WindowState = FormWindowState.Minimized
                };

                winForm.Controls.Add(host);
                host.Dock = DockStyle.Fill;
                // Invoke runs Close on the thread that owns the form, and closing the form ends
                // ShowDialog and with it the thread.
                CloseWinForm = new Action(() =>
                {
                    winForm.Invoke((Action)(() => { winForm.Close(); }));
                });

                // ShowDialog runs the message loop that the viewer's events need, and it returns
                // only once CloseWinForm closes the form.
                winForm.ShowDialog();
            });
            // This must be set before Start for the thread to run as STA.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Execute blocks here until every queued configuration has been handled and the form
            // has closed.
            thread.Join();

            // Put the file back to the original configuration
            model.ShowConfiguration(currentConfigurationName);
        }

        /// <summary>
        /// These properties hold per-run state that the event handlers share with ExportNext: the
        /// close action, the current HTML path, the remaining queue and the configuration being
        /// exported.
        /// </summary>
        private Action CloseWinForm { get; set; }
        private string SaveFilePath { get; set; }
        private List<string> ConfigurationsToExport { get; set; }
        private string CurrentConfigurationToExport { get; set; }


        /// <summary>
        /// Takes the next configuration off the queue and prepares the viewer to export it. When
        /// the queue is empty it closes the form instead. Each failure path logs a warning and
        /// calls itself again. Every call removes one entry, so the recursion always ends.
        /// </summary>
        private void ExportNext(EModelViewControl modelViewControl, Model model, string filePath, IReportLogger logger)
        {
            if (ConfigurationsToExport.Any())
            {
                CurrentConfigurationToExport = ConfigurationsToExport.First();
                ConfigurationsToExport.RemoveAt(0);

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Processing configuration '{CurrentConfigurationToExport}'"));
                // Save is called only if ShowConfiguration succeeds. The file on disk is saved in
                // this configuration because the viewer reopens it from filePath.
                if (!model.ShowConfiguration(CurrentConfigurationToExport) || !model.Save(out var errors, out var warnings, swSaveAsOptions_e.swSaveAsOptions_Silent))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Failed to export configuration '{CurrentConfigurationToExport}'"));
                    // Go to the next configuration
                    ExportNext(modelViewControl, model, filePath, logger);
                    return;
                }

                string saveFilePath = null;
                ValidateSavePathResultE validateSavePathResult = default;
                // When the path can't be used, this configuration is skipped. On success the path
                // is stored in SaveFilePath so that the save handlers can read it.
                if (ValidateSavePath(SAVE_DIRECTORY_PATH_PARAM_ID, SAVE_FILE_NAME_PARAM_ID, ".html", OVERWRITE_PARAM_ID, model.COMObject, logger, out saveFilePath, out validateSavePathResult, null))
                {
                    SaveFilePath = saveFilePath;
                }
                else
                {
                    // Go to the next configuration
                    ExportNext(modelViewControl, model, filePath, logger);
                    return;
                }

                // Close the file in eDrawings before re-loading it
                modelViewControl.CloseActiveDoc("");

                // Re-load the file in eDrawings to view the model in the current configuration
                modelViewControl.OpenDoc(filePath, false, false, true, "");
            }
            else
            {
                // This closes the WinForm and the thread therefore it wont export as eDrawings anymore
                CloseWinForm.Invoke();
            }
        }

        /// <summary>
        /// Called from the finished-loading handler, so the viewer already shows the current
        /// configuration when the HTML is written to SaveFilePath.
        /// </summary>
        private void ProcessFile(EModelViewControl modelViewControl)
        {
            // Save the file as HTML once eDrawings has loaded the document
            modelViewControl.Save(SaveFilePath, false, "");
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Available in the Professional tier and in any tier that compares higher.
            return tier >= SolidQueueTierE.Professional;
        }

        public override bool IsLicensed()
        {
            // Blocks on the asynchronous license check with Result, and counts the task as
            // licensed only when a license file comes back.
            return new ApplicationLicensing().IsFixedProductLicensedAsync("SolidQueue-ExportAsEdrawingsHtml").Result.LicenseFile != null;
        }

        protected override bool IsEnabled()
        {
            // The task is enabled only when the viewer interop named by this id loads.
            return DynamicInterop.LoadDyanmicInterop("{22945A69-1191-4DCF-9E6F-409BDE94D101}", "EModelView");
        }
    }
}
