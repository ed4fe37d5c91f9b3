namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;

    /// <summary>
    /// Wraps coordinate system feature data, exposing its transform and the flip flag for each
    /// axis.
    /// </summary>
    public class ModelCoordinateSystemFeatureData : SolidWorksObject<CoordinateSystemFeatureData>
    {
        // --------------------------------------------------------------
        // Constructors

        public ModelCoordinateSystemFeatureData(ICoordinateSystemFeatureData coordinateSystemFeatureData)
            : base((CoordinateSystemFeatureData)coordinateSystemFeatureData)
        {
        }

        public ModelCoordinateSystemFeatureData(CoordinateSystemFeatureData coordinateSystemFeatureData)
            : base(coordinateSystemFeatureData)
        {
        }
        
        // --------------------------------------------------------------
        // Properties

        public SolidWorksMathTransform Transform
        {
            // Every read builds a new wrapper around the transform that the feature currently
            // reports.
            get { return new SolidWorksMathTransform(this._baseObject.Transform); }
        }
        
        public bool XFlipped
        {
            get { return this._baseObject.XFlipped; }
            set { this._baseObject.XFlipped = value;  }
        }

        public bool YFlipped
        {
            get { return this._baseObject.YFlipped; }
            set { this._baseObject.YFlipped = value; }
        }

        public bool ZFlipped
        {
            get { return this._baseObject.ZFlipped; }
            set { this._baseObject.ZFlipped = value; }
        }
        
        // --------------------------------------------------------------
        // Methods

        /// <summary>
        /// Creates new selection access for this feature. This access is used with ISelectionMgr to select any relevant geometry in the feature.
        /// IMPORTANT: A subsequent call must always be made to IFeatureData.ReleaseSelectionAccess to release selection access.
        /// </summary>
        /// <param name="topLevelDocument">The top level document in which this feature is contained.</param>
        /// <param name="component">Only needed when this feature is in an assembly, in which case this should be the component in which this feature exists. Default is null.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AccessSelections(Model topLevelDocument, AssemblyComponent component = null)
        {
            // The component is only needed inside an assembly; null is passed for a feature held
            // directly in the top level document.
            return this._baseObject.AccessSelections(topLevelDocument.COMObject, component?.COMObject);
        }

        /// <summary>
        /// Creates new selection access for this feature. This access is used with ISelectionMgr to select any relevant geometry in the feature.
        /// IMPORTANT: A subsequent call must always be made to IFeatureData.ReleaseSelectionAccess to release selection access.
        /// </summary>
        /// <param name="assembly">The top level document in which this feature is contained.</param>
        /// <param name="component">Only needed when this feature is in an assembly, in which case this should be the component in which this feature exists.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AccessSelections(Assembly assembly, AssemblyComponent component)
        {
            // Passes the assembly's model along as the top level document.
            return this.AccessSelections(assembly.Model, component);
        }

        /// <summary>
        /// Creates new selection access for this feature within a part. This access is used with ISelectionMgr to select any relevant geometry in the feature.
        /// IMPORTANT: A subsequent call must always be made to IFeatureData.ReleaseSelectionAccess to release selection access.
        /// </summary>
        /// <param name="part">The top level document in which this feature is contained.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AccessSelections(Part part)
        {
            // A part has no components, so the component argument is left as null.
            return this.AccessSelections(part.Model);
        }

        /// <summary>
        /// Releases selection access acquired by a previous call to IFeatureData.AccessSelections.
        /////Call this as soon as possible after you finish using a feature(feature access) or this feature's geometry(selection access) so that this feature is used less in memory.
        /// </summary>
        public void ReleaseSelectionAccess()
        {
            // Pair this with each AccessSelections call that succeeded.
            this._baseObject.ReleaseSelectionAccess();
        }

    }
}
