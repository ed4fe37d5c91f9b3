namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;

    /// <summary>
    /// Wraps bounding box feature data so its options can be read and set with typed values.
    /// </summary>
    public class ModelBoundingBoxFeatureData : SolidWorksObject<BoundingBoxFeatureData>
    {

        // --------------------------------------------------------------
        // Constructors

        public ModelBoundingBoxFeatureData(IBoundingBoxFeatureData boundingBoxFeatureData)
            : base((BoundingBoxFeatureData)boundingBoxFeatureData)
        {
        }

        public ModelBoundingBoxFeatureData(BoundingBoxFeatureData boundingBoxFeatureData)
            : base(boundingBoxFeatureData)
        {
        }

        // --------------------------------------------------------------
        // Properties

        public bool IncludeEnvelopeComponents
        {
            get { return _baseObject.IncludeEnvelopeComponents; }
            set { _baseObject.IncludeEnvelopeComponents = value;  }
        }

        public bool IncludeHiddenBodies
        {
            get { return this._baseObject.IncludeHiddenBodies; }
            set { this._baseObject.IncludeHiddenBodies = value; }
        }
        
        public bool IncludeHiddenComponents
        {
            get { return this._baseObject.IncludeHiddenComponents; }
            set { this._baseObject.IncludeHiddenComponents = value; }
        }

        public bool IncludeSurfaces
        {
            get { return this._baseObject.IncludeSurfaces; }
            set { this._baseObject.IncludeSurfaces = value; }
        }

        /// <summary>
        /// Only reference planes and faces get wrapped; any other kind of planar entity, or none,
        /// comes back as null.
        /// </summary>
        public ISolidWorksObject PlanarEntity
        {
            get
            {
                var planarEntity = this._baseObject.PlanarEntity;
                if (planarEntity is IRefPlane refPlane)
                {
                    return new ModelReferencePlane(refPlane);
                }
                else if (planarEntity is IFace2 face)
                {
                    return new ModelFace(face);
                }
                else
                {
                    return null;
                }
            }
            // Assigning null throws a NullReferenceException here, because COMObject is read from
            // the value with no null check.
            set { this._baseObject.PlanarEntity = value.COMObject; }
        }

        public swGlobalBoundingBoxFitOptions_e ReferenceFaceOrPlane
        {
            // The stored integer is cast to the fit options enum, so a value with no matching
            // member passes through unchecked.
            get { return (swGlobalBoundingBoxFitOptions_e)(this._baseObject.ReferenceFaceOrPlane); }
            set { this._baseObject.ReferenceFaceOrPlane = (int)value; }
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
            // Passing no component sends null to the application, which is how a feature that sits
            // directly in the top level document is described.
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
            // Uses the model behind the assembly as the top level document, so the same selection
            // access rules apply.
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
            // A part needs no component, so the optional component is left as null.
            return this.AccessSelections(part.Model);
        }

        /// <summary>
        /// Releases selection access acquired by a previous call to IFeatureData.AccessSelections.
        /////Call this as soon as possible after you finish using a feature(feature access) or this feature's geometry(selection access) so that this feature is used less in memory.
        /// </summary>
        public void ReleaseSelectionAccess()
        {
            // Every successful AccessSelections call should be paired with this release.
            this._baseObject.ReleaseSelectionAccess();
        }

    }
}
