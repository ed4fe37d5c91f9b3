using System;
using Geo.NET.Geometry;
using Geo.NET.Units;
using SolidWorks.Interop.sldworks;

using ISketch = SolidWorks.Interop.sldworks.ISketch;

namespace PrivaLor.SolidWorks
{
    using System.Collections.Generic;
    using System.Linq;
    
    /// <summary>
    /// Represents a 2D or 3D sketch in a part or assembly document.
    /// </summary>
    public class ModelSketch : SolidWorksObject<Sketch>
    {
        /// <summary>
        /// Wrappers made on first use and then reused, so repeated reads return the same instance.
        /// </summary>
        private ModelFeature _modelFeature = null;
        private ModelSketchRelationManager _sketchRelationManager = null;
        /// <summary>
        /// Represents a 2D or 3D sketch in a part or assembly document.
        /// </summary>
        /// <param name="sketch">The <see cref="ISketch"/> base object.</param>
        /// <exception cref="System.ArgumentNullException"/>
        public ModelSketch(ISketch sketch) : base((Sketch)sketch) { }

        /// <summary>
        /// Represents a 2D or 3D sketch in a part or assembly document.
        /// </summary>
        /// <param name="sketch">The <see cref="Sketch"/> base object.</param>
        /// <exception cref="System.ArgumentNullException"/>
        public ModelSketch(Sketch sketch) : base(sketch) { }

        #region Properties

        /// <summary>
        /// Gets the <see cref="ModelFeature"/> object linked to the <see cref="ModelSketch"/>.
        /// </summary>
        public ModelFeature ModelFeature
        {
            // The COM sketch object is cast to IFeature, so this wraps the sketch's own feature
            // instead of looking it up.
            get => _modelFeature ?? (_modelFeature = new ModelFeature((IFeature)_baseObject));
        }

        /// <summary>
        /// Gets relations manager for the <see cref="ModelSketch"/>.
        /// </summary>
        public ModelSketchRelationManager SketchRelationManager
        {
            get => _sketchRelationManager ?? (_sketchRelationManager = new ModelSketchRelationManager(_baseObject.RelationManager));
        }

        /// <summary>
        /// Gets the transform to transform from model space to sketch space.
        /// </summary>
        public SolidWorksMathTransform ModelToSketchTransform => new SolidWorksMathTransform(_baseObject.ModelToSketchTransform);
        #endregion

        #region Methods

        /// <summary>
        /// Gets the sketch block instances in the <see cref="ModelSketch"/>.
        /// </summary>
        public List<ModelSketchBlockInstance> GetSketchBlockInstances()
        {
            return Helpers.GetArrayAsList<SketchBlockInstance, ModelSketchBlockInstance>(_baseObject.GetSketchBlockInstances() as Array);
        }

        /// <summary>
        /// Gets the number of sketch pictures in an active sketch.
        /// </summary>
        public int GetSketchPictureCount()
        {
            return _baseObject.GetSketchPictureCount();
        }

        /// <summary>
        /// Gets the sketch pictures in an active sketch.
        /// </summary>
        public List<ModelSketchPicture> GetSketchPictures()
        {
            return Helpers.GetArrayAsList<SketchPicture, ModelSketchPicture>(_baseObject.GetSketchPictures() as Array);
        }

        /// <summary>
        /// Gets the sketch points in an active sketch.
        /// </summary>
        public List<ModelSketchPoint> GetAllSketchPoints()
        {
            // Uses GetSketchPoints2; the order of the result follows the COM array, and
            // GetAllPoints relies on it.
            return Helpers.GetArrayAsList<SketchPoint, ModelSketchPoint>(_baseObject.GetSketchPoints2() as Array);
        }

        /// <summary>
        /// Gets the points of all the <see cref="ModelSketchPoint"/>s in the sketch in order.
        /// </summary>
        public List<Point3D> GetAllPoints(bool inMillimetres = true)
        {
            // Millimetres is the default; passing false leaves the conversion to GetPoint3D.
            return GetAllSketchPoints().Select(p => p.GetPoint3D(inMillimetres)).ToList();
        }

        /// <summary>
        /// Gets the sketch segments from the active sketch.
        /// </summary>
        public List<ModelSketchSegment> GetAllSketchSegments()
        {
            // Rebuilt on every call; the list does not follow later edits to the sketch.
            return Helpers.GetArrayAsList<SketchSegment, ModelSketchSegment>(_baseObject.GetSketchSegments() as Array);
        }

        /// <summary>
        /// Gets the sketch contours from the active sketch.
        /// </summary>
        public List<ModelSketchContour> GetSketchContours()
        {
            return Helpers.GetArrayAsList<SketchContour, ModelSketchContour>(_baseObject.GetSketchContours() as Array);
        }

        /// <summary>
        /// Gets the sketch regions in the 2D sketch <see cref="ModelSketch"/>.
        /// </summary>
        /// <returns>
        /// A list of the <see cref="ModelSketchRegion"/>s in the sketch.
        /// </returns>
        public List<ModelSketchRegion> GetSketchRegions()
        {
            return Helpers.GetArrayAsList<SketchRegion, ModelSketchRegion>(_baseObject.GetSketchRegions() as Array);
        }

        /// <summary>
        /// Determines whether the sketch is 3D
        /// or has any sketch items that extend into the third dimension.
        /// </summary>
        public bool Is3D()
        {
            return _baseObject.Is3D();
        }
        #endregion
    }
}
