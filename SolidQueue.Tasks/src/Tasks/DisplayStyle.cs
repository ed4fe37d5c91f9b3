/*
 * Sets the active view's display mode on a part or assembly to a style picked from a combo box.
 * The constructor registers one combo parameter under DISPLAY_STYLE_PARAM_ID, filled from
 * DisplayStyleData and defaulting to shaded with edges. Execute looks that parameter up by the
 * same id and assigns its value to the model's active view.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Changes the display style
    /// </summary>
    [SolidQueueTask("Display Style", "SolidQueue.Tasks.Icons.DisplayStyle-20x20.png", "Visual", "Changes the display style", "")]
    public class DisplayStyle : SolidQueueTask
    {
        #region Constants

        /// <summary>
        /// The constructor and Execute must use this same id, because Execute finds the parameter
        /// by looking it up under this key.
        /// </summary>
        internal const string DISPLAY_STYLE_PARAM_ID = "DisplayStyle";

        #endregion

        #region Fields

        /// <summary>
        /// Pairs each SolidWorks display mode with the label shown for it. The list is passed to
        /// the combo parameter as its source data.
        /// </summary>
        internal readonly List<ComboBoxSourceData<swViewDisplayMode_e>> DisplayStyleData = [
            new(swViewDisplayMode_e.swShadedWithEdge, "Shaded With Edges"),
            new(swViewDisplayMode_e.swShaded, "Shaded"),
            new(swViewDisplayMode_e.swDisplayModeHiddenLinesRemoved, "Hidden Lines Removed"),
            new(swViewDisplayMode_e.swDisplayModeHiddenLinesVisible, "Hidden Lines Visible"),
            new(swViewDisplayMode_e.swDisplayModeWireframe, "Wireframe") ];

        #endregion

        /// <summary>
        /// Constructor - initializes the class
        /// </summary>
		public DisplayStyle() : base(null)
		{
            // swShadedWithEdge is given as the default, and it is also the first entry in
            // DisplayStyleData.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swViewDisplayMode_e>(DISPLAY_STYLE_PARAM_ID, "Display Style", "The display style to set", this.DisplayStyleData, swViewDisplayMode_e.swShadedWithEdge));
        }

        /// <summary>
        /// The supported document types
        /// </summary>
        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes => [SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY, SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART];

        /// <summary>
        /// Whether to open assemblies when running the task in a recursive batch
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Executes the task
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Get the display style
            var displayStyle = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swViewDisplayMode_e>>(DISPLAY_STYLE_PARAM_ID).Value;

            // Wraps the open document so that its active view can be reached.
            var model = new Model(file.ModelDoc);

            // The chosen mode is assigned directly, with no check that the view took it, and
            // nothing is logged.
            model.ActiveView.DisplayMode = displayStyle;
        }

        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Enum comparison on the underlying values: Standard and every tier ordered above it
            // include this task.
            return tier >= SolidQueueTierE.Standard;
        }
    }
}
