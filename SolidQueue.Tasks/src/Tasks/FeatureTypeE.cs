/*
 * Maps SolidWorks feature type name strings to broader feature kinds. Each member's
 * FeatureTypeNames attribute lists the raw type names it covers, and an optional Description gives
 * its display text. The members fall into four regions: mates, solid features, reference geometry
 * and surfacing features. Several raw names often share one member, and members such as Fillet or
 * Sketch carry type names but no Description.
 */
using System.ComponentModel;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Geo;

namespace SolidQueue.Tasks
{
    /// <summary>
    /// No member has an explicit value, so values count up from 0 in declaration order: Mate is 0,
    /// Extrude is 1 and CutExtrude is 2. Inserting or reordering a member changes the number of
    /// every member after it, which matters wherever the numeric value is stored.
    /// </summary>
    public enum FeatureTypeE
    {
        #region Mates

        /// <summary>
        /// Every mate type name in this list, dimensioned or not, maps to the single Mate kind, so
        /// this enum does not tell a coincident mate from a gear mate.
        /// </summary>
        [FeatureTypeNames("MateCamTangent",
                          "MateCoincident",
                          "MateConcentric",
                          "MateDistanceDim",
                          "MateGearDim",
                          "MateHinge",
                          "MateInPlace",
                          "MateLimitDistanceDim",
                          "MateLinearCoupler",
                          "MateLock",
                          "MateParallel",
                          "MatePerpendicular",
                          "MatePlanarAngleDim",
                          "MateProfileCenter",
                          "MateRackPinionDim",
                          "MateScrew",
                          "MateSlot",
                          "MateSymmetric",
                          "MateTangent",
                          "MateUniversalJoint",
                          "MateWidth")]
        Mate,
        #endregion Mates

        #region Solid Features

        /// <summary>
        /// BaseBody, Boss, BossThin and Extrusion all map to Extrude, so thin and non-thin forms
        /// are not told apart here. CutExtrude and Revolve below do the same with their thin names.
        /// </summary>
        [Description("Extruded Boss/Base")]
        [FeatureTypeNames("BaseBody", "Boss", "BossThin", "Extrusion")]
        Extrude,

        [Description("Extruded Cut")]
        [FeatureTypeNames("Cut", "CutThin")]
        CutExtrude,

        [Description("Revolved Boss/Base")]
        [FeatureTypeNames("Revolution", "RevolutionThin")]
        Revolve,

        [Description("Revolved Cut")]
        [FeatureTypeNames("RevCut")]
        CutRevolve,

        [Description("Swept Boss/Base")]
        [FeatureTypeNames("Sweep")]
        Sweep,

        [Description("Swept Cut")]
        [FeatureTypeNames("SweepCut")]
        SweptCut,

        [Description("Lofted Boss/Base")]
        [FeatureTypeNames("Blend")]
        Loft,

        [Description("Lofted Cut")]
        [FeatureTypeNames("BlendCut")]
        LoftedCut,

        [FeatureTypeNames("Thicken")]
        Thicken,

        [Description("Thickened Cut")]
        [FeatureTypeNames("ThickenCut")]
        ThickenedCut,

        /// <summary>
        /// The second name contains spaces, unlike every other type name in this enum, so a lookup
        /// has to compare the whole string, spaces included.
        /// </summary>
        [FeatureTypeNames("Fillet", "Round fillet corner")]
        Fillet,

        [FeatureTypeNames("Chamfer")]
        Chamfer,

        [FeatureTypeNames("Rib")]
        Rib,

        [FeatureTypeNames("Scale")]
        Scale,

        [FeatureTypeNames("Shell")]
        Shell,

        [FeatureTypeNames("Draft")]
        Draft,

        [Description("Move/Copy Body")]
        [FeatureTypeNames("MoveCopyBody")]
        MoveCopyBody,

        [Description("Simple Hole")]
        [FeatureTypeNames("SketchHole")]
        SimpleHole,

        [Description("Hole Wizard")]
        [FeatureTypeNames("HoleWzd")]
        HoleWizard,

        [Description("Advanced Hole Wizard")]
        [FeatureTypeNames("AdvHoleWzd")]
        AdvancedHole,

        /// <summary>
        /// Thread is matched by the SweepThread type name rather than by a name like its own.
        /// </summary>
        [FeatureTypeNames("SweepThread")]
        Thread,

        [Description("Hole Series")]
        [FeatureTypeNames("HoleSeries")]
        HoleSeries,

