/*
 * Runs a SolidWorks Pack & Go on a queued model and writes the result into a folder or a single
 * zip file. The constructor registers the task's parameters. RegisterParameterEvents links the zip
 * toggle to whether the zip name and overwrite controls are enabled. Execute resolves the target
 * path from the model's special variables and validates it. It then copies the option parameters
 * onto the Pack & Go object, clears an existing zip when overwriting, saves, logs the outcome and
 * registers a zip as an export file.
 */
namespace SolidQueue.Tasks
{
    using PrivaLor.SolidWorks;

    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [SolidQueueTask("Pack & Go", "SolidQueue.Tasks.Icons.PackAndGo-20x20.png", "Model",
                     "Produces a Pack&Go of the model",
                     ""
                    )]
    public class PackAndGo : SolidQueueTask
    {        
        /// <summary>
        /// Each ID is the key used to register a parameter in the constructor and to look it up
        /// again in RegisterParameterEvents and Execute, so both sides must use the same constant.
        /// </summary>
        internal const string SAVE_DIRECTORY_PATH_PARAM_ID = "SaveFolder";
        internal const string SAVE_TO_ZIP_FILE = "SaveToZipFile";
        internal const string SAVE_FILE_NAME_PARAM_ID = "SaveFileName";
        internal const string OVERWRITE_PARAM_ID = "Overwrite";
        internal const string FLATTEN_TO_SINGLE_FOLDER_PARAM_ID = "FlattenToSingleFolder";
        internal const string INCLUDE_DRAWINGS_PARAM_ID = "IncludeDrawings";
        internal const string INCLUDE_SIMULATION_RESULTS_PARAM_ID = "IncludeSimulationResults";
        internal const string INCLUDE_TOOLBOX_COMPONENTS_PARAM_ID = "IncludeToolboxComponents";
        internal const string ADD_PREFIX_PARAM_ID = "AddPrefix";
        internal const string ADD_SUFFIX_PARAM_ID = "AddSuffix";

