using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Contains information for a <see cref="ModelFeature.HelixFeatureType.Drawn"/>.
    /// </summary>
    public class DrawnHelixFeatureData
    {
        /// <summary>
        /// Internal, so only this assembly can build the record of the plane, sketch and helix
        /// drawn together.
        /// </summary>
        internal DrawnHelixFeatureData(ModelReferencePlane baseCirclePlane,
                                       ModelSketch baseCircleSketch,
                                       ModelFeature helixFeature)
        {
            BaseCirclePlane = baseCirclePlane;
            BaseCircleSketch = baseCircleSketch;
            HelixFeature = helixFeature;
        }

        /// <summary>
        /// The base circle <see cref="ModelReferencePlane"/> used to draw the helix.
        /// </summary>
        public ModelReferencePlane BaseCirclePlane { get; }
        /// <summary>
        /// The base sketch used to draw the helix.
        /// </summary>
        public ModelSketch BaseCircleSketch { get; }
        /// <summary>
        /// The <see cref="ModelFeature"/> that was created from the sketch and plane.
        /// </summary>
        public ModelFeature HelixFeature { get; }

        /// <summary>
        /// Deletes the <see cref="Feature"/> in <see cref="HelixFeature"/>, <see cref="BaseCircleSketch"/>
        /// and the underlying <see cref="RefPlane"/> for <see cref="BaseCirclePlane"/> from the <see cref="Model"/>.
        /// </summary>
        /// <param name="model">The <see cref="Model"/> to delete the <see cref="Feature"/> from.</param>
        public void DeleteFeatures(Model model)
        {
            // The helix is deleted first because it is built on the sketch, which is built on the
            // plane. Each item is deleted only if selecting it succeeds; Select with false
            // replaces the current selection so that DeleteSelection2 removes just that item.
            if (HelixFeature != null && HelixFeature.Select(false, 0))
                model.Extension.COMObject.DeleteSelection2(0);

            // The sketch goes before the plane it lies on, since the plane is still in use until
            // the sketch is gone.
            if (BaseCircleSketch != null && BaseCircleSketch.ModelFeature.Select(false, 0))
                model.Extension.COMObject.DeleteSelection2(0);

            // A failed select skips that delete without any error, so parts of the helix can be
            // left in the model.
            if (BaseCirclePlane != null && BaseCirclePlane.ModelFeature.Select(false, 0))
                model.Extension.COMObject.DeleteSelection2(0);
        }
    }

    /// <summary>
    /// Contains information for <see cref="DrawnHelixFeatureData"/>.
    /// </summary>
    public class DrawnSketchData
    {
        /// <summary>
        /// Contains information for <see cref="DrawnHelixFeatureData"/>.
        /// </summary>
        public DrawnSketchData(IEnumerable<ModelSketchSegment> sketchSegments, IEnumerable<ModelSketchPoint> sketchPoints)
        {
            // ToList copies the sequences now, so later changes to the source do not reach this
            // object; a null argument throws.
            SketchSegments = sketchSegments.ToList();
            SketchPoints = sketchPoints.ToList();
        }

        /// <summary>
        /// The <see cref="ModelSketchSegment"/> of the <see cref="DrawnHelixFeatureData"/>'s sketch.
        /// </summary>
        public IReadOnlyList<ModelSketchSegment> SketchSegments { get; }
        /// <summary>
        /// The <see cref="ModelSketchPoint"/> of the <see cref="DrawnHelixFeatureData"/>'s sketch.
        /// </summary>
        public IReadOnlyList<ModelSketchPoint> SketchPoints { get; }
    }
}
