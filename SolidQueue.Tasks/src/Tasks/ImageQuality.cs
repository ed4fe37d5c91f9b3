/*
 * Applies two groups of SolidWorks image quality settings to a part or assembly: shaded/draft
 * tessellation quality, and wireframe/HLR quality resolution. Each group has an include checkbox
 * and a slider wrapped in one multi-parameter, plus one extra boolean option.
 * RegisterParameterEvents links each checkbox to enabling its slider and option. Execute reads all
 * six values, stops with a warning if neither checkbox is set, and applies each checked group
 * through the model's preferences, logging each outcome. It then redraws the view once.
 */
using Geo.NET.Shapes;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Modifies a model's image quality, both in shaded mode, and wireframe mode
    /// </summary>
    [SolidQueueTask("Image Quality", "SolidQueue.Tasks.Icons.ImageQuality-20x20.png", "Visual", "Adjusts the image quality of the model", "")]
    public class ImageQuality : SolidQueueTask
	{
        #region Constants

        /// <summary>
        /// The ".Multi" ids name the grouping parameters, the ".Included" ids name the checkboxes
        /// inside them, and the bare ids name the sliders. The other methods look up the inner
        /// parameters directly by these ids.
        /// </summary>
        private const string _shadedImageQualityMultiParamId = "ImageQuality.Multi";
        private const string _shadedImageQualityIncludeParamId = "ImageQuality.Included";
        private const string _shadedImageQualityParamId = "ImageQuality";
        private const string _wireframeQualityMultiParamId = "WireframeAndHighQualityResolution.Multi";
        private const string _wireframeQualityIncludeParamId = "WireframeAndHighQualityResolution.Included";
        private const string _wireframeQualityParamId = "WireframeAndHighQualityResolution";
        private const string _optimiseEdgeLengthParamId = "OptimiseEdgeLength";
        private const string _improveCurveQualityAtHigherSettingsParamId = "ImproveCurveQualityAtHigherSettings";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor - initializes the class
        /// </summary>
		public ImageQuality() : base(null)
		{
            // Reused as the category for every parameter in the shaded group, then reassigned
            // before the wireframe group is built.
            string category = "Shaded";

            // Shaded Image Quality
            SolidQueueBooleanParameter shadedImageQuality = new SolidQueueBooleanParameter(_shadedImageQualityIncludeParamId, "Shaded and draft quality HLR/HLV resolution", "Sets the shaded and draft quality resolution", true) { Category = category };
            // Whatever value this slider holds is passed unchanged to SetTessellationQuality in
            // Execute, with no clamping in between.
            SolidQueueSliderParameter<int> shadedImageQualityValue = new SolidQueueSliderParameter<int>(_shadedImageQualityParamId, "Shaded and draft quality HLR/HLV resolution", "Sets the shaded and draft quality resolution (values > 100% are in the 'red' zone in the SolidWorks slider)", 0, 106, 1, 80) { Category = category };

            // The checkbox and slider are registered together under the multi id, but they can
            // still be looked up by their own ids, and RegisterParameterEvents and Execute rely on
            // that.
            this.TaskParameters.RegisterParameter(new SolidQueueMultiParameter(_shadedImageQualityMultiParamId, "Shaded and draft quality HLR/HLV resolution", "Sets the shaded and draft quality resolution (values > 100% are in the 'red' zone in the SolidWorks slider)", new SolidQueueMultiParameterItem(shadedImageQuality, "Auto"), new SolidQueueMultiParameterItem(shadedImageQualityValue)) { Category = category });
            // Applied only when the shaded checkbox is set. The option is enabled and disabled
            // together with the shaded slider.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_optimiseEdgeLengthParamId, "Optimize edge length (higher quality, but slower)", "Specifies whether to increase image quality", false) { Category = category });

            // Wireframe Quality
            category = "Wireframe";
            // Passes false where the shaded checkbox passes true.
            SolidQueueBooleanParameter wireframeImageQuality = new SolidQueueBooleanParameter(_wireframeQualityIncludeParamId, "Wireframe and high quality HLR/HLV resolution", "Wireframe and high quality HLR/HLV resolution", false) { Category = category };
            // Whatever value this slider holds is passed unchanged as the swHLRQualityResolution
            // integer preference in Execute.
            SolidQueueSliderParameter<int> wireframeImageQualityValue = new SolidQueueSliderParameter<int>(_wireframeQualityParamId, "Wireframe and high quality HLR/HLV resolution", "Wireframe and high quality HLR/HLV resolution", 1, 100, 1, 50) { Category = category };

            this.TaskParameters.RegisterParameter(new SolidQueueMultiParameter(_wireframeQualityMultiParamId, "Wireframe and high quality HLR/HLV resolution", "Wireframe and high quality HLR/HLV resolution", new SolidQueueMultiParameterItem(wireframeImageQuality, "Auto"), new SolidQueueMultiParameterItem(wireframeImageQualityValue)) { Category = category });
            // Execute applies this toggle whenever the wireframe group is included, whatever the
            // slider value is.
            this.TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_improveCurveQualityAtHigherSettingsParamId, "Improve curve quality at higher settings", "Specifies whether to improve a curve's angular tolerance at the high end of wireframe quality resolution; for wireframe quality slider settings between 92 and 100", false) { Category = category });


        }

        #endregion

        /// <summary>
        /// Registers the parameters with each other
        /// </summary>
        protected override void RegisterParameterEvents()
		{		
            // Shaded image quality
            SolidQueueBooleanParameter shadedImageQuality = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_shadedImageQualityIncludeParamId);
            ISolidQueueParameter optimiseEdgeLength = this.TaskParameters.GetSingleParameter(_optimiseEdgeLengthParamId);
            ISolidQueueParameter shadedImageQualityValue = this.TaskParameters.GetSingleParameter(_shadedImageQualityParamId);

            // The handler reads the checkbox's current Value rather than newValue, so the slider
            // and its option always follow the checkbox state.
            shadedImageQuality.ValueChanged += (sender, newValue) =>
            {
                shadedImageQualityValue.Enabled = shadedImageQuality.Value;
                optimiseEdgeLength.Enabled = shadedImageQuality.Value;
            };

            // Wireframe image quality
            SolidQueueBooleanParameter wireframeImageQuality = this.TaskParameters.GetParameter<SolidQueueBooleanParameter>(_wireframeQualityIncludeParamId);
            ISolidQueueParameter improveCurveQualityAtHigherSettings = this.TaskParameters.GetSingleParameter(_improveCurveQualityAtHigherSettingsParamId);
            ISolidQueueParameter wireframeImageQualityValue = this.TaskParameters.GetSingleParameter(_wireframeQualityParamId);

            // Mirrors the shaded handler for the wireframe slider and the curve quality option.
            wireframeImageQuality.ValueChanged += (sender, newValue) =>
            {
                wireframeImageQualityValue.Enabled = wireframeImageQuality.Value;
                improveCurveQualityAtHigherSettings.Enabled = wireframeImageQuality.Value;
            };

            // Set the enabled states
            shadedImageQualityValue.Enabled = shadedImageQuality.Value;
            // Sets the starting enabled state once at registration, because the handlers only run
            // when a value later changes.
            optimiseEdgeLength.Enabled = shadedImageQuality.Value;

            wireframeImageQualityValue.Enabled = wireframeImageQuality.Value;
            improveCurveQualityAtHigherSettings.Enabled = wireframeImageQuality.Value;
        }

        /// <summary>
        /// Executes the task
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Every value is read whether or not its control is enabled. The slider and option
            // values are used only inside the branch of their checked group.
            bool setShadedPreferences = this.TaskParameters.GetSingleParameter(_shadedImageQualityIncludeParamId).GetValue<bool>();
            int imageQualityValue = this.TaskParameters.GetParameter<SolidQueueSliderParameter<int>>(_shadedImageQualityParamId).Value;
            bool setWireframePreferences = this.TaskParameters.GetSingleParameter(_wireframeQualityIncludeParamId).GetValue<bool>();
            int wireframeImageQualityValue = this.TaskParameters.GetParameter<SolidQueueSliderParameter<int>>(_wireframeQualityParamId).Value;
            bool optimiseEdgeLength = this.TaskParameters.GetSingleParameter(_optimiseEdgeLengthParamId).GetValue<bool>();
            bool improveCurveQualityAtHigherSettings = this.TaskParameters.GetSingleParameter(_improveCurveQualityAtHigherSettingsParamId).GetValue<bool>();

            // Set
            if (!setShadedPreferences && !setWireframePreferences)
            {
                // Exits before any model work. Nothing is changed and no redraw happens.
                logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Both shaded and wireframe image quality options are unchecked, therefore no action will be performed by this task"));
                return;
            }            

            Model model = new(file.ModelDoc);

            // The catch rethrows with a bare throw. Any exception from the SolidWorks calls
            // reaches the caller with its original stack trace, and the calls after the failing
            // one are skipped.
            try
            {
                if (setShadedPreferences)
                {
                    // Called on the underlying COM object. Its result is not inspected, so the
                    // information entry below is logged regardless.
                    model.COMObject.SetTessellationQuality(imageQualityValue);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Shaded and draft image quality set to {imageQualityValue}%"));

                    // SetUserPreferenceToggle reports success as a bool. True logs information and
                    // false logs a warning, and processing continues either way.
                    if (model.Extension.SetUserPreferenceToggle(swUserPreferenceToggle_e.swConvOptimizeEdgeLength, optimiseEdgeLength))
                    {
                        // The "" or "un" prefix builds "checked" or "unchecked". For example,
                        // false gives "Optimize edge length option unchecked".
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Optimize edge length option " + (optimiseEdgeLength ? "" : "un") + "checked"));
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Optimize edge length option failed to be " + (optimiseEdgeLength ? "" : "un") + "checked"));
                    }
                }

                if (setWireframePreferences)
                {
                    // The return value of the integer preference call is not checked before
                    // logging.
                    model.Extension.SetUserPreferenceInteger(swUserPreferenceIntegerValue_e.swHLRQualityResolution, wireframeImageQualityValue);
                    logger.Log(new ReportEntry(ReportEntryTypeE.Information, $"Set wireframe and high quality image quality to {wireframeImageQualityValue}%"));

                    // Same success or warning pattern as the edge length toggle, applied to the
                    // HLR curve quality preference.
                    if (model.Extension.SetUserPreferenceToggle(swUserPreferenceToggle_e.swHLRImproveCurveQualityAtHigherSettings, improveCurveQualityAtHigherSettings))
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Information, "Improve curve quality at higher settings option " + (improveCurveQualityAtHigherSettings ? "" : "un") + "checked"));
                    }
                    else
                    {
                        logger.Log(new ReportEntry(ReportEntryTypeE.Warning, "Improve curve quality at higher settings option failed to be " + (improveCurveQualityAtHigherSettings ? "" : "un") + "checked"));
                    }
                }

                // One redraw after both groups, so the view shows whichever settings were applied.
                model.ActiveView.GraphicsRedraw();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Same tier rule as the display style task: Standard and every tier above it.
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
