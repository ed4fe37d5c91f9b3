/*
 * Open 2D polyline stored as an ordered list of at least one vertex. Every operation returns a new
 * polyline or value and leaves that list as it is. AsLines supplies the straight segments. The
 * length-based queries turn those segments into a ContinuousSketchLine2D on each call and turn any
 * cut back into a polyline through FromSketchLine. Intersections run each segment against the
 * other element and merge the points in Collect, and bounding boxes hand the vertices to Point2D.
 * Is and Equals compare vertices pairwise in order, Equals with zero tolerance.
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
    /// An open chain of straight segments through its vertices. Length queries run on the chain of
    /// its lines.
    /// </summary>
    [DataContract]
    public class PolyLine2D : IElement2D<PolyLine2D, PolyLine3D>, IContinuousSketchElement2D, IBoundingBox2D
    {
        #region Constructors

        private PolyLine2D() { }

        [JsonConstructor]
        public PolyLine2D(IEnumerable<Point2D> vertices)
        {
            if (vertices == null)
                throw new ArgumentNullException(nameof(vertices));
            // Copies the sequence into the private list, enumerating it once, so later changes to
            // the caller's collection do not reach this polyline. One vertex is accepted and gives
            // a polyline with no segments and zero length.
            _vertices = vertices.ToList();
            if (_vertices.Count < 1)
                throw new ArgumentException("A polyline needs at least one vertex", nameof(vertices));
        }

        public PolyLine2D(params Point2D[] vertices) : this((IEnumerable<Point2D>)vertices) { }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "Vertices")]
        private readonly List<Point2D> _vertices = new List<Point2D>();

        /// <summary>
        /// Vertices and GetVertices each hand out a fresh copy, so callers cannot alter the stored
        /// list.
        /// </summary>
        public IEnumerable<Point2D> Vertices => _vertices.ToList();

        [JsonIgnore]
        public int VertexCount => _vertices.Count;

        /// <summary>
        /// StartPoint and EndPoint are the same point when there is a single vertex.
        /// </summary>
        [JsonIgnore]
        public Point2D StartPoint => _vertices.First();

        [JsonIgnore]
        public Point2D EndPoint => _vertices.Last();

        /// <summary>
        /// Recomputed from the segments on every access; it is zero for a single vertex because
        /// AsLines then yields nothing.
        /// </summary>
        [JsonIgnore]
        public double Length => AsLines().Sum(l => l.Length);

        #endregion

        #region Methods

        /// <summary>
        /// The segments between consecutive vertices, plus the closing one from the last vertex back
        /// to the first when closed is set.
        /// </summary>
        public IEnumerable<Line2D> AsLines(bool closed = false)
        {
            // n vertices give n−1 segments; for A, B, C with closed set, the result is AB, BC, CA.
            for (var i = 0; i < _vertices.Count - 1; i++)
                yield return new Line2D(_vertices[i], _vertices[i + 1]);
            // The closing edge needs more than two vertices, so a closed two-vertex polyline still
            // yields only its one segment and not the same edge twice.
            if (closed && _vertices.Count > 2)
                yield return new Line2D(_vertices.Last(), _vertices.First());
        }

        /// <summary>
        /// Rebuilt from AsLines on every call, so each length-based query pays for the conversion
        /// again.
        /// </summary>
        private ContinuousSketchLine2D AsSketchLine() => ContinuousSketchLine2D.FromElements(AsLines());

        /// <summary>
        /// Rebuilds the vertex list as the sketch line's start point followed by the end point of
        /// each element, in order.
        /// </summary>
        private static PolyLine2D FromSketchLine(ContinuousSketchLine2D sketchLine) =>
            new PolyLine2D(new[] { sketchLine.StartPoint }.Concat(sketchLine.Elements.Select(e => e.EndPoint)));

        /// <summary>
        /// Drops repeated vertices and vertices lying straight between their neighbours.
        /// </summary>
        public PolyLine2D Simplify(double tolerance = 1e-5)
        {
            var points = _vertices.DistinctSequence(false, tolerance);
            var simplified = new List<Point2D> { points[0] };
            // Each interior point is tested against the line from the last kept vertex to the next
            // point, not against its original neighbours. For (0,0), (1,0), (2,0), (2,1): (1,0)
            // lies on (0,0)–(2,0) and is dropped, and (2,0) is about 0.89 from (0,0)–(2,1), so it
            // stays. The result is (0,0), (2,0), (2,1).
            for (var i = 1; i < points.Count - 1; i++)
            {
                var line = new Line2D(simplified.Last(), points[i + 1]);
                if (line.DistanceToPoint(points[i], false) > tolerance)
                    simplified.Add(points[i]);
            }

            // The end point is appended after the loop, and the guard stops a one-point result
            // from gaining a second copy of its only vertex.
            if (points.Count > 1)
                simplified.Add(points.Last());
            return new PolyLine2D(simplified);
        }

        /// <summary>
        /// Every vertex gets the same given z.
        /// </summary>
        public PolyLine3D ToPolyLine3D(double z = 0) => new PolyLine3D(_vertices.Select(v => v.ToPoint3D(z)));

        public PolyLine3D GetOnPlane(Plane plane) => plane.GetOnPlane(this);

        public PolyLine2D Move(Vector2D vector) => new PolyLine2D(_vertices.Select(v => v.Move(vector)));

        public PolyLine2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise) =>
            new PolyLine2D(_vertices.Select(v => v.Rotate(angle, rotationCenter, direction)));

        public PolyLine2D Scale(double scalar, Point2D scaleCenter = default) => new PolyLine2D(_vertices.Select(v => v.Scale(scalar, scaleCenter)));

        public PolyLine2D Transform(CoordinateSystem2D coordinateSystem) => coordinateSystem.Transform(this);

        /// <summary>
        /// Enumerable.Reverse is called statically because _vertices.Reverse() would bind to
        /// List&lt;T&gt;.Reverse, which reverses the stored list in place and returns nothing.
        /// </summary>
        public PolyLine2D Invert() => new PolyLine2D(Enumerable.Reverse(_vertices));

        public List<Point2D> GetVertices() => _vertices.ToList();

        public Point2D ClosestPointOnElement(Point2D point)
        {
            // A single vertex has no segments to search, so it is its own closest point.
            if (_vertices.Count == 1)
                return StartPoint;
            // The closest point on each segment is found first, and the nearest of those is then
            // picked.
            return point.ClosestPoint(AsLines().Select(l => l.ClosestPointOnElement(point)).ToArray());
        }

        #endregion

        #region Length parametrisation

        /// <summary>
        /// Measured by length, not by vertex count: for (0,0), (2,0), (2,8) the length is 10, so
        /// the midpoint is the point at length 5, (2,3), not the middle vertex.
        /// </summary>
        public Point2D MidPoint() => GetPointAtFractionAlongElement(0.5);
        public Vector2D VectorAtPoint(Point2D point) => AsSketchLine().VectorAtPoint(point);
        /// <summary>
        /// The StartPoint check lets a single-vertex polyline, which has no segments, still report
        /// its own vertex.
        /// </summary>
        public bool IsPointOnElement(Point2D point, double tolerance = 1e-5) => AsLines().Any(l => l.IsPointOnElement(point, tolerance)) || StartPoint.Is(point, tolerance);
        /// <summary>
        /// The fraction becomes a length first, so 0.25 of a polyline 10 long asks for the point at
        /// length 2.5.
        /// </summary>
        public Point2D GetPointAtFractionAlongElement(double fraction) => GetPointAtLengthAlongElement(fraction * Length);
        /// <summary>
        /// With one vertex there are no segments, so the start point comes back for any length and
        /// no sketch line is built.
        /// </summary>
        public Point2D GetPointAtLengthAlongElement(double lengthAlongElement) => _vertices.Count == 1 ? StartPoint : AsSketchLine().GetPointAtLengthAlongElement(lengthAlongElement);
        public bool GetFractionAlongElement(Point2D point, out double fraction, double tolerance = 1e-5) => AsSketchLine().GetFractionAlongElement(point, out fraction, tolerance);
        public bool GetLengthAlongElement(Point2D point, out double lengthAlongElement, double tolerance = 1e-5) => AsSketchLine().GetLengthAlongElement(point, out lengthAlongElement, tolerance);
        public double GetLengthAlongElement(Point2D point, double tolerance = 1e-5) => AsSketchLine().GetLengthAlongElement(point, tolerance);
        public double GetFractionAlongElement(Point2D point, double tolerance = 1e-5) => AsSketchLine().GetFractionAlongElement(point, tolerance);
        /// <summary>
        /// Each GetSegment overload cuts the sketch line and rebuilds a polyline from the cut's
        /// start point and element end points.
        /// </summary>
        public PolyLine2D GetSegment(Point2D startPoint, Point2D endPoint, double tolerance = 1e-5) => FromSketchLine(AsSketchLine().GetSegment(startPoint, endPoint, tolerance));
        public PolyLine2D GetSegment(Point2D startPoint, double length) => FromSketchLine(AsSketchLine().GetSegment(startPoint, length));
        public PolyLine2D GetSegment(double length, bool fromStart) => FromSketchLine(AsSketchLine().GetSegment(length, fromStart));

        #endregion

        #region Intersections

        /// <summary>
        /// Gathers the points each segment yields, without repeating a point shared by two segments.
        /// Polygons pass closed to include their closing edge.
        /// </summary>
        internal bool Collect(Func<Line2D, List<Point2D>> intersect, out List<Point2D> intersectionPoints, double tolerance, bool closed = false)
        {
            intersectionPoints = new List<Point2D>();
            // A crossing exactly at a shared vertex is reported by both adjacent segments; the
            // tolerance check keeps only the first, and the list stays in segment order.
            foreach (var point in AsLines(closed).SelectMany(intersect))
            {
                if (!intersectionPoints.Any(p => p.Is(point, tolerance)))
                    intersectionPoints.Add(point);
            }

            // True when at least one distinct point was found; otherwise the out list is empty,
            // not null.
            return intersectionPoints.Any();
        }

        /// <summary>
        /// Throws the points away and keeps only whether any were found.
        /// </summary>
        public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-5) => IntersectionWith(line, infinite, out _, tolerance);

        /// <summary>
        /// The segments are finite; infinite applies to the given line only.
        /// </summary>
        public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { Line2D.IntersectionWith(s, false, line, infinite, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        /// <summary>
        /// The segment is tested as finite against the arc here and against the circle below; for
        /// polygons, polylines and sketch lines the other element is asked to intersect the
        /// segment, still as finite.
        /// </summary>
        public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { s.IntersectionWith(arc, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { s.IntersectionWith(circle, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { polygon.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        /// <summary>
        /// Polyline against polyline is nested: each segment here goes through the other polyline's
        /// Collect, so every pair of segments is tried.
        /// </summary>
        public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { polyLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            Collect(s => { continuousSketchLine.IntersectionWith(s, false, out var p, tolerance); return p; }, out intersectionPoints, tolerance);

        /// <summary>
        /// A rectangle is handled as its polygon outline.
        /// </summary>
        public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(rectangle.AsPolygon(), out intersectionPoints, tolerance);

        #endregion

        #region Bounding boxes

        /// <summary>
        /// Bounding boxes use only the vertices, which is enough because the pieces between them
        /// are straight.
        /// </summary>
        public Rectangle2D AxisAlignedBoundingBox() => Point2D.AxisAlignedBoundingBox(_vertices);
        public Rectangle2D OrientatedBoundingBox() => Point2D.OrientatedBoundingBox(_vertices);
        public bool CanFitWithinRectangle(Rectangle2D maxRectangle) => Point2D.CanFitWithinRectangle(maxRectangle, _vertices);
        public bool CanFitWithinRectangle(Rectangle2D maxRectangle, out Rectangle2D orientatedBoundingBox) =>
            Point2D.CanFitWithinRectangle(maxRectangle, out orientatedBoundingBox, _vertices);

        #endregion

        #region Explicit implementations

        /// <summary>
        /// Interface members forward to the public methods, whose PolyLine2D result is returned as
        /// the interface type.
        /// </summary>
        ISketchElement2D ISketchElement2D.Rotate(Angle angle, Point2D rotationCenter, RotationDirectionE direction) => Rotate(angle, rotationCenter, direction);
        ISketchElement2D ISketchElement2D.Move(Vector2D vector) => Move(vector);
        ISketchElement2D ISketchElement2D.Scale(double scalar, Point2D scaleCenter) => Scale(scalar, scaleCenter);
        ISketchElement3D ISketchElement2D.GetOnPlane(Plane plane) => GetOnPlane(plane);
        ISketchElement2D ISketchElement2D.Transform(CoordinateSystem2D coordinateSystem) => Transform(coordinateSystem);
        IContinuousSketchElement2D IContinuousSketchElement2D.Transform(CoordinateSystem2D coordinateSystem) => Transform(coordinateSystem);
        IContinuousSketchElement2D IContinuousSketchElement2D.Invert() => Invert();
        IContinuousSketchElement2D IContinuousSketchElement2D.GetSegment(Point2D startPoint, double length) => GetSegment(startPoint, length);
        IContinuousSketchElement2D IContinuousSketchElement2D.GetSegment(double length, bool fromStart) => GetSegment(length, fromStart);
        IContinuousSketchElement2D ISketchElementWithLength2D.GetSegment(Point2D startPoint, Point2D endPoint, double tolerance) => GetSegment(startPoint, endPoint, tolerance);

        #endregion

        #region Equality

        bool IEquatable<IElement>.Equals(IElement other) => other is PolyLine2D polyLine && Equals(polyLine);
        bool IElement.Is(IElement other, double tolerance) => other is PolyLine2D polyLine && Is(polyLine, tolerance);
        /// <summary>
        /// With matchInverse, reversed order also matches, so A, B, C counts as the same as C, B,
        /// A.
        /// </summary>
        bool IContinuousSketchElement2D.Is(IContinuousSketchElement2D other, bool matchInverse, double tolerance) =>
            other is PolyLine2D polyLine && (Is(polyLine, tolerance) || (matchInverse && Invert().Is(polyLine, tolerance)));

        /// <summary>
        /// Same vertices in the same order.
        /// </summary>
        public bool Is(PolyLine2D other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            // A null other or a different vertex count fails before any pairwise comparison.
            if (other is null || other._vertices.Count != _vertices.Count)
                return false;
            // Vertices are paired by position through Zip, so the same points in another order or
            // from another starting vertex do not match.
            return _vertices.Zip(other._vertices).All(p => p.First.Is(p.Second, tolerance));
        }

        /// <summary>
        /// Equals is Is with zero tolerance, so Equals(null) returns false instead of throwing.
        /// </summary>
        public bool Equals(PolyLine2D other) => Is(other, 0);
        public override bool Equals(object obj) => obj is PolyLine2D polyLine && Equals(polyLine);
        /// <summary>
        /// Order-sensitive hash: start at 17, then for each vertex multiply by 23 and add the
        /// vertex hash, wrapping on overflow.
        /// </summary>
        public override int GetHashCode() => _vertices.Aggregate(17, (hash, v) => unchecked(hash * 23 + v.GetHashCode()));

        /// <summary>
        /// Null on the left is handled here, and two nulls compare equal.
        /// </summary>
        public static bool operator ==(PolyLine2D first, PolyLine2D second) => first is null ? second is null : first.Equals(second);
        public static bool operator !=(PolyLine2D first, PolyLine2D second) => !(first == second);

        #endregion

        #region Operators

        /// <summary>
        /// Unary minus gives the polyline with its vertex order reversed.
        /// </summary>
        public static PolyLine2D operator -(PolyLine2D polyLine) => polyLine.Invert();
        public static PolyLine2D operator +(PolyLine2D polyLine, Vector2D vector) => polyLine.Move(vector);
        public static PolyLine2D operator -(PolyLine2D polyLine, Vector2D vector) => polyLine.Move(-vector);
        public static PolyLine2D operator *(PolyLine2D polyLine, double scalar) => polyLine.Scale(scalar);
        public static PolyLine2D operator *(double scalar, PolyLine2D polyLine) => polyLine.Scale(scalar);
        /// <summary>
        /// Division scales by the reciprocal of the divisor about the default centre.
        /// </summary>
        public static PolyLine2D operator /(PolyLine2D polyLine, double scalar) => polyLine.Scale(1 / scalar);

        #endregion

        public override string ToString() => $"Vertices: {_vertices.Count}";
    }
}
