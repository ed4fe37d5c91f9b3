/*
 * Groups reference geometry, sketch and body kinds into one enum. The first six members carry the
 * feature type names they stand for and, except Sketch, a display description. SolidBodies and
 * SurfaceBodies have only a description, so no feature type name maps to them through the
 * FeatureTypeNames attribute.
 */
using SolidQueue.Tasks;
using System.ComponentModel;

namespace SolidQueue.Classes
{
    internal enum FeatureTypeHideReplaceE
    {
        [FeatureTypeNames("RefAxis")]
        [Description("Reference Axis")]
        ReferenceAxis,

        [FeatureTypeNames("LiveSection", "GroundPlane", "RefPlane")]
        [Description("Reference Plane")]
        ReferencePlane,

        [FeatureTypeNames("3DProfileFeature", "ProfileFeature")]
        Sketch,

        [FeatureTypeNames("3DSplineCurve", "CompositeCurve", "ImportedCurve", "RefCurve")]
        [Description("Reference Curve")]
        ReferenceCurve,

        [FeatureTypeNames("PLine")]
        [Description("Split Line")]
        SplitLine,

        [FeatureTypeNames("RefPoint")]
        [Description("Reference Point")]
        ReferencePoint,

        [Description("Solid Bodies")]
        SolidBodies,

        [Description("Surface Bodies")]
        SurfaceBodies,
    }
} // namespace SolidQueue.Classes
