/*
 * Open 3D polyline stored as an ordered list of at least one vertex; operations return new
 * polylines or values and leave that list as it is. AsLines supplies the straight segments. The
 * length-based queries rebuild a ContinuousSketchLine3D from them on each call and turn any cut
 * back into a polyline through FromSketchLine. Intersections run each segment against the other
 * element and merge the results in Collect, with IntersectSegment handling a line that may be
 * infinite. Bounding boxes pass the vertices to Point3D's builders, and Is, Equals and GetHashCode
 * all follow vertex order.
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
    /// An open chain of straight segments in space. Length queries run on the chain of its lines, and
    /// intersections are gathered segment by segment.
    /// </summary>
    [DataContract]
    public class PolyLine3D : IElement3D<PolyLine3D>, IContinuousSketchElement3D, IBoundingBox3D
    {
        #region Constructors

        private PolyLine3D() { }

        [JsonConstructor]
        public PolyLine3D(IEnumerable<Point3D> vertices)
        {
            if (vertices == null)
                throw new ArgumentNullException(nameof(vertices));
            // Copies the sequence once into the private list, so the caller's collection can
            // change afterwards without affecting this polyline. A single vertex is accepted and
            // gives no segments and zero length.
            _vertices = vertices.ToList();
            if (_vertices.Count < 1)
                throw new ArgumentException("A polyline needs at least one vertex", nameof(vertices));
        }

        public PolyLine3D(params Point3D[] vertices) : this((IEnumerable<Point3D>)vertices) { }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "Vertices")]
        private readonly List<Point3D> _vertices = new List<Point3D>();

        /// <summary>
        /// Hands out a fresh copy on each access, so callers cannot alter the stored list.
        /// </summary>
        public IEnumerable<Point3D> Vertices => _vertices.ToList();

        [JsonIgnore]
        public int VertexCount => _vertices.Count;

        /// <summary>
        /// StartPoint and EndPoint coincide when there is only one vertex.
        /// </summary>
        [JsonIgnore]
        public Point3D StartPoint => _vertices.First();

        [JsonIgnore]
        public Point3D EndPoint => _vertices.Last();

        /// <summary>
        /// Summed from the segments on each access; it is zero for a single vertex.
        /// </summary>
        [JsonIgnore]
        public double Length => AsLines().Sum(l => l.Length);

        #endregion

        #region Methods

        /// <summary>
        /// The segments between consecutive vertices, plus the closing one from the last vertex back
        /// to the first when closed is set.
        /// </summary>
        public IEnumerable<Line3D> AsLines(bool closed = false)
        {
            // n vertices give n−1 segments; for A, B, C with closed set, the result is AB, BC, CA.
            for (var i = 0; i < _vertices.Count - 1; i++)
                yield return new Line3D(_vertices[i], _vertices[i + 1]);
            // A closing edge needs more than two vertices, so a closed two-vertex polyline yields
            // its single segment only once.
            if (closed && _vertices.Count > 2)
                yield return new Line3D(_vertices.Last(), _vertices.First());
        }

        /// <summary>
        /// Rebuilt from AsLines every time it is called, so each length-based query pays for the
        /// conversion.
        /// </summary>
        private ContinuousSketchLine3D AsSketchLine() => ContinuousSketchLine3D.FromElements(AsLines());

        /// <summary>
        /// The new vertex list is the sketch line's start point followed by each element's end
        /// point, in order.
        /// </summary>
        private static PolyLine3D FromSketchLine(ContinuousSketchLine3D sketchLine) =>
            new PolyLine3D(new[] { sketchLine.StartPoint }.Concat(sketchLine.Elements.Select(e => e.EndPoint)));

        /// <summary>
        /// Drops Z.
        /// </summary>
        public PolyLine2D ToPolyLine2D() => new PolyLine2D(_vertices.Select(v => v.ToPoint2D()));

        /// <summary>
        /// The requested spacing is ignored, and Z is dropped as in ToPolyLine2D.
        /// </summary>
        PolyLine2D IContinuousSketchElement3D.ToPolyLine2D(double lengthBetweenPoints) => ToPolyLine2D();

        /// <summary>
        /// A polyline is already made of straight pieces, so it is returned as it is.
        /// </summary>
        public PolyLine3D ToPolyLine3D(double lengthBetweenPoints)
        {
            // The spacing is only checked: a value of zero or less throws, and otherwise the
            // vertices are copied unchanged into a new polyline.
            if (lengthBetweenPoints <= 0)
                throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints), "Length between points must be greater than 0.");
            return new PolyLine3D(_vertices);
        }

        public PolyLine3D ToPolyLine3DWithinTolerance(double tolerance)
        {
            // Works like ToPolyLine3D: the tolerance must be greater than zero, and the result is
            // a copy of the vertices.
            if (tolerance <= 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), "Tolerance must be greater than 0");
            return new PolyLine3D(_vertices);
        }

        public PolyLine3D Move(Vector3D vector) => new PolyLine3D(_vertices.Select(v => v.Move(vector)));

        /// <summary>
        /// Every vertex turns about the same axis through origin, so distances between vertices are
        /// kept.
        /// </summary>
        public PolyLine3D Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise) =>
            new PolyLine3D(_vertices.Select(v => v.Rotate(angle, rotationAxis, origin, direction)));

        /// <summary>
        /// Scales about the world origin, as Point3D.Scale does.
        /// </summary>
        public PolyLine3D Scale(double scalar) => new PolyLine3D(_vertices.Select(v => v.Scale(scalar)));

        public PolyLine3D Transform(CoordinateSystem3D coordinateSystem) => coordinateSystem.Transform(this);

        /// <summary>
        /// Enumerable.Reverse is called statically because the instance call would bind to
        /// List&lt;T&gt;.Reverse, which reverses the stored list in place and returns nothing.
        /// </summary>
        public PolyLine3D Invert() => new PolyLine3D(Enumerable.Reverse(_vertices));

        /// <summary>
        /// Checking the vertices is enough. Signed distance to a plane changes linearly along a
        /// straight segment, so no point between two vertices lies farther from the plane than the
        /// farther of the two.
        /// </summary>
        public bool IsOnPlane(Plane plane, double tolerance = 1e-5) => _vertices.All(v => v.IsOnPlane(plane, tolerance));

        public Point3D ClosestPointOnElement(Point3D point)
        {
            // With no segments to search, the only vertex is the closest point.
            if (_vertices.Count == 1)
                return StartPoint;
            // Point3D.ClosestPoint keeps the first of equally near candidates, so where two
            // segments meet at a vertex, the earlier segment's point is returned.
            return point.ClosestPoint(AsLines().Select(l => l.ClosestPointOnElement(point)).ToArray());
        }

        #endregion

        #region Length parametrisation

        /// <summary>
        /// Taken at half the length, not at the middle vertex: for (0,0,0), (0,0,2), (0,8,2) the
        /// length is 10, so the midpoint is the point at length 5, (0,3,2).
        /// </summary>
        public Point3D MidPoint() => GetPointAtFractionAlongElement(0.5);
        public Vector3D VectorAtPoint(Point3D point) => AsSketchLine().VectorAtPoint(point);
        /// <summary>
        /// The StartPoint check covers a single-vertex polyline, which has no segments for the
        /// first test.
        /// </summary>
        public bool IsPointOnElement(Point3D point, double tolerance = 1e-5) => AsLines().Any(l => l.IsPointOnElement(point, tolerance)) || StartPoint.Is(point, tolerance);
        public Point3D GetPointAtFractionAlongElement(double fraction) => GetPointAtLengthAlongElement(fraction * Length);
        /// <summary>
        /// With one vertex the start point comes back for any length, and no sketch line is built.
        /// </summary>
        public Point3D GetPointAtLengthAlongElement(double lengthAlongElement) => _vertices.Count == 1 ? StartPoint : AsSketchLine().GetPointAtLengthAlongElement(lengthAlongElement);
        public bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = 1e-5) => AsSketchLine().GetFractionAlongElement(point, out fraction, tolerance);
        public bool GetLengthAlongElement(Point3D point, out double lengthAlongElement, double tolerance = 1e-5) => AsSketchLine().GetLengthAlongElement(point, out lengthAlongElement, tolerance);
        public double GetLengthAlongElement(Point3D point, double tolerance = 1e-5) => AsSketchLine().GetLengthAlongElement(point, tolerance);
        public double GetFractionAlongElement(Point3D point, double tolerance = 1e-5) => AsSketchLine().GetFractionAlongElement(point, tolerance);
        /// <summary>
        /// Each GetSegment overload cuts the sketch line and rebuilds a polyline from the cut's
        /// start point and element end points.
        /// </summary>
        public PolyLine3D GetSegment(Point3D startPoint, Point3D endPoint, double tolerance = 1e-5) => FromSketchLine(AsSketchLine().GetSegment(startPoint, endPoint, tolerance));
        public PolyLine3D GetSegment(Point3D startPoint, double length) => FromSketchLine(AsSketchLine().GetSegment(startPoint, length));
        public PolyLine3D GetSegment(double length, bool fromStart) => FromSketchLine(AsSketchLine().GetSegment(length, fromStart));

        #endregion

        #region Intersections

        /// <summary>
        /// Gathers the points each segment yields, without repeating a point shared by two segments.
        /// </summary>
        internal bool Collect(Func<Line3D, List<Point3D>> intersect, out List<Point3D> intersectionPoints, double tolerance, bool closed = false)
        {
            intersectionPoints = new List<Point3D>();
            // A point where two adjacent segments meet is reported by both; the tolerance check
            // keeps the first, and the list stays in segment order.
            foreach (var point in AsLines(closed).SelectMany(intersect))
            {
                if (!intersectionPoints.Any(p => p.Is(point, tolerance)))
                    intersectionPoints.Add(point);
            }

            // The out list is always set, and empty when this returns false.
            return intersectionPoints.Any();
        }

        /// <summary>
        /// Keeps only whether any intersection exists and drops the points.
        /// </summary>
        public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = 1e-5) => IntersectionWith(line, infinite, out _, tolerance);

        /// <summary>
        /// The segments are finite; infinite applies to the given line only.
        /// </summary>
        public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => IntersectSegment(s, line, infinite, tolerance), out intersectionPoints, tolerance);

        /// <summary>
        /// A finite segment against a line that may be infinite.
        /// </summary>
        internal static List<Point3D> IntersectSegment(Line3D segment, Line3D line, bool infinite, double tolerance)
        {
            // With a finite line, a single call treats both the segment and the line as finite.
            if (!infinite)
            {
                segment.IntersectionWith(line, false, out var points, tolerance);
                return points;
            }

            // For an infinite line, the call is made on the line with true, and IsPointOnElement
            // then drops any point past the segment's ends, so every returned point lies on the
            // segment within tolerance.
            line.IntersectionWith(segment, true, out var infinitePoints, tolerance);
            return infinitePoints.Where(p => segment.IsPointOnElement(p, tolerance)).ToList();
        }

        /// <summary>
        /// Each segment is tested as finite against the arc, and against the circle below; for
        /// polygons, polylines and sketch lines the other element is asked to intersect the segment
        /// instead.
        /// </summary>
        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { s.IntersectionWith(arc, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { s.IntersectionWith(circle, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        /// <summary>
        /// Each segment meets the plane as a finite segment, so a polyline crossing the plane
        /// several times gives several points, and a crossing at a vertex counts once.
        /// </summary>
        public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { s.IntersectionWith(plane, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        /// <summary>
        /// The helix does the work here instead of Collect, and this polyline is passed to it
        /// whole.
        /// </summary>
        public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            helix.IntersectionWith(this, out intersectionPoints, tolerance);

        public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { polygon.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        /// <summary>
        /// Polyline against polyline is nested: each segment here goes through the other polyline's
        /// Collect, so every pair of segments is tried.
        /// </summary>
        public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { polyLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { continuousSketchLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        #endregion

        #region Bounding boxes

        /// <summary>
        /// Only the vertices are needed because the pieces between them are straight.
        /// </summary>
        public Cuboid AxisAlignedBoundingBox() => Point3D.AxisAlignedBoundingBox(_vertices);
        public Cuboid OrientatedBoundingBox() => Point3D.OrientatedBoundingBox(_vertices);
        public bool CanFitWithinCuboid(Cuboid maxCuboid) => Point3D.CanFitWithinCuboid(maxCuboid, _vertices);
        public bool CanFitWithinCuboid(Cuboid maxCuboid, out Cuboid orientatedBoundingBox) =>
            Point3D.CanFitWithinCuboid(maxCuboid, out orientatedBoundingBox, _vertices);

        #endregion

        #region Explicit implementations

        /// <summary>
        /// Interface members forward to the public methods, whose PolyLine3D result is returned as
        /// the interface type.
        /// </summary>
        ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis, Point3D origin, RotationDirectionE direction) =>
            Rotate(angle, rotationAxis, origin, direction);
        ISketchElement3D ISketchElement3D.Move(Vector3D vector) => Move(vector);
        ISketchElement3D ISketchElement3D.Scale(double scalar) => Scale(scalar);
        ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem) => Transform(coordinateSystem);
        IContinuousSketchElement3D IContinuousSketchElement3D.Transform(CoordinateSystem3D coordinateSystem) => Transform(coordinateSystem);
        IContinuousSketchElement3D IContinuousSketchElement3D.Invert() => Invert();
        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(Point3D startPoint, double length) => GetSegment(startPoint, length);
        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(double length, bool fromStart) => GetSegment(length, fromStart);
        IContinuousSketchElement3D ISketchElementWithLength3D.GetSegment(Point3D startPoint, Point3D endPoint, double tolerance) => GetSegment(startPoint, endPoint, tolerance);

        #endregion

        #region Equality

        bool IEquatable<IElement>.Equals(IElement other) => other is PolyLine3D polyLine && Equals(polyLine);
        bool IElement.Is(IElement other, double tolerance) => other is PolyLine3D polyLine && Is(polyLine, tolerance);
        /// <summary>
        /// With matchInverse, the reversed vertex order also matches, so A, B, C counts as the same
        /// as C, B, A.
        /// </summary>
        bool IContinuousSketchElement3D.Is(IContinuousSketchElement3D other, bool matchInverse, double tolerance) =>
            other is PolyLine3D polyLine && (Is(polyLine, tolerance) || (matchInverse && Invert().Is(polyLine, tolerance)));

        /// <summary>
        /// Same vertices in the same order.
        /// </summary>
        public bool Is(PolyLine3D other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            // A null other or a different vertex count fails before any vertices are compared.
            if (other is null || other._vertices.Count != _vertices.Count)
                return false;
            // Zip pairs vertices by position, and each pair uses Point3D.Is, which tests each
            // coordinate on its own.
            return _vertices.Zip(other._vertices).All(p => p.First.Is(p.Second, tolerance));
        }

        /// <summary>
        /// Zero tolerance means exact coordinates, and because this goes through Is, Equals(null)
        /// returns false.
        /// </summary>
        public bool Equals(PolyLine3D other) => Is(other, 0);
        public override bool Equals(object obj) => obj is PolyLine3D polyLine && Equals(polyLine);
        /// <summary>
        /// Order-sensitive hash: start at 17, then for each vertex multiply by 23 and add the
        /// vertex hash, wrapping on overflow.
        /// </summary>
        public override int GetHashCode() => _vertices.Aggregate(17, (hash, v) => unchecked(hash * 23 + v.GetHashCode()));

        /// <summary>
        /// Null on the left is handled here, and two nulls compare equal.
        /// </summary>
        public static bool operator ==(PolyLine3D first, PolyLine3D second) => first is null ? second is null : first.Equals(second);
        public static bool operator !=(PolyLine3D first, PolyLine3D second) => !(first == second);

        #endregion

        #region Operators

        /// <summary>
        /// Unary minus reverses the vertex order.
        /// </summary>
        public static PolyLine3D operator -(PolyLine3D polyLine) => polyLine.Invert();
        public static PolyLine3D operator +(PolyLine3D polyLine, Vector3D vector) => polyLine.Move(vector);
        public static PolyLine3D operator -(PolyLine3D polyLine, Vector3D vector) => polyLine.Move(-vector);
        public static PolyLine3D operator *(PolyLine3D polyLine, double scalar) => polyLine.Scale(scalar);
        public static PolyLine3D operator *(double scalar, PolyLine3D polyLine) => polyLine.Scale(scalar);
        /// <summary>
        /// Division scales about the world origin by the reciprocal of the divisor.
        /// </summary>
        public static PolyLine3D operator /(PolyLine3D polyLine, double scalar) => polyLine.Scale(1 / scalar);

        #endregion

        public override string ToString() => $"Vertices: {_vertices.Count}";
    }
}
