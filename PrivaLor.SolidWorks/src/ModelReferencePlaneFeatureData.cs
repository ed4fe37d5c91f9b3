using System;

namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.swconst;
    using global::SolidWorks.Interop.sldworks;

    /// <summary>
    /// Wraps reference plane feature data, exposing its direction, type, constraints and
    /// references.
    /// </summary>
    public class ModelReferencePlaneFeatureData : SolidWorksObject<RefPlaneFeatureData>
    {
        // --------------------------------------------------------------
        // Constructors

        public ModelReferencePlaneFeatureData(IRefPlaneFeatureData referencePlaneFeatureData)
            : base((RefPlaneFeatureData)referencePlaneFeatureData)
        {
        }

        public ModelReferencePlaneFeatureData(RefPlaneFeatureData referencePlaneFeatureData)
            : base(referencePlaneFeatureData)
        {
        }

        // --------------------------------------------------------------
        // Properties
        
        public bool ReverseDirection
        {
            get { return this._baseObject.ReverseDirection; }
            set { this._baseObject.ReverseDirection = value; }
        }

        public swRefPlaneType_e Type
        {
            // Type and Type2 both cast to the same enum; they are read from separate properties on
            // the feature data.
            get { return (swRefPlaneType_e)(this._baseObject.Type); }
        }

        public swRefPlaneType_e Type2
        {
            get { return (swRefPlaneType_e)(this._baseObject.Type2); }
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
            // Pass a component only when the plane sits inside an assembly; otherwise null is
            // sent.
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
            // Parts have no components, so none is passed on.
            return this.AccessSelections(part.Model);
        }

        /// <summary>
        /// Releases selection access acquired by a previous call to IFeatureData.AccessSelections.
        /////Call this as soon as possible after you finish using a feature(feature access) or this feature's geometry(selection access) so that this feature is used less in memory.
        /// </summary>
        public void ReleaseSelectionAccess()
        {
            // Call this after each successful AccessSelections call.
            this._baseObject.ReleaseSelectionAccess();
        }

        // --------------------------------------------------------------
        // Methods

        public swRefPlaneReferenceConstraints_e GetConstraint(swRefPlaneReferenceIndex_e index)
        {
            // The index chooses which reference the constraint belongs to, and both values travel
            // to the application as plain integers.
            return (swRefPlaneReferenceConstraints_e)(this._baseObject.get_Constraint((int)index));
        }
        
        public void SetConstraint(swRefPlaneReferenceIndex_e index, swRefPlaneReferenceConstraints_e constraint)
        {
            this._baseObject.set_Constraint((int)index, (int)constraint);
        }
        
        public ModelEntity GetReference(swRefPlaneReferenceIndex_e index)
        {
            // A missing reference, or one that is not an Entity, gives back null rather than
            // throwing.
            if (!(this._baseObject.get_Reference((int)index) is Entity entity))
            {
                return null;
            }
            return new ModelEntity(entity);
        }
        
        public void SetReference(swRefPlaneReferenceIndex_e index, ModelEntity referenceEntity)
        {
            // A null referenceEntity throws here, because COMObject is read from it with no check.
            this._baseObject.set_Reference((int)index, referenceEntity.COMObject);
        }


    }
}
