using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.swconst;
    using global::SolidWorks.Interop.sldworks;

    /// <summary>
    /// Wraps save body feature data and pairs each body with its save path.
    /// </summary>
    public class ModelSaveBodyFeatureData : SolidWorksObject<SaveBodyFeatureData>
    {
        // --------------------------------------------------------------
        // Constructors

        public ModelSaveBodyFeatureData(ISaveBodyFeatureData saveBodyFeatureData)
            : base((SaveBodyFeatureData)saveBodyFeatureData)
        {
        }

        public ModelSaveBodyFeatureData(SaveBodyFeatureData saveBodyFeatureData)
            : base(saveBodyFeatureData)
        {
        }

        // --------------------------------------------------------------
        // Properties

        public string AssemblyPath
        {
            get { return this._baseObject.AssemblyPath; }
            set { this._baseObject.AssemblyPath = value; }
        }
        
        public bool ConsumeBody
        {
            get { return this._baseObject.ConsumeBody; }
            set { this._baseObject.ConsumeBody = value; }
        }

        public bool CopyCustomProperties
        {
            get { return this._baseObject.CopyCustomProperties; }
            set { this._baseObject.CopyCustomProperties = value; }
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
            // The component is null unless the feature lives inside an assembly component.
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
            // No component is passed for a part.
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
        
        /// <summary>
        /// Adds one or more save body features.
        /// </summary>
        public bool AddSaveBodies(List<SaveBody> bodies)
        {
            // The bodies array and the paths array are built from the same list in the same order,
            // so index i of each refers to the same save body.
            var swBodies = bodies.Select(b => b.Body.COMObject).ToArray();
            var bodyPaths = bodies.Select(b => b.SaveFilePath).ToArray();
            return this._baseObject.AddSaveBodies(swBodies, bodyPaths);
        }
        
        /// <summary>
        /// Gets the bodies and whether it have been saved.
        /// </summary>
        public List<SaveBody> GetSaveBodies(out List<bool> savedStatus)
        {
            object swBodiesObject;
            object bodyPathsObject;
            object savedStatusObject;
            // The three arrays come back as plain objects and must be cast before they can be
            // used.
            this._baseObject.GetSaveBodies(out swBodiesObject, out bodyPathsObject, out savedStatusObject);
            var swBodies = ((object[])swBodiesObject).Cast<IBody2>().ToArray();
            var bodyPaths = (string[])bodyPathsObject;
            var savedStatusArray = (bool[])savedStatusObject;
            
            // The bodies, paths and flags are matched by index, so arrays of different lengths
            // cannot be paired and the call throws.
            if ((swBodies.Length != bodyPaths.Length) || (swBodies.Length != savedStatusArray.Length))
            {
                throw new Exception("SolidWorks returned mismatched arrays");
            }

            var bodies = new List<SaveBody>();
            for (int i = 0; i < swBodies.Length; i++)
            {
                // Entry i pairs bodyPaths[i] with swBodies[i], and savedStatus[i] below belongs to
                // the same body.
                bodies.Add(new SaveBody(bodyPaths[i], new PartBody(swBodies[i])));
            }
            savedStatus = savedStatusArray.ToList();
            
            return bodies;
        }
        
        /// <summary>
        /// Gets the number of save bodies.
        /// </summary>
        public int GetSaveBodiesCount()
        {
            return this._baseObject.GetSaveBodiesCount();
        }
        
        /// <summary>
        /// Removes one or more save body features.
        /// </summary>
        public bool RemoveSaveBodies(List<PartBody> bodies)
        {
            // Bodies are matched by their COM objects; any save path is not part of the match.
            return this._baseObject.RemoveSaveBodies(bodies.Select(b => b.COMObject).ToArray());
        }

        /// <summary>
        /// Removes one or more save body features.
        /// </summary>
        public bool RemoveSaveBodies(List<SaveBody> bodies)
        {
            // Only the body of each SaveBody is used, and its save path is ignored.
            return this.RemoveSaveBodies(bodies.Select(b => b.Body).ToList());
        }
    }
}
