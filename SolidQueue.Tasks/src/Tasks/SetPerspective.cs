/*
 * Switches perspective on or off in a model's active view. The constructor registers a checkbox
 * and a numeric ratio. It subscribes to the checkbox so the ratio field is enabled only while
 * perspective is checked. Execute reads both values. When the box is checked it adds perspective
 * and writes the ratio to the view. Otherwise it removes perspective and leaves the ratio unused.
 */
namespace SolidQueue.Tasks
{
    [SolidQueueTask(name: "Set Perspective",
                    image: "SolidQueue.Tasks.Icons.SetPerspective-20x20.png",
                    category: "Visual",
                    description: "Adds or removes perspective in the active view, with the capability to adjust the perspective")]
    public class SetPerspective : SolidQueueTask
    {
        #region Parameter Ids

        /// <summary>
        /// Execute uses these IDs to find the two parameters that the constructor registers.
        /// </summary>
        internal const string PERSPECTIVE_OPTION_PARAM_ID = "Perspective";
        internal const string PERSPECTIVE_VALUE_PARAM_ID = "PerspectiveValue";

        #endregion

        public SetPerspective() : base()
        {
            // The ID constant also serves as the checkbox title, so the user sees the text
            // "Perspective".
            var perspectiveOptionParam = new SolidQueueBooleanParameter(id: PERSPECTIVE_OPTION_PARAM_ID,
                                                                         title: PERSPECTIVE_OPTION_PARAM_ID,
                                                                         description: "If checked then adds perspective to the model",
                                                                         defaultValue: false);

            TaskParameters.RegisterParameter(perspectiveOptionParam);

            // The ratio may be any value from 0 up to double.MaxValue, changes in steps of 0.5 and
            // defaults to 3.
            var perspectiveValueParam = new SolidQueueNumericUpDownParameter<double>(id: PERSPECTIVE_VALUE_PARAM_ID,
                                                                                     title: "Perspective Value",
                                                                                     description: "The ratio of the distance of the object from the observer to the " +
                                                                                                    "size of the object. The smaller the value, the greater the " +
                                                                                                    "amount of perspective distortion. Controls the same " +
                                                                                                    "value as found in the View > Display > Perspective " +
                                                                                                    "information dialog box.",
                                                                                     minValue: 0,
                                                                                     maxValue: double.MaxValue,
                                                                                     interval: 0.5,
                                                                                     defaultValue: 3);
            
            // The handler below only reacts to later changes, so this line sets the starting
            // state; with the default of false, the ratio field starts disabled.
            perspectiveValueParam.Enabled = perspectiveOptionParam.Value;

            perspectiveOptionParam.PropertyChanged += (sender, e) =>
            {
                // Other property-change notifications are ignored; nameof on the generic base
                // resolves to "Value", which matches the name the checkbox raises.
                if (e.PropertyName == nameof(SolidQueueParameter<bool>.Value))
                {
                    perspectiveValueParam.Enabled = perspectiveOptionParam.Value;
                }
            };

            // Enabled only affects the form. Execute still reads the ratio, but uses it only when
            // perspective is checked.
            TaskParameters.RegisterParameter(perspectiveValueParam);
        }

        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes => new List<SolidWorks.Interop.swconst.swDocumentTypes_e>() { SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY, SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART };

        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            var addPerspective = TaskParameters.GetParameter<SolidQueueBooleanParameter>(PERSPECTIVE_OPTION_PARAM_ID).Value;
            var perspectiveValue = TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(PERSPECTIVE_VALUE_PARAM_ID).Value;

            var swModel = new PrivaLor.SolidWorks.Model(file.ModelDoc);
            // All changes are made to the model's current active view and to no other view.
            var swView = swModel.ActiveView;

            if (addPerspective)
            {
                // The ratio is written right after AddPerspective, so it sets the distance for the
                // perspective just turned on.
                swView.AddPerspective();
                swView.ObjectSizesAway = perspectiveValue;
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Set perspective in the view with a value of {perspectiveValue}"));
            }
            else
            {
                // Removal never touches ObjectSizesAway, so the ratio parameter has no effect when
                // the box is unchecked.
                swView.RemovePerspective();
                logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, $"Removed perspective from the view"));
            }
        }

        /// <summary>
        /// Like the light task, this relies on enum order to include Standard and every higher
        /// tier.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier) => tier >= SolidQueueTierE.Standard;
    }
}
