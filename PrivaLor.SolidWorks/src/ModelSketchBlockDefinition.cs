using SolidWorks.Interop.sldworks;

using ISketchBlockDefinition = SolidWorks.Interop.sldworks.ISketchBlockDefinition;

namespace PrivaLor.SolidWorks
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a sketch block in a part or drawing document.
    /// </summary>
    public class ModelSketchBlockDefinition : SolidWorksObject<SketchBlockDefinition>
    {
        /// <summary>
        /// Represents a sketch block in a part or drawing document.
        /// </summary>
        /// <param name="sketchBlockDefinition">The <see cref="ISketchBlockDefinition"/> base object.</param>
        public ModelSketchBlockDefinition(ISketchBlockDefinition sketchBlockDefinition) : base((SketchBlockDefinition)sketchBlockDefinition) { }

        /// <summary>
        /// Represents a sketch block in a part or drawing document.
        /// </summary>
        /// <param name="sketchBlockDefinition">The <see cref="SketchBlockDefinition"/> base object.</param>
        public ModelSketchBlockDefinition(SketchBlockDefinition sketchBlockDefinition) : base(sketchBlockDefinition) { }

        #region Properties

        /// <summary>
        /// Gets or sets the sketch block associated with file that is referenced as linked in a part document.
        /// </summary>
        public string FileName
        {
            // The file name matters only while LinkToFile is true; ToString shows both values
            // together.
            get => _baseObject.FileName;
            set => _baseObject.FileName = value;
        }

        /// <summary>
        /// Gets or sets the sketch block insertion point.
        /// </summary>
        public SolidWorksMathPoint InsertionPoint
        {
            // Each read wraps the current COM point in a new wrapper, so edits to the returned
            // wrapper take effect only when it is assigned back.
            get => new SolidWorksMathPoint(_baseObject.InsertionPoint);
            set => _baseObject.InsertionPoint = value.COMObject;
        }

        /// <summary>
        /// Gets or sets the value that determines whether a sketch block is the reference to a linked file.
        /// </summary>
        public bool LinkToFile
        {
            get => _baseObject.LinkToFile;
            set => _baseObject.LinkToFile = value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the feature in the FeatureManager design tree that represents the sketch block.
        /// </summary>
        public ModelFeature GetFeature()
        {
            // Helpers.GetObject wraps the returned feature, so a missing feature comes back from
            // here according to that helper.
            return Helpers.GetObject<Feature, ModelFeature>(_baseObject.GetFeature());
        }

        /// <summary>
        /// Gets the sketch block instances in the part that reference this sketch block definition.
        /// </summary>
        public List<ModelSketchBlockInstance> GetInstances()
        {
            // The list is built from the COM array at each call, so it does not follow later
            // instances that are added or removed.
            return Helpers.GetArrayAsList<SketchBlockInstance, ModelSketchBlockInstance>(_baseObject.GetInstances() as System.Array);
        }

        /// <summary>
        /// Gets the number of sketch block instances of this sketch block in the part.
        /// </summary>
        public int GetInstanceCount()
        {
            // Asks the COM object for the count, which avoids building the instance list just to
            // count it.
            return _baseObject.GetInstanceCount();
        }

        /// <summary>
        /// Gets the internal <see cref="Sketch"/> belonging to the <see cref="ModelSketchBlockDefinition"/>.
        /// </summary>
        public ModelSketch GetSketch()
        {
            return Helpers.GetObject<Sketch, ModelSketch>(_baseObject.GetSketch());
        }

        /// <summary>
        /// Saves the sketch block to an XML (.SldBLK) file.
        /// </summary>
        /// <param name="filePath">The path and file name to which to save the sketch block definition.</param>
        /// <returns>True if the method succeeds, false if it fails.</returns>
        public bool Save(string filePath)
        {
            return _baseObject.Save(filePath);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets a string representation of the <see cref="ModelSketchBlockDefinition"/> object.
        /// </summary>
        public override string ToString()
        {
            // The result looks like "Bolt.SldBLK (Linked to file)"; an unset FileName leaves only
            // the text in brackets.
            return $"{FileName} ({(LinkToFile ? "Linked to file" : "Not linked to file")})";
        }

        #endregion
    }
}
