using PrivaLor.SolidWorks;
using System.IO;
using System.Linq;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Inserts a standard or custom scene file into the model
    /// </summary>
    [SolidQueueTask("Insert Scene", "SolidQueue.Tasks.Icons.InsertScene-20x20.png", "Visual", "Applies the specified scene (*.p2s) to the model.", "")]
    public class InsertScene : SolidQueueTask
    {
        #region Constants

        /// <summary>
        /// These ids are internal so other code in the assembly can address the same parameters.
        /// Renaming one changes which saved values are found.
        /// </summary>
        internal const string STANDARD_SCENE_PARAM_ID = "Scene.Standard.Combo";
        internal const string CUSTOM_SCENE_MULTI_PARAM_ID = "Scene.Custom.Multi";
        internal const string USE_CUSTOM_SCENE_FILE_PARAM_ID = "Scene.Custom.User";
        internal const string CUSTOM_SCENE_FILEPATH_PARAM_ID = "Scene.Custom.FilePath";

        #endregion

        /// <summary>
        /// Constructor - initializes the class
        /// </summary>
		public InsertScene(IApplicationData applicationData) : base(applicationData)
		{
            // Register the task parameters
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<SceneFile>(STANDARD_SCENE_PARAM_ID, "Scene", "A list of standard and custom scenes as referenced in SOLIDWORKS", new List<ComboBoxSourceData<SceneFile>>(), null, "Please select a scene"));

            // Custom Scene
            SolidQueueBooleanParameter useCustomScene = new(USE_CUSTOM_SCENE_FILE_PARAM_ID, "Custom File", "Check to use a custom scene file");
            // The filter limits the file browser to *.p2s scene files.
            SolidQueueOpenFileBrowserParameter customSceneFilePath = new(CUSTOM_SCENE_FILEPATH_PARAM_ID, "Scene File", "The scene file to insert", "Scene File (*.p2s)|*.p2s");
            // The "Auto" checkbox and the file path share one row. The checkbox decides between
            // this path and the standard combo.
            this.TaskParameters.RegisterParameter(new SolidQueueMultiParameter(CUSTOM_SCENE_MULTI_PARAM_ID, "Custom Scene File", "Allows a custom scene file to be specified", new SolidQueueMultiParameterItem(useCustomScene, "Auto"), new SolidQueueMultiParameterItem(customSceneFilePath)));

            // Populate the standard scenes
            this.PopulateStandardScenes();
        }

        /// <summary>
        /// Populates the standard scenes from the registry value and adds to the UI's combobox
        /// </summary>
        private void PopulateStandardScenes()
        {
            // Get the standard scene path directory from the SOLIDWORKS registry ...
            var sceneFiles = this.ApplicationData.SolidWorksVersionRegistryKeyFunc()
                ?.GetSceneDirectories(true)
                ?.SelectMany(d => d.Files)
                ?? Enumerable.Empty<SceneFile>();

            // Add as the combobox source file
            var standardSceneParameter = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<SceneFile>>(STANDARD_SCENE_PARAM_ID);

            // Set the data
            standardSceneParameter.SourceData = sceneFiles
                .Select(f => new ComboBoxSourceData<SceneFile>(f, f.DisplayName + " [" + string.Join('\\', f.GetRelativePathDisplayName()) + "]"))
                .ToList();
        }

        /// <summary>
        /// Registers the parameters with each other
        /// </summary>
        protected override void RegisterParameterEvents()
        {
            // All three are fetched once and captured by the local function, so the handler does
            // not look them up again on each change.
            var useCustomSceneParam = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_SCENE_FILE_PARAM_ID);
            var customSceneFilePathParam = this.TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(CUSTOM_SCENE_FILEPATH_PARAM_ID);
            var standardSceneParam = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<SceneFile>>(STANDARD_SCENE_PARAM_ID);

            // Register turning the controls on/off
            useCustomSceneParam.ValueChanged += (sender, newValue) =>
                enableControls();

            // This applies the initial state, because the handler runs only when the checkbox
            // changes later.
            enableControls();

            // The custom path and the standard combo are mutually exclusive; exactly one is
            // enabled at any time.
            void enableControls()
            {
                customSceneFilePathParam.Enabled = useCustomSceneParam.Value;
                standardSceneParam.Enabled = !useCustomSceneParam.Value;
            }
        }

        /// <summary>
        /// The supported document type
        /// </summary>
        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes => [SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY, SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART];

        /// <summary>
        /// Whether to open assemblies when running the task in a recursive batch
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Only the Pro tier and above include this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional;
        }

        /// <summary>
        /// This task declares support for SolidTask by overriding this property to true.
        /// </summary>
        public override bool SupportsSolidTask => true;

        /// <summary>
        /// Executes the task
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Get the parameter values
            bool useCustomScene = this.TaskParameters
                .GetParameter<SolidQueueBooleanParameter>(USE_CUSTOM_SCENE_FILE_PARAM_ID).Value;

            // The model is wrapped before the scene path is resolved, but it is only used for the
            // insert itself.
            Model model = new(file.ModelDoc);

            // Get the scene file path
            string sceneFilePath;

            // Use the custom file path?
            if (useCustomScene)
            {
                // Go and get the evaluated text string
                var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);
                // The custom path may contain special variables. They are evaluated per file, so
                // each model in a batch can resolve to a different scene file.
                sceneFilePath = this.TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(CUSTOM_SCENE_FILEPATH_PARAM_ID)
                    .GetEvaluatedString(specialVariables);

                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Using custom scene file '{sceneFilePath}'"));
            }
            // Use the standard file path?
            else
            {
                // Go and get the file path from the combobox
                sceneFilePath = this.TaskParameters
                    .GetParameter<SolidQueueComboBoxParameter<SceneFile>>(STANDARD_SCENE_PARAM_ID).Value?.FilePath;
                logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Using standard scene file '{sceneFilePath}'"));
            }

            // Ensure the scene file exists ...
            if (File.Exists(sceneFilePath) == false)
            {
                // A missing file is logged as a warning and the model is skipped instead of
                // throwing, so the rest of the batch still runs.
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, $"Scene File '{sceneFilePath}' does not exist"));
                return;
            }

            // InsertScene reports failure through its bool return value, which is checked below.
            bool result = model.Extension.InsertScene(sceneFilePath);

            // A failed insert is also logged only as a warning and does not stop the queue.
            if (result == false)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Failed to insert the scene"));
                return;
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Successfully inserted the scene"));
        }
    }
}
