/*
 * Builds a task that writes background and floor settings into the scene of a model's active
 * configuration. The constructor registers twelve parameters under the id constants and wires two
 * change handlers that show only the options relevant to the current choice. Execute later fetches
 * the same parameters by the same ids, writes the chosen values onto the scene object and commits
 * them with one Modify call. The id strings are the only link between registration, the visibility
 * handlers and Execute, so every lookup depends on them matching exactly.
 */
namespace SolidQueue.Tasks
{
    /// <summary>
    /// Task that writes background and floor settings into the scene of the active configuration
    /// and saves them with a single Modify call.
    /// </summary>
    [SolidQueueTask(name: "Set Scene", 
                    image: "SolidQueue.Tasks.Icons.SetScene-20x20.png",
                    category: "Visual",
                    description: "Sets scene options for the active configuration.")]
    public class SetScene : SolidQueueTask
    {
        #region Parameter Ids

        /// <summary>
        /// Each id is used both to register a parameter in the constructor and to fetch its value
        /// in Execute, so the two uses must keep the same string; the dotted prefix is only part of
        /// the id, while the grouping shown to the user comes from the separate Category property.
        /// </summary>
        internal const string BACKGROUND_TYPE_PARAM_ID = "Background.Type";
        internal const string BACKGROUND_TOP_COLOUR_PARAM_ID = "Background.TopColour";
        internal const string BACKGROUND_BOTTOM_COLOUR_PARAM_ID = "Background.BottomColour";
        /// <summary>
        /// The two image ids hold file paths that Execute expands with the file's special variables
        /// before writing them to the scene.
        /// </summary>
        internal const string BACKGROUND_IMAGE_PARAM_ID = "Background.Image";
        internal const string BACKGROUND_ENVIRONMENT_IMAGE_PARAM_ID = "Background.EnvironmentImage";
        internal const string BACKGROUND_ENVIRONMENT_IMAGE_ROTATION_PARAM_ID = "Background.EnvironmentImageRotation";
        internal const string FLOOR_REFLECTIONS_PARAM_ID = "Floor.Reflections";
        internal const string FLOOR_SHADOWS_PARAM_ID = "Floor.Shadows";
        internal const string FLOOR_AUTOSIZE_PARAM_ID = "Floor.Autosize";
        /// <summary>
        /// Depth, width and floor rotation are read in Execute only when auto size is unchecked.
        /// </summary>
        internal const string FLOOR_DEPTH_PARAM_ID = "Floor.Depth";
        internal const string FLOOR_WIDTH_PARAM_ID = "Floor.Width";
        internal const string FLOOR_ROTATION_PARAM_ID = "Floor.Rotation";

        #endregion

        #region Combo box source data

        /// <summary>
        /// Maps each background enum value to its label in the combo box; the first entry is
        /// labelled "Colour" and uses the box-reflection value.
        /// </summary>
        internal readonly List<ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>> SceneTypeSourceData =
            new List<ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>>()
            {
                new ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>(SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundBoxreflection, "Colour"),
                new ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>(SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundGradient, "Graduated Colour"),
                new ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>(SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundImage, "Image"),
                new ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>(SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundNone, "None"),
                new ComboBoxSourceData<SolidWorks.Interop.swconst.swSceneBackgroundType_e>(SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundRoombox, "Use Environment")              
            };

        #endregion

        /// <summary>
        /// Registers the six background parameters, attaches the background type handler, then
        /// registers the six floor parameters and attaches the auto size handler. Both handlers
        /// capture locals from this constructor, so they keep working on the same parameter
        /// instances for the life of the task.
        /// </summary>
        public SetScene() : base()
        {
            // The same category string is assigned to all six background parameters so they appear
            // together under one group.
            var background_category = "Background";

            // The combo box has no Visible setting, unlike the five options that follow, so it is
            // the only background parameter shown from the start.
            TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<SolidWorks.Interop.swconst.swSceneBackgroundType_e>(id: BACKGROUND_TYPE_PARAM_ID,
                                                                                                                                title: "Background Type",
                                                                                                                                description: "The type of background",
                                                                                                                                source: SceneTypeSourceData)
                                                                                                                                { Category = background_category });

            // The colour, image and rotation options start hidden and are only shown by the
            // background type handler below.
            TaskParameters.RegisterParameter(new SolidQueueColourPickerParameter(id: BACKGROUND_TOP_COLOUR_PARAM_ID,
                                                                                 title: "Background Colour",
                                                                                 description: "The background colour to set",
                                                                                 showAlphaChannel: false)
                                                                                 { Category = background_category, Visible = false });