        public PackAndGo()
        {
            // The default folder is built from the FileDirectory special variable.
            this.TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(SAVE_DIRECTORY_PATH_PARAM_ID, "Export Folder", "The folder to export the file to", null, null,
                new List<SpecialVariableItem> { new SpecialVariableItem(SpecialVariableE.FileDirectory, "") }));
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(SAVE_TO_ZIP_FILE, "Save to Zip file", "Saves the Pack & Go to the zip file", false));
            // The default zip name is the FileName special variable followed by the literal
            // ".zip", and AllowUniqueNumber is switched on for this name.
            this.TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(SAVE_FILE_NAME_PARAM_ID, "Zip file name", "The file name for the ZIP file ", null,
                new List<SpecialVariableItem> { new SpecialVariableItem(SpecialVariableE.FileName, ""), new SpecialVariableItem(SpecialVariableE.None, ".zip") }) { AllowUniqueNumber = true });
            // The ID itself doubles as the display label here.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OVERWRITE_PARAM_ID, OVERWRITE_PARAM_ID, "If checked then any existing file will be overwritten", false));

            string categoryName = "Options";
            // Every option below is grouped under the "Options" category and defaults to off or
            // empty.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(FLATTEN_TO_SINGLE_FOLDER_PARAM_ID, "Flatten To Single Folder", "Saves all files to the root directory of the Pack & Go destination folder", false){Category = categoryName});
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(INCLUDE_DRAWINGS_PARAM_ID, "Include Drawings", "Adds the models drawings to the Pack & Go", false){Category = categoryName});
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(INCLUDE_SIMULATION_RESULTS_PARAM_ID, "Include Simulation Results", "Adds the models simulation results to the Pack & Go", false){Category = categoryName});
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(INCLUDE_TOOLBOX_COMPONENTS_PARAM_ID, "Include Toolbox Components", "Adds the models toolbox components to the Pack & Go", false){Category = categoryName});

            // Prefix and suffix have null defaults, and Execute skips them when blank.
            this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(ADD_PREFIX_PARAM_ID, "Prefix", "Optionally specify a prefix to be applied to all file names", null, null){Category = categoryName});
            this.TaskParameters.RegisterParameter(new SolidQueueStringParameter(ADD_SUFFIX_PARAM_ID, "Suffix", "Optionally specify a suffix to be applied to all file names", null, null){Category = categoryName});
        }

        public override bool SupportsSolidTask => true;

        /// <summary>
        /// Execute only writes Pack &amp; Go output and sets nothing on the model, so no save is
        /// requested afterwards.
        /// </summary>
        public override bool RequiresSaveAfterExecution => false;

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        protected override void RegisterParameterEvents()
        {
            // The local function below captures these three parameter objects, so the handler acts
            // on the same instances.
            var saveToZipFile = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(SAVE_TO_ZIP_FILE);

            var saveFileNameParam = this.TaskParameters.GetSingleParameter(SAVE_FILE_NAME_PARAM_ID);                
            var overwriteParam = this.TaskParameters.GetSingleParameter(OVERWRITE_PARAM_ID);
            
            saveToZipFile.ValueChanged += (sender, newValue) => updateControlEnabledStates();
            // Called once up front so the enabled states match the current toggle value before any
            // change event fires.
            updateControlEnabledStates();

            void updateControlEnabledStates()
            {
                // With zip off, the name and overwrite controls are disabled because folder mode
                // uses only the folder parameter.
                saveFileNameParam.Enabled = saveToZipFile.Value;
                overwriteParam.Enabled = saveToZipFile.Value;
            }
        }

        /// <summary>
        /// Saves a Pack &amp; Go of the currently open SolidWorks document to the specified folder or zip file.
        /// </summary>
        /// <param name="file">The file including the document.</param>
        /// <param name="logger">The report logger.</param>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The special variables are evaluated once from the model and reused to expand both
            // the folder and the zip name.
            var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
            
            bool saveToZip = this.TaskParameters.GetSingleParameter(SAVE_TO_ZIP_FILE).GetValue<bool>();
            string savePath;

            if (saveToZip)
            {
                // In zip mode the target is a file path built from the folder and zip name
                // parameters with the .zip extension.
                savePath = this.GetFilePath(SAVE_DIRECTORY_PATH_PARAM_ID, SAVE_FILE_NAME_PARAM_ID, ".zip", specialVariables);
            }
            else
            {
                // In folder mode the zip name parameter is ignored and the evaluated folder string
                // is the target.
                savePath = this.TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(SAVE_DIRECTORY_PATH_PARAM_ID).GetEvaluatedString(specialVariables);
            }

            // The overwrite flag is read in both modes and passed to validation.
            bool allowOverwrite = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(OVERWRITE_PARAM_ID).Value;
            
            // Validation receives savePath by ref and may change it, so every later step uses the
            // value it leaves; a false result ends the task here.
            if (!this.ValidateSavePath(ref savePath, allowOverwrite, logger, out _))
            {
                return;
            }

            var model = new Model(file.ModelDoc);
            var packAndGo = model.Extension.GetPackAndGo();
            // A null Pack & Go object is reported with a specific message when the model is a
            // future version, otherwise with a generic one.
            if (packAndGo is null)
            {
                if (model.Extension.IsFutureVersion())
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Model is a future version and pack & go is not available"));
                    return;
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to get Pack & Go data"));
                return;
            }

            // The option flags are copied straight from their boolean parameters.
            packAndGo.FlattenToSingleFolder = this.TaskParameters.GetSingleParameter(FLATTEN_TO_SINGLE_FOLDER_PARAM_ID).GetValue<bool>();
            packAndGo.IncludeDrawings = this.TaskParameters.GetSingleParameter(INCLUDE_DRAWINGS_PARAM_ID).GetValue<bool>();
            packAndGo.IncludeSimulationResults = this.TaskParameters.GetSingleParameter(INCLUDE_SIMULATION_RESULTS_PARAM_ID).GetValue<bool>();
            packAndGo.IncludeToolboxComponents = this.TaskParameters.GetSingleParameter(INCLUDE_TOOLBOX_COMPONENTS_PARAM_ID).GetValue<bool>();
            
            string prefix = this.TaskParameters.GetSingleParameter(ADD_PREFIX_PARAM_ID).GetValue<string>();
            // A null, empty or whitespace prefix is not assigned, so Pack & Go keeps file names
            // unprefixed.
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                packAndGo.AddPrefix = prefix;
            }

            string suffix = this.TaskParameters.GetSingleParameter(ADD_SUFFIX_PARAM_ID).GetValue<string>();
            if (!string.IsNullOrWhiteSpace(suffix))
            {
                packAndGo.AddSuffix = suffix;
            }

            // A rejected target path ends the task before any existing file is deleted or anything
            // is written.
            if (!packAndGo.SetSaveToName(true, savePath))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to set Pack & Go export path"));
                return;
            }

            // The existing zip is removed only when both overwrite and zip mode are on;
            // File.Delete does not throw when the file is absent, so a first run passes through.
            if (allowOverwrite && saveToZip)
            {
                try
                {
                    System.IO.File.Delete(savePath);
                }
                catch (System.Exception ex)
                {
                    // A failed delete stops the task rather than saving over a file that could not
                    // be removed.
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to delete the existing zip file '{savePath}': {ex.Message}"));
                    return;
                }
            }

            // The save returns a sequence of status codes that is judged as a whole below.
            var result = model.Extension.SavePackAndGo(packAndGo);

            // All statuses NoErrors logs success, some NoErrors logs a warning, and none logs an
            // error; for example [NoErrors, other] gives the warning. An empty sequence counts as
            // success because All is true on empty input.
            if (result.All(s => s == swPackAndGoSaveStatus_e.swPackAndGoNoErrors))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Log, "Successfully saved Pack & Go with no errors"));
            }
            else if (result.Any(s => s == swPackAndGoSaveStatus_e.swPackAndGoNoErrors))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Pack & Go saved with some reported errors"));
            }
            else
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Pack & Go failed to save"));
            }

            if (saveToZip)
            {
                // Only zip output is registered as an export file; folder mode registers nothing.
                this.DocumentManager.RegisterExportFile(savePath, this, file.File, logger);
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // The task is available at Standard and at any tier ordered above it in the enum.
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