        [FeatureTypeNames("Dome")]
        Dome,

        [FeatureTypeNames("Deform")]
        Deform,

        /// <summary>
        /// Indent is matched by the Punch type name.
        /// </summary>
        [FeatureTypeNames("Punch")]
        Indent,

        /// <summary>
        /// Flex is matched by the Bending type name.
        /// </summary>
        [FeatureTypeNames("Bending")]
        Flex,

        [FeatureTypeNames("Imported")]
        Imported,

        [FeatureTypeNames("Cavity")]
        Cavity,

        #endregion Solid Features

        #region Reference Geometry

        /// <summary>
        /// This region's six members carry the same type names as the like-named members of
        /// FeatureTypeHideReplaceE. Editing a list here without editing the other makes the two
        /// enums classify the same feature differently.
        /// </summary>
        [Description("Reference Axis")]
        [FeatureTypeNames("RefAxis")]
        ReferenceAxis,

        /// <summary>
        /// LiveSection and GroundPlane are classed together with RefPlane as one ReferencePlane
        /// kind.
        /// </summary>
        [Description("Reference Plane")]
        [FeatureTypeNames("LiveSection", "GroundPlane", "RefPlane")]
        ReferencePlane,

        /// <summary>
        /// Sketch has no Description, and both the 3DProfileFeature and ProfileFeature names map to
        /// it.
        /// </summary>
        [FeatureTypeNames("3DProfileFeature", "ProfileFeature")]
        Sketch,

        /// <summary>
        /// Four curve type names, including the imported and composite ones, map to one
        /// ReferenceCurve kind.
        /// </summary>
        [Description("Reference Curve")]
        [FeatureTypeNames("3DSplineCurve",
                          "CompositeCurve",
                          "ImportedCurve",
                          "RefCurve")]
        ReferenceCurve,

        [Description("Split Line")]
        [FeatureTypeNames("PLine")]
        SplitLine,

        [Description("Reference Point")]
        [FeatureTypeNames("RefPoint")]
        ReferencePoint,

        #endregion Reference Geometry

        #region Surfacing Features

        /// <summary>
        /// Surface kinds are matched by their own type names, separate from the solid ones above.
        /// For example, BlendRefSurface gives SurfaceLoft, while Blend gives Loft.
        /// </summary>
        [Description("Surface Loft")]
        [FeatureTypeNames("BlendRefSurface")]
        SurfaceLoft,

        [Description("Extend Surface")]
        [FeatureTypeNames("ExtendRefSurface")]
        ExtendedSurface,

        [Description("Surface Extrude")]
        [FeatureTypeNames("ExtruRefSurface")]
        ExtrudedSurface,

        [Description("Fill Surface")]
        [FeatureTypeNames("FillRefSurface")]
        FillSurface,

        [Description("Surface Flatten")]
        [FeatureTypeNames("FlattenSurface")]
        SurfaceFlatten,

        [Description("Mid Surface")]
        [FeatureTypeNames("MidRefSurface")]
        MidSurface,

        [Description("Offset Surface")]
        [FeatureTypeNames("OffsetRefSuface")]
        OffsetSurface,

        [Description("Planar Surface")]
        [FeatureTypeNames("PlanarSurface")]
        PlanarSurface,

        [Description("Surface Radiate")]
        [FeatureTypeNames("RadiateRefSurface")]
        SurfaceRadiate,

        /// <summary>
        /// ImportedSurface is matched by RefSurface, whereas Imported above takes the Imported type
        /// name.
        /// </summary>
        [Description("Imported Surface")]
        [FeatureTypeNames("RefSurface")]
        ImportedSurface,

        [Description("Revolved Surface")]
        [FeatureTypeNames("RevolvRefSurf")]
        RevolvedSurface,

        [Description("Ruled Surface")]
        [FeatureTypeNames("RuledSrfFromEdge")]
        RuledSurface,

        [Description("Knit Surface")]
        [FeatureTypeNames("SewRefSurface")]
        KnitSurface,

        [Description("Cut with Surface")]
        [FeatureTypeNames("SurfCut")]
        CutWithSurface,

        [Description("Swept Surface")]
        [FeatureTypeNames("SweepRefSurface")]
        SweptSurface,

        [Description("Trim Surface")]
        [FeatureTypeNames("TrimRefSurface")]
        TrimSurface,

        [Description("Untrim Surface")]
        [FeatureTypeNames("UnTrimRefSurf")]
        UntrimSurface

        #endregion Surfacing Features
    }
}
