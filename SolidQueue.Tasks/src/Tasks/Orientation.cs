using Geo.NET.Geometry;
using PrivaLor.SolidWorks;
using PrivaLor.Licensing.Client;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// Changes the orientation
    /// </summary>
    [SolidQueueTask("Orientation", "SolidQueue.Tasks.Icons.Orientation-20x20.png", "Visual", "Changes the orientation", "")]
    public class Orientation : SolidQueueTask
    {
        #region Enumeration

        /// <summary>
        /// The up axis options
        /// </summary>
        internal enum OrientationOptionE
        {
            /// <summary>
            /// The Description text is what the combo shows, since the source is built from the
            /// enum by GetEnumSource.
            /// </summary>
            [System.ComponentModel.Description("Apply Y-up view")]
            ApplyYUpViews,

            [System.ComponentModel.Description("Apply Z-up view")]
            ApplyZUpViews
        };

        #endregion

        #region Constants

        internal const string VIEW_APPLY_ID = "ViewApply";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor - initializes the class
        /// </summary>
		public Orientation() : base(null)
		{
            // No default value is passed here, unlike Display Style.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<OrientationOptionE>(VIEW_APPLY_ID, "Up axis", "Provides the capability to re-orientate the model such that either the Y or Z axis is 'up'", ComboBoxSourceData<OrientationOptionE>.GetEnumSource()));
        }

        #endregion

        /// <summary>
        /// The supported document types
        /// </summary>
        public override List<SolidWorks.Interop.swconst.swDocumentTypes_e> SupportedDocumentTypes
            => [SolidWorks.Interop.swconst.swDocumentTypes_e.swDocPART, SolidWorks.Interop.swconst.swDocumentTypes_e.swDocASSEMBLY];

        /// <summary>
        /// Whether to open assemblies when running the task in a recursive batch
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode => OpenAssemblyModeE.Resolved;

        /// <summary>
        /// Executes the task
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // Get the rotation action to be performed
            var applyViewType = this.TaskParameters.GetSingleParameter(VIEW_APPLY_ID).GetValue<OrientationOptionE>();

            Model model = new(file.ModelDoc);
            // The MathUtility turns the coordinate frames below into SOLIDWORKS math transforms.
            var mathUtil = new SolidWorksApplication(file.Sldworks).GetMathUtility();

            // The switch has no default branch, so any other value leaves the orientation as it
            // was, but the redraw and standard view update still run.
            switch (applyViewType)
            {
                case OrientationOptionE.ApplyYUpViews:
                    // The frame is built at the origin from the X and Y axes.
                    model.ActiveView.Orientation = mathUtil.CreateMathTransform(CoordinateSystem3D.CreateFromXY(Point3D.Origin, Vector3D.XAxis, Vector3D.YAxis));
                    break;
                case OrientationOptionE.ApplyZUpViews:
                    // The frame is built at the origin from the Z and Y axes, passed to
                    // CreateFromXZ in that order.
                    model.ActiveView.Orientation = mathUtil.CreateMathTransform(CoordinateSystem3D.CreateFromXZ(Point3D.Origin, Vector3D.ZAxis, Vector3D.YAxis));
                    break;
            }

            // Re-draw
            model.ActiveView.GraphicsRedraw();

            // Update the standard views
            model.Extension.UpdateStandardViews(swStandardViews_e.swFrontView);
        }

        /// <summary>
        /// Only the Pro tier and above include this task.
        /// </summary>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            return tier >= SolidQueueTierE.Professional;
        }

      
        /// <summary>
        /// If this task requires a license to run, this method can be implemented to run asynchronously in a background thread
        /// </summary>
        /// <returns>True if the task is licensed to run</returns>
        public override bool IsLicensed()
        {
            // This blocks on the async licence check with .Result. The task counts as licensed
            // only when a licence file comes back for this fixed product id.
            return new ApplicationLicensing()
                .IsFixedProductLicensedAsync("SolidQueue-SwitchMobility")
                .Result.LicenseFile != null;
        }


    }
}