            // The bottom colour is only shown and only written for the gradient type; the plain
            // colour type uses the top colour alone.
            TaskParameters.RegisterParameter(new SolidQueueColourPickerParameter(id: BACKGROUND_BOTTOM_COLOUR_PARAM_ID,
                                                                                 title: "Bottom Background Colour",
                                                                                 description: "The bottom background gradient colour to set",
                                                                                 showAlphaChannel: false)
                                                                                 { Category = background_category, Visible = false });

            // The filter uses the standard file dialog format of a label, a bar, then
            // semicolon-separated patterns, and both image browsers share it so they accept the
            // same extensions.
            string imageFileBrowserFilter = @"All Image Files (*.bmp, *.hdr, *.jpg, *.jpeg, *.png, *.psd, *.rgb, *.targa, *.tif, *.tiff)|*.bmp;*.hdr;*.jpg;*.jpeg;*.png;*.psd;*.rgb;*.targa;*.tif;*.tiff";
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(id: BACKGROUND_IMAGE_PARAM_ID,
                                                                                    title: "Background Image",
                                                                                    description: "The background image to set",
                                                                                    filter: imageFileBrowserFilter)
                                                                                    { Category = background_category, Visible = false });

            // This path is written to the scene only for the Use Environment type, together with
            // the rotation below.
            TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(id: BACKGROUND_ENVIRONMENT_IMAGE_PARAM_ID,
                                                                                    title: "Environment Background Image",
                                                                                    description: "The environment background image to set",
                                                                                    filter: imageFileBrowserFilter)
                                                                                    { Category = background_category, Visible = false });

            // The range is 0 to 360 degrees with a step of 36, so ten clicks of the spinner cover
            // a full turn.
            TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(id: BACKGROUND_ENVIRONMENT_IMAGE_ROTATION_PARAM_ID,
                                                                                          title: "Environment Rotation",
                                                                                          description: "The rotation of the environment in degrees [0-360]",
                                                                                          minValue: 0,
                                                                                          maxValue: 360,
                                                                                          interval: 36,
                                                                                          defaultValue: 0)
                                                                                          { Category = background_category, Visible = false });

            #region Background option parameter ids visibility updates

            // The parameter is read back from the collection so the handler is attached to the
            // same instance that was registered.
            var backgroundTypeParam = TaskParameters.GetParameter<SolidQueueComboBoxParameter<SolidWorks.Interop.swconst.swSceneBackgroundType_e>>(BACKGROUND_TYPE_PARAM_ID);

            // Every background option must be listed here, otherwise it stays at its last
            // visibility when the background type changes.
            var allBackgroundOptionParamIds = new List<string>()
            {
                BACKGROUND_TOP_COLOUR_PARAM_ID,
                BACKGROUND_BOTTOM_COLOUR_PARAM_ID,
                BACKGROUND_IMAGE_PARAM_ID,
                BACKGROUND_ENVIRONMENT_IMAGE_PARAM_ID,
                BACKGROUND_ENVIRONMENT_IMAGE_ROTATION_PARAM_ID
            };

            // Visibility is set only inside this handler, so until the background type Value first
            // changes, all five options keep the hidden state they were registered with, whatever
            // type the combo starts on.
            backgroundTypeParam.PropertyChanged += (sender, e) =>
            {
                // nameof yields the plain member name "Value", so this matches the name raised for
                // a change of the selected type and ignores any other property that changes.
                if (e.PropertyName == nameof(backgroundTypeParam.Value))
                {
                    // Each change rebuilds the visible set from empty, so options from the
                    // previous type are hidden again; for example, changing from Gradient to Image
                    // hides both colours and shows only the image.
                    var optionParamIdsToMakeVisible = new List<string>();

                    // Each case adds the ids of the options that Execute will actually read for
                    // that type, which keeps the visible fields in step with what gets written to
                    // the scene.
                    switch (backgroundTypeParam.Value)
                    {
                        // This value is the one labelled "Colour" in the combo box, and it needs
                        // only a single colour.
                        case SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundBoxreflection:
                            optionParamIdsToMakeVisible.Add(BACKGROUND_TOP_COLOUR_PARAM_ID);
                            break;

                        // For example, picking "Graduated Colour" adds both colour ids, so the
                        // loop below shows both pickers and hides both image browsers and the
                        // rotation.
                        case SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundGradient:
                            optionParamIdsToMakeVisible.Add(BACKGROUND_TOP_COLOUR_PARAM_ID);
                            optionParamIdsToMakeVisible.Add(BACKGROUND_BOTTOM_COLOUR_PARAM_ID);
                            break;

                        case SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundImage:
                            optionParamIdsToMakeVisible.Add(BACKGROUND_IMAGE_PARAM_ID);
                            break;

                        // The Use Environment type shows both the environment image and its
                        // rotation, since Execute writes both for this type.
                        case SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundRoombox:
                            optionParamIdsToMakeVisible.Add(BACKGROUND_ENVIRONMENT_IMAGE_PARAM_ID);
                            optionParamIdsToMakeVisible.Add(BACKGROUND_ENVIRONMENT_IMAGE_ROTATION_PARAM_ID);
                            break;

                        // None and any unlisted type leave the list empty, which hides all five
                        // options.
                        case SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundNone:
                            break;

                        default:
                            break;
                    }

                    // Every one of the five option ids gets an explicit Visible value on each
                    // change, true only if the chosen case added it. For example, choosing Use
                    // Environment leaves the top colour hidden because the list then holds only
                    // the environment image and rotation ids.
                    foreach (var paramId in allBackgroundOptionParamIds)
                    {
                        // The parameter is fetched by id rather than held in a local, which is why
                        // each id in the list must match a registered parameter.
                        TaskParameters.GetSingleParameter(paramId).Visible = optionParamIdsToMakeVisible.Contains(paramId);
                    }
                }
            };

            #endregion

            // The floor parameters share one category so they are grouped apart from the
            // background ones.
            var floor_category = "Floor";
            // Reflections and shadows have no dependent fields and are written in Execute for
            // every background type.
            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(id: FLOOR_REFLECTIONS_PARAM_ID,
                                                                            title: "Floor Reflections",
                                                                            description: "Show reflections of the model on the scene floor",
                                                                            defaultValue: false)
                                                                            { Category = floor_category });

            TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(id: FLOOR_SHADOWS_PARAM_ID,
                                                                            title: "Floor Shadows",
                                                                            description: "Show shadows of the model on the scene floor",
                                                                            defaultValue: false)
                                                                            { Category = floor_category });

            #region Floor auto size options

            // The auto size parameter is kept in a local, unlike the background type parameter, so
            // the handler below can read its Value directly. Its default of true matches the three
            // sizing fields starting hidden.
            var floorAutosizeParam = new SolidQueueBooleanParameter(id: FLOOR_AUTOSIZE_PARAM_ID,
                                                                    title: "Auto Size Floor",
                                                                    description: "If checked the floor is resized based on the model bounding box",
                                                                    defaultValue: true)
                                                                    { Category = floor_category };

            // Registering auto size before the sizing fields keeps the controlling checkbox ahead
            // of the fields it toggles in registration order.
            TaskParameters.RegisterParameter(floorAutosizeParam);

            // These sizing parameters only apply while auto size is off, which is why they start
            // hidden when auto size defaults to true.
            var floorSizingParams = new List<ISolidQueueParameter>
            {
                new SolidQueueNumericUpDownParameter<double>(id: FLOOR_DEPTH_PARAM_ID,
                                                        title: "Floor Depth",
                                                        description: "The depth of the floor",
                                                        minValue: double.MinValue,
                                                        maxValue: double.MaxValue,
                                                        interval: 10,
                                                        defaultValue: 0)
                { Visible = false, Category = floor_category },

                new SolidQueueNumericUpDownParameter<double>(id: FLOOR_WIDTH_PARAM_ID,
                                                        title: "Floor Width",
                                                        description: "The depth of the floor",
                                                        minValue: double.MinValue,
                                                        maxValue: double.MaxValue,
                                                        interval: 10,
                                                        defaultValue: 0)
                { Visible = false, Category = floor_category },

                new SolidQueueNumericUpDownParameter<double>(id: FLOOR_ROTATION_PARAM_ID,
                                                        title: "Floor Rotation",
                                                        description: "The rotation of the floor in degrees [0-360]",
                                                        minValue: 0,
                                                        maxValue: 360,
                                                        interval: 36,
                                                        defaultValue: 0)
                { Visible = false, Category = floor_category }
            };

            // The sizing parameters are kept in a list so the same three instances can be
            // registered here and toggled by the handler below.
            foreach (var p in floorSizingParams)
            {
                TaskParameters.RegisterParameter(p);
            }

            // Visibility of the depth, width and rotation fields is the opposite of the auto size
            // checkbox.
            floorAutosizeParam.PropertyChanged += (sender, e) =>
            {
                // As with the background handler, only a change of Value toggles the sizing
                // fields.
                if (e.PropertyName == nameof(floorAutosizeParam.Value))
                {
                    foreach(var p in floorSizingParams)
                    {
                        // For example, unchecking auto size sets Value to false, so all three
                        // sizing fields become visible; checking it again hides them.
                        p.Visible = !floorAutosizeParam.Value;
                    }
                }
            };

            #endregion
        }

        /// <summary>
        /// Only assemblies and parts are accepted; a new list is built each time the property is
        /// read.
        /// </summary>
        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes => new List<SolidWorks.Interop.swconst.swDocumentTypes_e>() { SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY, SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART };

        /// <summary>
        /// Assemblies are opened fully resolved before Execute runs.
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <inheritdoc/>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Special variables are resolved once per file and used to expand the image path
            // parameters.
            var specialVariables = SpecialVariables.GetSpecialVariables(file.ModelDoc, logger);

            // The wrapper is built around the file's model document and gives access to its
            // configuration manager.
            var swModel = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            // Only the scene obtained from the active configuration is edited; the log entry
            // records which configuration that was.
            var swConfig = swModel.ConfigurationManager.ActiveConfiguration;
            logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"The active configuration is {swConfig.Name}"));

            // The scene is changed only in memory below; nothing takes effect until Modify is
            // called at the end.
            var swScene = swConfig.GetScene();

            // The type is set first, and the branches below check it again on the scene to decide
            // which options to write.
            swScene.BackgroundType = TaskParameters.GetParameter<SolidQueueComboBoxParameter<SolidWorks.Interop.swconst.swSceneBackgroundType_e>>(BACKGROUND_TYPE_PARAM_ID).Value;

            // Both the plain colour and the gradient types use the top colour; only the gradient
            // also sets the bottom one.
            if (swScene.BackgroundType == SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundBoxreflection ||
                swScene.BackgroundType == SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundGradient)
            {
                // The colour is read only when the type uses it, so a colour picked earlier and
                // then hidden is ignored for the image and environment types.
                var topGradientColour = TaskParameters.GetParameter<SolidQueueColourPickerParameter>(BACKGROUND_TOP_COLOUR_PARAM_ID).Value;
                swScene.BackgroundTopGradientColour = topGradientColour;

                if (swScene.BackgroundType == SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundGradient)
                {
                    // This nested check means the plain colour type writes only the top colour and
                    // leaves the bottom colour on the scene unchanged.
                    var bottomGradientColour = TaskParameters.GetParameter<SolidQueueColourPickerParameter>(BACKGROUND_BOTTOM_COLOUR_PARAM_ID).Value;
                    swScene.BackgroundBottomGradientColour = bottomGradientColour;
                }
            }
            else if (swScene.BackgroundType == SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundImage)
            {
                // The image path is evaluated with the special variables, so it can vary from one
                // processed file to the next.
                var backgroundImage = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(BACKGROUND_IMAGE_PARAM_ID).GetEvaluatedString(specialVariables);
                // The evaluated path is assigned as it is; the success of the whole change is only
                // reported by Modify below.
                swScene.BackgroundImage = backgroundImage;
            }
            else if (swScene.BackgroundType == SolidWorks.Interop.swconst.swSceneBackgroundType_e.swBackgroundRoombox)
            {
                // The environment image is expanded with the same special variables as the
                // background image.
                var environmentImage = TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(BACKGROUND_ENVIRONMENT_IMAGE_PARAM_ID).GetEvaluatedString(specialVariables);
                swScene.BackgroundEnvImage = environmentImage;
                // The rotation is taken in degrees within the 0 to 360 range the parameter
                // enforces.
                swScene.EnvironmentRotation = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(BACKGROUND_ENVIRONMENT_IMAGE_ROTATION_PARAM_ID).Value;
            }

            // The floor settings are written whatever the background type is, so they apply even
            // when the background is None.
            swScene.FloorReflections = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FLOOR_REFLECTIONS_PARAM_ID).Value;
            swScene.FloorShadows = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FLOOR_SHADOWS_PARAM_ID).Value;
            // FloorAutoSize is written before the check below, and the check reads it back from
            // the scene to decide whether to write the sizes.
            swScene.FloorAutoSize = TaskParameters.GetParameter<SolidQueueBooleanParameter>(FLOOR_AUTOSIZE_PARAM_ID).Value;

            // Depth, width and rotation are written only when auto size is off, so hidden values
            // never override an auto-sized floor.
            if (!swScene.FloorAutoSize)
            {
                // Depth and width allow any double, including negative values, and are passed
                // through unchanged.
                swScene.FloorDepth = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(FLOOR_DEPTH_PARAM_ID).Value;
                swScene.FloorWidth = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(FLOOR_WIDTH_PARAM_ID).Value;
                // Floor rotation is limited by its parameter to 0 to 360 degrees.
                swScene.FloorRotation = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(FLOOR_ROTATION_PARAM_ID).Value;
            }

            // All the settings above are committed together by this one call, and its result
            // decides whether the log entry is a success or a warning.
            var setScene = swScene.Modify();
            // For example, a true result logs "Successfully set the scene for the active
            // configuration" as key information, while false logs "Failed to set the scene for the
            // active configuration" as a warning; a failure does not throw, so processing of the
            // file continues.
            logger.Log(new ReportEntry(setScene ? ReportEntryTypeE.KeyInformation : ReportEntryTypeE.Warning, (setScene ? "Successfully" : "Failed to") + " set the scene for the active configuration"));
        }

        /// <summary>
        /// The task is included for Standard and every tier that compares higher, so the result
        /// depends on the ordering of the tier enum values.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;
    }
}
