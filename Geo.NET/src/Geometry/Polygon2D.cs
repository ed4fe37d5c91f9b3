/*
 * Models a closed 2D polygon as a vertex list and answers geometric questions about it. The edges
 * come from a closed PolyLine2D built fresh from the vertices on each call. Intersection methods
 * work on that outline, while Encloses and Overlaps work on the area, using an even-odd ray test
 * plus sample points taken between the places where another element meets the outline. Transforms
 * return new polygons and leave this one unchanged. Equals compares vertex order exactly, while Is
 * accepts any cyclic rotation within tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Shapes;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// A closed polygon through its vertices (the closing edge runs from the last vertex back to the
    /// first). Intersections are with its outline; Encloses and Overlaps are about its area.
    /// </summary>
    [DataContract]
    public class Polygon2D : IElement2D<Polygon2D, Polygon3D>, ISketchElement2D, IEncloses2D, IIntersectionWith2D, IBoundingBox2D
    {
        #region Constructors

        private Polygon2D() { }

        /// <summary>
        /// A last vertex repeating the first (a closed ring) is dropped.
        /// </summary>
        [JsonConstructor]
        public Polygon2D(IEnumerable<Point2D> vertices)
        {
            // The constructor only checks the vertex count; FormsValidPolygon is not called here,
            // so crossing edges are accepted.
            if (vertices == null)
                throw new ArgumentNullException(nameof(vertices));
            // ToList copies the input, so later changes to the caller's collection do not affect
            // the polygon.
            _vertices = vertices.ToList();
            // The duplicate is dropped only when there are more than three points. For example,
            // (0,0),(1,0),(1,1),(0,0) becomes the three-vertex triangle (0,0),(1,0),(1,1).
            if (_vertices.Count > 3 && _vertices.Last().Is(_vertices.First()))
                _vertices.RemoveAt(_vertices.Count - 1);
            if (_vertices.Count < 3)
                throw new ArgumentException("A polygon needs at least three vertices", nameof(vertices));
        }

        /// <summary>
        /// The cast sends the call to the enumerable constructor so its checks run; without it the
        /// call would bind to this constructor itself.
        /// </summary>
        public Polygon2D(params Point2D[] vertices) : this((IEnumerable<Point2D>)vertices) { }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Readonly and serialized under the name "Vertices"; every geometric member reads its
        /// vertices from here.
        /// </summary>
        [DataMember(Name = "Vertices")]
        private readonly List<Point2D> _vertices = new List<Point2D>();

        /// <summary>
        /// Hands out a copy, so callers cannot change the polygon's vertices through it.
        /// </summary>
        public IEnumerable<Point2D> Vertices => _vertices.ToList();

        [JsonIgnore]
        public int VertexCount => _vertices.Count;

        /// <summary>
        /// Positive for counter-clockwise vertices (shoelace formula).
        /// </summary>
        [JsonIgnore]
        public double SignedArea => AsLines().Sum(l => l.StartPoint.X * l.EndPoint.Y - l.EndPoint.X * l.StartPoint.Y) / 2;

        /// <summary>
        /// Sums every edge, including the closing one. For the unit square (0,0),(1,0),(1,1),(0,1)
        /// the perimeter is 4.
        /// </summary>
        [JsonIgnore]
        public double Perimeter => AsLines().Sum(l => l.Length);

        #endregion

        #region Methods

        /// <summary>
        /// The edges, including the closing one.
        /// </summary>
        public IEnumerable<Line2D> AsLines() => AsPolyLine().AsLines(true);

        /// <summary>
        /// A new polyline is built on each call; the intersection methods run Collect over its
        /// segments.
        /// </summary>
        private PolyLine2D AsPolyLine() => new PolyLine2D(_vertices);

        /// <summary>
        /// Polygon3D's constructor fully validates its vertices, so a 2D polygon whose edges cross
        /// throws ArgumentException here.
        /// </summary>
        public Polygon3D ToPolygon3D(double z = 0) => new Polygon3D(_vertices.Select(v => v.ToPoint3D(z)));

        public Polygon3D GetOnPlane(Plane plane) => plane.GetOnPlane(this);

        /// <summary>
        /// Like Rotate and Scale, this maps each vertex and builds a new polygon.
        /// </summary>
        public Polygon2D Move(Vector2D vector) => new Polygon2D(_vertices.Select(v => v.Move(vector)));

        public Polygon2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise) =>
            new Polygon2D(_vertices.Select(v => v.Rotate(angle, rotationCenter, direction)));

        public Polygon2D Scale(double scalar, Point2D scaleCenter = default) => new Polygon2D(_vertices.Select(v => v.Scale(scalar, scaleCenter)));

        public Polygon2D Transform(CoordinateSystem2D coordinateSystem) => coordinateSystem.Transform(this);

        public List<Point2D> GetVertices() => _vertices.ToList();

        /// <summary>
        /// Takes the nearest point on each edge and then the nearest of those, so a point inside
        /// the polygon gets the closest point on the outline, not itself.
        /// </summary>
        public Point2D ClosestPointOnElement(Point2D point) => point.ClosestPoint(AsLines().Select(l => l.ClosestPointOnElement(point)).ToArray());

        /// <summary>
        /// A point lies on the outline when it is within tolerance of any edge, the closing edge
        /// included.
        /// </summary>
        private bool IsOnOutline(Point2D point, double tolerance) => AsLines().Any(l => l.IsPointOnElement(point, tolerance));

        /// <summary>
        /// Valid when there are at least three distinct vertices, not all on one line, and no two
        /// edges cross or touch other than neighbours at their shared vertex.
        /// </summary>
        public static bool FormsValidPolygon(out string error, double tolerance = 1e-5, params Point2D[] points)
        {
            error = null;
            // This is checked before DistinctSequence runs, so a null array never reaches it.
            if (points == null || points.Length < 3)
            {
                error = "A polygon needs at least three points";
                return false;
            }

            // Points that DistinctSequence treats as repeats within tolerance are removed before
            // the count and the later checks.
            var vertices = points.ToList().DistinctSequence(true, tolerance);
            if (vertices.Count < 3)
            {
                error = "A polygon needs at least three distinct points";
                return false;
            }

            // The modulo wraps the last edge back to the start; with four vertices, edge 3 runs
            // from vertices[3] to vertices[0].
            var edges = Enumerable.Range(0, vertices.Count).Select(i => new Line2D(vertices[i], vertices[(i + 1) % vertices.Count])).ToList();
            // Rejected when every vertex lies within tolerance of the line through the first two
            // distinct vertices.
            if (vertices.All(v => new Line2D(vertices[0], vertices[1]).DistanceToPoint(v, true) <= tolerance))
            {
                error = "The points are collinear";
                return false;
            }

            // Each unordered pair of edges is tested once.
            for (var i = 0; i < edges.Count; i++)
            for (var j = i + 1; j < edges.Count; j++)
            {
                // Adjacent edges and the first/last pair share a vertex. With four edges, pairs
                // (0,1), (1,2), (2,3) and (0,3) are neighbours, while (0,2) and (1,3) are not.
                var neighbours = j == i + 1 || (i == 0 && j == edges.Count - 1);
                if (!edges[i].IntersectionWith(edges[j], false, out var crossingPoints, tolerance))
                    continue;
                // For the wrap pair (0, last) the shared vertex is vertices[0], the start of edge
                // 0. The value only matters for neighbours.
                var shared = j == i + 1 ? edges[i].EndPoint : edges[i].StartPoint;
                // Non-neighbours may not meet at all. Neighbours may meet only at their shared
                // vertex, so any reported point elsewhere rejects the polygon.
                if (!neighbours || crossingPoints.Any(p => !p.Is(shared, tolerance)))
                {
                    error = "The edges of the polygon intersect";
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Enclosure

        /// <summary>
        /// Strictly inside by the even-odd rule; a point on the outline counts only with includeEdges.
        /// </summary>
        public bool Encloses(Point2D point, bool includeEdges = false, double tolerance = 1e-5)
        {
            // Points on the outline are handled first because the ray test below gives no stable
            // answer on an edge.
            if (IsOnOutline(point, tolerance))
                return includeEdges;

            var inside = false;
            foreach (var edge in AsLines())
            {
                var a = edge.StartPoint;
                var b = edge.EndPoint;
                // Casts a ray in +X and flips at each edge it crosses. The half-open Y test skips
                // horizontal edges, so b.Y - a.Y is never zero when the division runs. For the
                // square (0,0),(2,0),(2,2),(0,2) and point (1,1), only the edge at x = 2 lies to
                // the right, giving one flip, so the point is inside.
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < a.X + (point.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                    inside = !inside;
            }

            return inside;
        }

        /// <summary>
        /// Splits the element where it meets the outline and tests a point of every piece, so an
        /// element leaving and re-entering a concave polygon is found.
        /// </summary>
        private IEnumerable<Point2D> SamplePoints(ISketchElementWithLength2D element, double tolerance)
        {
            // Uses the element's own intersection with this outline; an element that meets the
            // outline nowhere leaves only its ends as cut points.
            element.IntersectionWith(this, out var points, tolerance);
            // Each meeting point becomes a length along the element, found with ten times the
            // tolerance because computed intersection points may sit slightly off the element. The
            // ends 0 and Length are added and everything is sorted.
            var lengths = points.Select(p => element.GetLengthAlongElement(p, tolerance * 10))
                .Concat(new[] { 0.0, element.Length }).OrderBy(l => l).ToList();
            // Both end points are always sampled, whatever the cuts.
            yield return element.GetPointAtLengthAlongElement(0);
            yield return element.GetPointAtLengthAlongElement(element.Length);
            // One midpoint per piece. A line of length 10 meeting the outline at lengths 3 and 7
            // yields samples at 0, 10, 1.5, 5 and 8.5, so a piece outside a concave polygon is
            // found.
            for (var i = 0; i < lengths.Count - 1; i++)
            {
                // Gaps no longer than tolerance are skipped, so a meeting point at an end (a
                // repeated length) adds no sample.
                if (lengths[i + 1] - lengths[i] > tolerance)
                    yield return element.GetPointAtLengthAlongElement((lengths[i] + lengths[i + 1]) / 2);
            }
        }

        private bool EnclosesElement(ISketchElementWithLength2D element, bool includeEdges, double tolerance)
        {
            // Without includeEdges, any contact with the outline disqualifies the element.
            if (!includeEdges && element.IntersectionWith(this, out _, tolerance))
                return false;
            // Samples may lie on the outline here, because with includeEdges the element may run
            // along an edge.
            return SamplePoints(element, tolerance).All(p => Encloses(p, true, tolerance));
        }

        private bool OverlapsElement(ISketchElementWithLength2D element, bool includeEdges, double tolerance)
        {
            // With includeEdges, touching the outline is already an overlap.
            if (includeEdges && element.IntersectionWith(this, out _, tolerance))
                return true;
            // Otherwise at least one sample must lie strictly inside; a line lying along an edge
            // has every sample on the outline and does not overlap.
            return SamplePoints(element, tolerance).Any(p => Encloses(p, false, tolerance));
        }

        public bool Encloses(Line2D line, bool includeEdges = false, double tolerance = 1e-5) => EnclosesElement(line, includeEdges, tolerance);

        public bool Encloses(Arc2D arc, bool includeEdges = false, double tolerance = 1e-5) => EnclosesElement(arc, includeEdges, tolerance);

        /// <summary>
        /// The centre is inside and the outline stays at least a radius away.
        /// </summary>
        public bool Encloses(Circle2D circle, bool includeEdges = false, double tolerance = 1e-5)
        {
            // The centre must lie strictly inside, whatever includeEdges is.
            if (!Encloses(circle.Center, false, tolerance))
                return false;
            var distance = AsLines().Min(l => l.DistanceToPoint(circle.Center, false));
            // With a square of side 4 centred on the circle's centre and radius 2, the distance is
            // 2: this is true with includeEdges (2 >= 2 - tolerance) and false without it (2 > 2 +
            // tolerance fails).
            return includeEdges ? distance >= circle.Radius - tolerance : distance > circle.Radius + tolerance;
        }

        /// <summary>
        /// All returns true when AsLines yields nothing, and the start-point check then decides the
        /// result.
        /// </summary>
        public bool Encloses(PolyLine2D polyline, bool includeEdges = false, double tolerance = 1e-5) =>
            polyline.AsLines().All(l => Encloses(l, includeEdges, tolerance)) && Encloses(polyline.StartPoint, includeEdges, tolerance);

        /// <summary>
        /// Only the other polygon's edges are tested, its closing edge included; because edges are
        /// sampled between outline contacts, a reflex part of this polygon that reaches outside is
        /// caught.
        /// </summary>
        public bool Encloses(Polygon2D polygon, bool includeEdges = false, double tolerance = 1e-5) =>
            polygon.AsLines().All(l => Encloses(l, includeEdges, tolerance));

        public bool Encloses(Rectangle2D rectangle, bool includeEdges = false, double tolerance = 1e-5) =>
            Encloses(rectangle.AsPolygon(), includeEdges, tolerance);

        #endregion

        #region Overlap

        /// <summary>
        /// Overlaps defaults to includeEdges = true, while Encloses defaults to false.
        /// </summary>
        public bool Overlaps(Line2D line, bool includeEdges = true, double tolerance = 1e-5) => OverlapsElement(line, includeEdges, tolerance);

        public bool Overlaps(Arc2D arc, bool includeEdges = true, double tolerance = 1e-5) => OverlapsElement(arc, includeEdges, tolerance);

        public bool Overlaps(Circle2D circle, bool includeEdges = true, double tolerance = 1e-5) => circle.Overlaps(this, includeEdges, tolerance);

        /// <summary>
        /// True as soon as any one segment overlaps.
        /// </summary>
        public bool Overlaps(PolyLine2D polyline, bool includeEdges = true, double tolerance = 1e-5) =>
            polyline.AsLines().Any(l => Overlaps(l, includeEdges, tolerance));

        /// <summary>
        /// Areas overlap when an edge of one runs into the other, or when a point just inside one is
        /// inside the other (which catches one polygon lying within the other, or both on the same
        /// outline).
        /// </summary>
        public bool Overlaps(Polygon2D polygon, bool includeEdges = true, double tolerance = 1e-5)
        {
            // Edge checks run in both directions, since either polygon's edges may be the ones
            // that reach into the other.
            if (polygon.AsLines().Any(l => Overlaps(l, includeEdges, tolerance)) || AsLines().Any(l => polygon.Overlaps(l, includeEdges, tolerance)))
                return true;
            // Catches overlap that involves no edge samples strictly inside, such as two polygons
            // on the same outline with includeEdges false.
            return Encloses(polygon.InteriorPoint(tolerance), false, tolerance) || polygon.Encloses(InteriorPoint(tolerance), false, tolerance);
        }

        public bool Overlaps(Rectangle2D rectangle, bool includeEdges = true, double tolerance = 1e-5) =>
            Overlaps(rectangle.AsPolygon(), includeEdges, tolerance);

        /// <summary>
        /// A point strictly inside: the centroid of the vertices when inside, otherwise a point just off
        /// the middle of an edge.
        /// </summary>
        private Point2D InteriorPoint(double tolerance)
        {
            // For convex shapes this usually lies inside; for a concave shape such as an L it can
            // fall outside or on the outline.
            var centroid = Point2D.Centroid(_vertices.ToArray());
            if (Encloses(centroid, false, tolerance))
                return centroid;
            // The offset grows with the polygon's size. For tolerance 1e-5 and perimeter 40 it is
            // max(0.001, 0.004) = 0.004.
            var step = Math.Max(tolerance * 100, Perimeter * 1e-4);
            // Zero-length edges are skipped because they give no usable direction for a normal.
            foreach (var edge in AsLines().Where(e => e.Length > 0))
            {
                // Turns the edge direction by 90 degrees; both sides are tried below because the
                // vertex order may be either way round.
                var normal = new Vector2D(-edge.Direction.J, edge.Direction.I);
                foreach (var candidate in new[] { edge.MidPoint() + normal * step, edge.MidPoint() - normal * step })
                {
                    if (Encloses(candidate, false, tolerance))
                        return candidate;
                }
            }

            // If no candidate is inside, the centroid is returned even though it may lie outside.
            return centroid;
        }

        #endregion

        #region Intersections

        public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-5) => IntersectionWith(line, infinite, out _, tolerance);

        /// <summary>
        /// The points where the line meets the outline; infinite applies to the given line only.
        /// </summary>
        public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { Line2D.IntersectionWith(s, false, line, infinite, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { s.IntersectionWith(arc, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { s.IntersectionWith(circle, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        /// <summary>
        /// Each of this polygon's edges is intersected with the other polygon's outline, so the
        /// result holds outline crossings only, never shared area.
        /// </summary>
        public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { polygon.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { polyLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            AsPolyLine().Collect(s => { continuousSketchLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance, true);

        /// <summary>
        /// The rectangle is turned into a polygon and handled as one.
        /// </summary>
        public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(rectangle.AsPolygon(), out intersectionPoints, tolerance);

        #endregion

        #region Bounding boxes

        /// <summary>
        /// Vertices are enough for every box here because the edges are straight between them.
        /// </summary>
        public Rectangle2D AxisAlignedBoundingBox() => Point2D.AxisAlignedBoundingBox(_vertices);
        public Rectangle2D OrientatedBoundingBox() => Point2D.OrientatedBoundingBox(_vertices);
        public bool CanFitWithinRectangle(Rectangle2D maxRectangle) => Point2D.CanFitWithinRectangle(maxRectangle, _vertices);
        public bool CanFitWithinRectangle(Rectangle2D maxRectangle, out Rectangle2D orientatedBoundingBox) =>
            Point2D.CanFitWithinRectangle(maxRectangle, out orientatedBoundingBox, _vertices);

        #endregion

        #region Explicit implementations

        /// <summary>
        /// The interface members forward to the typed methods, so both routes give the same result.
        /// </summary>
        ISketchElement2D ISketchElement2D.Rotate(Angle angle, Point2D rotationCenter, RotationDirectionE direction) => Rotate(angle, rotationCenter, direction);
        ISketchElement2D ISketchElement2D.Move(Vector2D vector) => Move(vector);
        ISketchElement2D ISketchElement2D.Scale(double scalar, Point2D scaleCenter) => Scale(scalar, scaleCenter);
        ISketchElement3D ISketchElement2D.GetOnPlane(Plane plane) => GetOnPlane(plane);
        ISketchElement2D ISketchElement2D.Transform(CoordinateSystem2D coordinateSystem) => Transform(coordinateSystem);

        #endregion

        #region Equality

        /// <summary>
        /// A non-polygon IElement is never equal.
        /// </summary>
        bool IEquatable<IElement>.Equals(IElement other) => other is Polygon2D polygon && Equals(polygon);
        bool IElement.Is(IElement other, double tolerance) => other is Polygon2D polygon && Is(polygon, tolerance);

        /// <summary>
        /// Same vertices in the same cyclic order, whichever vertex comes first.
        /// </summary>
        public bool Is(Polygon2D other, double tolerance = 1e-5)
        {
            if (other is null)
                return false;
            // Is accepts a cyclic rotation within tolerance, so (A,B,C) and (B,C,A) match here but
            // not in Equals.
            return _vertices.CheckPointsMatch(other._vertices, true, false, tolerance);
        }

        /// <summary>
        /// Exact comparison, vertex by vertex, starting at the same vertex.
        /// </summary>
        public bool Equals(Polygon2D other) => other is not null && _vertices.SequenceEqual(other._vertices);
        public override bool Equals(object obj) => obj is Polygon2D polygon && Equals(polygon);
        /// <summary>
        /// Order-dependent to match Equals; unchecked lets the multiply wrap instead of throwing on
        /// overflow.
        /// </summary>
        public override int GetHashCode() => _vertices.Aggregate(17, (hash, v) => unchecked(hash * 23 + v.GetHashCode()));

        /// <summary>
        /// Two nulls are equal, and a null is never equal to a polygon.
        /// </summary>
        public static bool operator ==(Polygon2D first, Polygon2D second) => first is null ? second is null : first.Equals(second);
        public static bool operator !=(Polygon2D first, Polygon2D second) => !(first == second);

        #endregion

        #region Operators

        public static Polygon2D operator +(Polygon2D polygon, Vector2D vector) => polygon.Move(vector);
        /// <summary>
        /// Subtracting moves the polygon by the negated vector.
        /// </summary>
        public static Polygon2D operator -(Polygon2D polygon, Vector2D vector) => polygon.Move(-vector);
        public static Polygon2D operator *(Polygon2D polygon, double scalar) => polygon.Scale(scalar);
        public static Polygon2D operator *(double scalar, Polygon2D polygon) => polygon.Scale(scalar);
        /// <summary>
        /// Implemented as scaling by the reciprocal.
        /// </summary>
        public static Polygon2D operator /(Polygon2D polygon, double scalar) => polygon.Scale(1 / scalar);

        #endregion

        /// <summary>
        /// Reports only the vertex count, not the coordinates.
        /// </summary>
        public override string ToString() => $"Vertices: {_vertices.Count}";
    }
}
