using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET;
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorksSketchSegment = SolidWorks.Interop.sldworks.SketchSegment;
using SolidWorksSketchArc = SolidWorks.Interop.sldworks.SketchArc;
using SolidWorksSketchLine = SolidWorks.Interop.sldworks.SketchLine;
using SolidWorksSketchPoint = SolidWorks.Interop.sldworks.SketchPoint;
namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// A segment in a sketch
    /// </summary>
    public class ModelSketchSegment: SolidWorksObject<SolidWorksSketchSegment>
    {       
        /// <summary>
        /// Create a new <see cref="ModelSketchSegment"/> given a COM Interface
        /// </summary>
        /// <param name="sketchSegment">The SolidWorks <see cref="ISketchSegment"/> to convert</param>
        public ModelSketchSegment(ISketchSegment sketchSegment) : base((SolidWorksSketchSegment) sketchSegment)
        {
            //Nothing to implement
        }

        /// <summary>
        /// Create a new <see cref="ModelSketchSegment"/> given a COM Interface
        /// </summary>
        /// <param name="sketchSegment">The SolidWorks <see cref="SolidWorksSketchSegment"/> to convert</param>
        public ModelSketchSegment(SolidWorksSketchSegment sketchSegment) : base(sketchSegment)
        {
            //No code needed
        }

        /// <summary>
        /// Colour of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public System.Drawing.Color Colour
        {
            // The API stores colour as a Win32 COLORREF integer, so both directions go through the
            // extension conversions rather than a direct assignment.
            get => ColorExtension.FromColorRef(_baseObject.Color);
            set => _baseObject.Color = value.ToColorRef();
        }

        /// <summary>
        /// True if the <see cref="ModelSketchSegment"/> is construction geometry
        /// </summary>
        public bool ConstructionGeometry
        {
            get => _baseObject.ConstructionGeometry;
            set => _baseObject.ConstructionGeometry = value;
        }

        /// <summary>
        /// The layer that a <see cref="ModelSketchSegment"/> belongs to
        /// </summary>
        public string Layer        
        {
            get => _baseObject.Layer;
            set => _baseObject.Layer = value;
        }

        /// <summary>
        /// The layer override status of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public swLayerOverride_e LayerOverride
        {
            // The API exposes these properties as plain integers; the casts map them to the
            // swconst enums and back, and an integer outside the enum still casts without error.
            get => (swLayerOverride_e) _baseObject.LayerOverride;
            set => _baseObject.LayerOverride = (int) value;
        }

        /// <summary>
        /// Gets the constraint status of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public swConstrainedStatus_e ConstraintStatus => (swConstrainedStatus_e) _baseObject.Status;

        /// <summary>
        /// Gets or sets the line style of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public swLineStyles_e Style
        {
            get => (swLineStyles_e) _baseObject.Style;
            set => _baseObject.Style = (int) value;
        }

        /// <summary>
        /// Gets or sets the line weight of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public swLineWeights_e Width
        {
            get => (swLineWeights_e) _baseObject.Width;
            set => _baseObject.Width = (int) value;
        }

        /// <summary>
        ///  Returns the object type for this <see cref="ModelSketchSegment"/>.
        /// </summary>
        public swSketchSegments_e Type => (swSketchSegments_e) ((ISketchSegment) _baseObject).GetType();

        /// <summary>
        /// Deselects this <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <returns>True if the sketch segment is successfully deselected, otherwise false  </returns>
        public bool DeSelect() => _baseObject.DeSelect();

        /// <summary>
        /// Returns geometric relation applied to this <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <returns>The type of geometric relation (<see cref="swConstraintType_e"/>) applied to the specified sketch segment</returns>
        public List<swConstraintType_e> GetConstraints() => (_baseObject.GetConstraints() as Array).GetArrayAsList<swConstraintType_e>();

        /// <summary>
        /// Gets the native geometry representation of this <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <returns>The native geometry representation, if it exists, <see langword="null"/> otherwise</returns>
        public EdgeCurve GetCurve()
        {
            if ((_baseObject.GetCurve() as Curve) is Curve curve)
            {
                return new EdgeCurve(curve);
            }
            return null;
        }

        /// <summary>
        /// Gets the unique identifier of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public (int Id1, int Id2) GetID()
        {
            // The API returns the ID as a two-element int array; a null or shorter result would
            // throw here rather than return a default.
            var ids = (int[]) _baseObject.GetID();
            return (ids[0], ids[1]);
        }

        /// <summary>
        /// Gets the length of the <see cref="ModelSketchSegment"/>
        /// </summary>
        public double GetLength() => _baseObject.GetLength();
        
        /// <summary>
        /// Gets the name of the <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <returns>The name of the <see cref="ModelSketchSegment"/>, or <see langword="null"/> if no name has been assigned</returns>
        public string GetName() => _baseObject.GetName();

        /// <summary>
        /// Gets a list of sketch relations applied to this <see cref="ModelSketchSegment"/>
        /// </summary>
        public List<ModelSketchRelation> GetRelations() => (_baseObject.GetRelations() as Array).GetArrayAsList<SketchRelation, ModelSketchRelation>();

        /// <summary>
        /// Returns the number of sketch relations applied to this <see cref="ModelSketchSegment"/>
        /// </summary>
        public int GetRelationsCount() => _baseObject.GetRelationsCount();

        /// <summary>
        /// Gets the <see cref="ModelSketch"/> that this <see cref="ModelSketchSegment"/> belongs to
        /// </summary>
        public ModelSketch GetSketch() => new ModelSketch(_baseObject.GetSketch());

        /// <summary>
        /// Selects the <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <param name="append">If <see langword="true"/>, selects the sketch segment and does not clear any previously selected entities. If <see langword="false"/>, clears any previously selected entities before selecting the sketch segment</param>
        /// <param name="selectData">The <see cref="ModelSelectData"/> object for setting flyout FeatureManager callout properties when adding a selection to the current selection list</param>
        /// <returns>True if sketch segment is successfully selected, otherwise false </returns>
        public bool Select(bool append, ModelSelectData selectData = null) => _baseObject.Select4(append, selectData?.COMObject);

        /// <summary>
        /// Selects this <see cref="ModelSketchSegment"/> and all other objects connected to it, such as tangents or similar
        /// </summary>
        /// <param name="append">If <see langword="true"/>, selects the sketch segment and does not clear any previously selected entities. If <see langword="false"/>, clears any previously selected entities before selecting the sketch segment</param>
        /// <param name="selectData">The <see cref="ModelSelectData"/> object for setting flyout FeatureManager callout properties when adding a selection to the current selection list</param>
        /// <returns>True if a sketch segment is successfully selected, otherwise false</returns>
        public bool SelectChain(bool append, ModelSelectData selectData = null) => _baseObject.SelectChain(append, selectData?.COMObject);

        /// <summary>
        /// Gets the sketch block that this <see cref="ModelSketchSegment"/> belongs to
        /// </summary>
        public ModelSketchBlockInstance GetSketchBlockInstance()
        {
            // A segment inside a block instance is matched by looking through every block
            // definition's sketch for a segment with the same ID pair and type.
            var instances = GetSketch().GetSketchBlockInstances();
            if (instances.Any())
            {
                var id = GetID();
                foreach (var sketchBlockInstance in instances)
                {
                    foreach (var sketchSegment in sketchBlockInstance.Definition.GetSketch().GetAllSketchSegments())
                    {
                        // ID and type alone are not taken as proof, because the same definition
                        // segment may appear in several instances; the geometry is compared as
                        // well before accepting a match.
                        if (sketchSegment.GetID() == id && sketchSegment.Type == Type)
                        {
                            switch (Type)
                            {
                                case swSketchSegments_e.swSketchLINE:
                                    // The 0.00001 tolerance is in the default millimetre units of
                                    // GetLine2D, GetArc2D and GetPoints, so it allows differences
                                    // of 0.00001 mm.
                                    if (!AsSketchLine().GetLine2D().Is(sketchSegment.AsSketchLine().GetLine2D(), 0.00001))
                                        continue;
                                    break;
                                case swSketchSegments_e.swSketchARC:
                                    if (!AsSketchArc().GetArc2D().Is(sketchSegment.AsSketchArc().GetArc2D(), 0.00001))
                                        continue;
                                    break;
                                case swSketchSegments_e.swSketchSPLINE:
                                    if (!new PolyLine3D(AsSketchSpline().GetPoints()).Is(new PolyLine3D(sketchSegment.AsSketchSpline().GetPoints()), 0.00001))
                                        continue;
                                    break;
                                case swSketchSegments_e.swSketchELLIPSE:
                                case swSketchSegments_e.swSketchTEXT:
                                case swSketchSegments_e.swSketchPARABOLA:
                                    // These types throw even when ID and type already match, so
                                    // callers must not reach this search for such segments.
                                    throw new NotImplementedException("Not yet implemented for ellipse, text or parabola sketch segments");
                                default:
                                    throw new ArgumentOutOfRangeException(nameof(Type), "The sketch segment type is not of a known type");
                            }
                            return sketchBlockInstance;
                        }
                    }
                }
            }
            // Null means the segment is not in any block instance, including when the sketch has
            // no block instances at all.
            return null;
        }

        /// <summary>
        /// Gets the transform by which to map the sketch segment in sketch coordinates to its coordinates in 3D model space
        /// </summary>
        public SolidWorksMathTransform GetSketchSegmentToModelTransform()
        {
            // The sketch's ModelToSketchTransform is inverted to go from sketch space to model
            // space; a segment inside a block is first mapped from block space into sketch space.
            var result = GetSketch().ModelToSketchTransform.Inverse();
            var sketchBlockInstance = GetSketchBlockInstance();
            // The block-to-sketch transform is multiplied by the sketch-to-model transform in this
            // order, so block coordinates pass through the sketch before reaching the model.
            return sketchBlockInstance != null ? sketchBlockInstance.BlockToSketchTransform.Multiply(result) : result;
        }

        /// <summary>
        /// Tries to get the sketch point that starts the <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <param name="startPoint">The sketch point that starts this <see cref="ModelSketchSegment"/></param>
        /// <returns>Returns <see langword="true"/> if a starting point is supported for the sketch segment type, <see langword="false"/> otherwise</returns>
        public bool TryGetStartPoint(out ModelSketchPoint startPoint)
        {
            ISketchPoint point;
            switch (Type)
            {
                case swSketchSegments_e.swSketchLINE:
                    // The as-casts produce null rather than throwing when the COM object does not
                    // implement the interface that Type suggests; a null point then makes the
                    // method return false.
                    point = (_baseObject as SketchLine)?.GetStartPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchARC:
                    point = (_baseObject as SketchArc)?.GetStartPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchELLIPSE:
                    point = (_baseObject as SketchEllipse)?.GetStartPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchSPLINE:
                {
                    var points =
                        ((_baseObject as SketchSpline)?.GetPoints2() as Array)
                        .GetArrayAsList<ISketchPoint>();
                    // For splines the first point in GetPoints2 is taken as the start; an empty
                    // array gives null and a false result.
                    point = points.FirstOrDefault();
                    break;
                }
                case swSketchSegments_e.swSketchPARABOLA:
                    point = (_baseObject as SketchParabola)?.GetStartPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchTEXT:
                    // Text has no start point, so it returns false instead of throwing the
                    // unknown-type exception used by the default branch.
                    startPoint = null;
                    return false;
                default:
                    throw new ArgumentException($"The sketch segment is not of a known / supported type");
            }

            startPoint = point == null ? null : new ModelSketchPoint(point);
            return startPoint != null;
        }

        /// <summary>
        /// Tries to get the sketch point that ends the <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <param name="endPoint">The sketch point that ends this <see cref="ModelSketchSegment"/></param>
        /// <returns>Returns <see langword="true"/> if an ending point is supported for the sketch segment type, <see langword="false"/> otherwise</returns>
        public bool TryGetEndPoint(out ModelSketchPoint endPoint)
        {
            ISketchPoint point;
            switch (Type)
            {
                case swSketchSegments_e.swSketchARC:
                    point = (_baseObject as SketchArc)?.GetEndPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchLINE:
                    point = (_baseObject as SketchLine)?.GetEndPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchSPLINE:
                {
                    var points =
                        ((_baseObject as SketchSpline)?.GetPoints2() as Array)
                        .GetArrayAsList<ISketchPoint>();
                    // For splines the last point in GetPoints2 is taken as the end, mirroring
                    // TryGetStartPoint.
                    point = points.LastOrDefault();
                    break;
                }
                case swSketchSegments_e.swSketchPARABOLA:
                    point = (_baseObject as SketchParabola)?.GetEndPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchELLIPSE:
                    point = (_baseObject as SketchEllipse)?.GetEndPoint2() as ISketchPoint;
                    break;
                case swSketchSegments_e.swSketchTEXT:
                    endPoint = null;
                    return false;
                default:
                    throw new ArgumentException($"The sketch segment is not of a known / supported type");
            }

            endPoint = point == null ? null : new ModelSketchPoint(point);
            return endPoint != null;
        }

        /// <summary>
        /// Gets a list of sketch points used to for this <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <returns>The list of <see cref="ModelSketchPoint"/> object associated with this <see cref="ModelSketchSegment"/></returns>
        public List<ModelSketchPoint> GetAllSketchPoints()
        {
            switch (Type)
            {
                case swSketchSegments_e.swSketchARC:
                {
                    var sketchArc = AsSketchArc();
                    // A full circle has no separate start and end points, so only its centre point
                    // is returned.
                    if (sketchArc.IsCircle())
                    {
                        return new List<ModelSketchPoint>
                        {
                            sketchArc.GetCenterPoint()
                        };
                    }
                    // For an arc the order is centre, start, end; callers that index the list rely
                    // on this order.
                    return new List<ModelSketchPoint>
                    {
                        sketchArc.GetCenterPoint(),
                        sketchArc.GetStartPoint(),
                        sketchArc.GetEndPoint(),
                    };
                }
                case swSketchSegments_e.swSketchLINE:
                {
                    var sketchLine = AsSketchLine();
                    return new List<ModelSketchPoint>
                    {
                        sketchLine.GetStartPoint(),
                        sketchLine.GetEndPoint()
                    };
                }
                case swSketchSegments_e.swSketchSPLINE:
                    return AsSketchSpline().GetSketchPoints();
                case swSketchSegments_e.swSketchPARABOLA:
                case swSketchSegments_e.swSketchTEXT:
                // Ellipses also fall into this branch, so they throw even though the start and end
                // point methods support them.
                default:
                    throw new NotSupportedException(
                        $"The type '{Type}' of sketch segment is not supported");
            }
        }

        /// <summary>
        /// Gets the positions of all sketch points used for this <see cref="ModelSketchSegment"/>
        /// </summary>
        /// <param name="inMillimetres">If <see langword="true"/> the points will be converted to millimetres</param>
        /// <returns>The list of <see cref="Point3D"/> for the sketch points of this <see cref="ModelSketchSegment"/></returns>
        public List<Point3D> GetAllPoints(bool inMillimetres = true) => GetAllSketchPoints().Select(p => p.GetPoint3D(inMillimetres)).ToList();

        /// <summary>
        /// Gets the sketch element in a 2D plane if the element has a length
        /// </summary>
        /// <param name="inMillimetres">If <see langword="true"/> the points will be converted to millimetres</param>
        /// <returns>Returns the 2D element (<see langword="null"/> if the element does not exist)</returns>
        public ISketchElementWithLength2D GetSketchElement2D(bool inMillimetres = true)
        {
            switch (Type)
            {
                case swSketchSegments_e.swSketchLINE:
                    return AsSketchLine().GetLine2D(inMillimetres);
                case swSketchSegments_e.swSketchARC:
                    var sketchArc = AsSketchArc();
                    if (sketchArc.IsCircle())
                    {
                        return sketchArc.GetCircle2D(inMillimetres);
                    }
                    return sketchArc.GetArc2D(inMillimetres);
                case swSketchSegments_e.swSketchSPLINE:
                case swSketchSegments_e.swSketchELLIPSE:
                case swSketchSegments_e.swSketchPARABOLA:
                    // Curved types other than arcs are taken from the edge curve as a 3D polyline
                    // and flattened; a result that is not a PolyLine3D gives null instead of
                    // throwing.
                    var curve = GetCurve()?.GetSketchElement3D(inMillimetres) as PolyLine3D;
                    return curve?.ToPolyLine2D();
                // Text and any other type have no length, so null is returned rather than
                // throwing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the sketch element if the element has a length
        /// </summary>
        /// <param name="inMillimetres">If <see langword="true"/> the points will be converted to millimetres</param>
        /// <returns>Gets the sketch element (<see langword="null"/> if the element does not exist)</returns>
        public ISketchElementWithLength3D GetSketchElement3D(bool inMillimetres = true)
        {
            switch (Type)
            {
                case swSketchSegments_e.swSketchLINE:
                    return AsSketchLine().GetLine3D(inMillimetres);
                case swSketchSegments_e.swSketchARC:
                    var sketchArc = AsSketchArc();
                    if (sketchArc.IsCircle())
                    {
                        return sketchArc.GetCircle3D(inMillimetres);
                    }
                    return sketchArc.GetArc3D(inMillimetres);
                case swSketchSegments_e.swSketchSPLINE:
                case swSketchSegments_e.swSketchELLIPSE:
                case swSketchSegments_e.swSketchPARABOLA:
                    // Any 3D element that is not a PolyLine3D is discarded and null is returned.
                    if (GetCurve()?.GetSketchElement3D(inMillimetres) is PolyLine3D polyLine3D)
                    {
                        return polyLine3D;
                    }
                    return null;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Return this object as a <see cref="ModelSketchArc"/>
        /// </summary>
        public ModelSketchArc AsSketchArc() => _baseObject is SketchArc sketchArc ? new ModelSketchArc(sketchArc) : null;

        /// <summary>
        /// Return this object as a <see cref="ModelSketchEllipse"/>
        /// </summary>
        public ModelSketchEllipse AsSketchEllipse() => _baseObject is SketchEllipse sketchEllipse ? new ModelSketchEllipse(sketchEllipse) : null;

        /// <summary>
        /// Return this object as a <see cref="ModelSketchLine"/>
        /// </summary>
        public ModelSketchLine AsSketchLine() => _baseObject is SketchLine sketchLine ? new ModelSketchLine(sketchLine) : null;

        /// <summary>
        /// Return this as a <see cref="ModelSketchParabola"/>
        /// </summary>
        public ModelSketchParabola AsSketchParabola() => _baseObject is SketchParabola sketchParabola ? new ModelSketchParabola(sketchParabola) : null;

        /// <summary>
        /// Return this as a <see cref="ModelSketchSpline"/>
        /// </summary>
        public ModelSketchSpline AsSketchSpline() => _baseObject is SketchSpline sketchSpline ? new ModelSketchSpline(sketchSpline) : null;

        /// <summary>
        /// Returns this as a <see cref="ModelSketchText"/>
        /// </summary>
        public ModelSketchText AsSketchText() => _baseObject is SketchText sketchText ? new ModelSketchText(sketchText) : null;
    }
}
