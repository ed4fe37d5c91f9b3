/*
 * Models a 2D segment as a value type: moving, rotating, scaling, reversing or placing it in a
 * frame builds a new Line2D from the transformed end points. Positions along it come from one
 * shared parameter, the foot of a point as a fraction of start-to-end. The distance,
 * closest-point, on-element and length queries all use it, clamped to [0, 1] for the segment. Arcs
 * filter the circle result, and polygons, polylines, sketch lines and rectangles receive the work
 * with this line treated as a segment. Equals is exact, while Is compares the end points within a
 * tolerance.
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
    /// Immutable straight segment from StartPoint to EndPoint. The line-line and line-circle
    /// maths of the library live here; arcs, circles and polygons delegate to it.
    /// </summary>
    [DataContract]
    public struct Line2D : IElement2D<Line2D, Line3D>, IContinuousSketchElement2D
    {
        #region Constructors

        /// <summary>
        /// Both end points are stored as given, and a zero-length line is allowed; the methods that
        /// go through Parameter treat it as the single point at StartPoint.
        /// </summary>
        [JsonConstructor]
        public Line2D(Point2D startPoint, Point2D endPoint)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "StartPoint")]
        private readonly Point2D _startPoint;
        public Point2D StartPoint => _startPoint;

        [DataMember(Name = "EndPoint")]
        private readonly Point2D _endPoint;
        public Point2D EndPoint => _endPoint;

        /// <summary>
        /// Computed on every read from the two points, so nothing stored can fall out of step with
        /// them.
        /// </summary>
        [JsonIgnore]
        public double Length => StartPoint.DistanceTo(EndPoint);

        /// <summary>
        /// The unit vector from start to end.
        /// </summary>
        [JsonIgnore]
        public Vector2D Direction => (EndPoint - StartPoint).UnitVector;

        #endregion

        #region Methods

        /// <summary>
        /// Halfway along start-to-end: for (0,0)-(4,2) this is (2,1).
        /// </summary>
        public Point2D MidPoint() => StartPoint + (EndPoint - StartPoint) / 2;

        /// <summary>
        /// Same points in reverse order; the unary minus operator and the matchInverse comparison
        /// both go through this.
        /// </summary>
        public Line2D Invert() => new Line2D(EndPoint, StartPoint);

        public Line3D ToLine3D(double z = 0) => new Line3D(StartPoint.ToPoint3D(z), EndPoint.ToPoint3D(z));

        /// <summary>
        /// The plane lifts the line into 3D, so where the line lands depends on that plane's own
        /// frame.
        /// </summary>
        public Line3D GetOnPlane(Plane plane) => plane.GetOnPlane(this);

        public Line2D Move(Vector2D vector) => new Line2D(StartPoint + vector, EndPoint + vector);

        /// <summary>
        /// Each end point turns with the same angle, centre and direction; the default centre is
        /// default(Point2D).
        /// </summary>
        public Line2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise) =>
            new Line2D(StartPoint.Rotate(angle, rotationCenter, direction), EndPoint.Rotate(angle, rotationCenter, direction));

        public Line2D Scale(double scalar, Point2D scaleCenter = default) =>
            new Line2D(StartPoint.Scale(scalar, scaleCenter), EndPoint.Scale(scalar, scaleCenter));

        /// <summary>
        /// The frame's Transform(Line2D) maps both end points from local to global coordinates.
        /// </summary>
        public Line2D Transform(CoordinateSystem2D coordinateSystem) => coordinateSystem.Transform(this);

        /// <summary>
        /// A fresh list on each call, so callers may change it without touching the line.
        /// </summary>
        public List<Point2D> GetVertices() => new List<Point2D> { StartPoint, EndPoint };

        /// <summary>
        /// Position of the point's foot along the line as a multiple of the line's length.
        /// </summary>
        private double Parameter(Point2D point)
        {
            // Projects start-to-point onto start-to-end and divides by the squared length, giving
            // 0 at StartPoint and 1 at EndPoint. For (0,0)-(10,0) the point (3,5) gives 0.3 and
            // (15,0) gives 1.5. A zero-length line returns 0 rather than dividing by zero.
            var vector = EndPoint - StartPoint;
            var lengthSquared = vector.DotProduct(vector);
            return lengthSquared == 0 ? 0 : (point - StartPoint).DotProduct(vector) / lengthSquared;
        }

        /// <summary>
        /// Linear and unclamped, so parameters outside [0, 1] land on the infinite line beyond the
        /// ends.
        /// </summary>
        private Point2D PointAtParameter(double parameter) => StartPoint + (EndPoint - StartPoint) * parameter;

        /// <summary>
        /// Distance to the segment, or to the infinite line through it.
        /// </summary>
        public double DistanceToPoint(Point2D point, bool infinite)
        {
            var parameter = Parameter(point);
            // For a segment the foot is clamped to the ends, so a point past an end is measured to
            // that end. For (0,0)-(10,0) the point (13,4) clamps 1.3 to 1 and gives 5, while the
            // infinite line gives 4.
            if (!infinite)
                parameter = Math.Max(0, Math.Min(1, parameter));
            return PointAtParameter(parameter).DistanceTo(point);
        }

        /// <summary>
        /// The parameter is clamped to [0, 1], so the result is always a point of the segment,
        /// never of its extension.
        /// </summary>
        public Point2D ClosestPointOnElement(Point2D point) => PointAtParameter(Math.Max(0, Math.Min(1, Parameter(point))));

        /// <summary>
        /// Uses the segment distance, so a point on the extension beyond an end is not on the
        /// element.
        /// </summary>
        public bool IsPointOnElement(Point2D point, double tolerance = 1e-5) => DistanceToPoint(point, false) <= tolerance;

        public Vector2D VectorAtPoint(Point2D point)
        {
            // Checked with the default tolerance; every point of a straight line has the same
            // tangent, so the answer is simply Direction.
            if (!IsPointOnElement(point))
                throw new ArgumentException("The point is not on the line", nameof(point));
            return Direction;
        }

        #endregion

        #region Length parametrisation

        /// <summary>
        /// The fraction scales the length and shares its clamping: 0.25 of an 8-long line is 2 from
        /// the start, and fractions outside [0, 1] give an end point.
        /// </summary>
        public Point2D GetPointAtFractionAlongElement(double fraction) => GetPointAtLengthAlongElement(fraction * Length);

        /// <summary>
        /// Lengths beyond either end are clamped to that end.
        /// </summary>
        public Point2D GetPointAtLengthAlongElement(double lengthAlongElement)
        {
            // On a zero-length line every non-negative length returns EndPoint and every negative
            // one StartPoint, which is the same point there.
            if (lengthAlongElement >= Length)
                return EndPoint;
            if (lengthAlongElement <= 0)
                return StartPoint;
            // Only lengths strictly inside (0, Length) reach this, so Direction is taken here only
            // on a line of nonzero length.
            return StartPoint + Direction * lengthAlongElement;
        }

        public bool GetLengthAlongElement(Point2D point, out double lengthAlongElement, double tolerance = 1e-5)
        {
            // Zeroed first so the out value is defined when the method returns false.
            lengthAlongElement = 0;
            if (!IsPointOnElement(point, tolerance))
                return false;
            // A point within tolerance past an end has a parameter just outside [0, 1]; clamping
            // reports it as 0 or as the full length.
            lengthAlongElement = Math.Max(0, Math.Min(1, Parameter(point))) * Length;
            return true;
        }

        public bool GetFractionAlongElement(Point2D point, out double fraction, double tolerance = 1e-5)
        {
            fraction = 0;
            if (!IsPointOnElement(point, tolerance))
                return false;
            // Clamped the same way, so the fraction always lies in [0, 1].
            fraction = Math.Max(0, Math.Min(1, Parameter(point)));
            return true;
        }

        /// <summary>
        /// Throws where the out-parameter overload would return false; the fraction form below does
        /// the same.
        /// </summary>
        public double GetLengthAlongElement(Point2D point, double tolerance = 1e-5)
        {
            if (!GetLengthAlongElement(point, out var length, tolerance))
                throw new ArgumentException("The point is not on the element");
            return length;
        }

        public double GetFractionAlongElement(Point2D point, double tolerance = 1e-5)
        {
            if (!GetFractionAlongElement(point, out var fraction, tolerance))
                throw new ArgumentException("The point is not on the element");
            return fraction;
        }

        public Line2D GetSegment(Point2D startPoint, Point2D endPoint, double tolerance = 1e-5)
        {
            if (!IsPointOnElement(startPoint, tolerance))
                throw new ArgumentException("The start point must be along the line", nameof(startPoint));
            if (!IsPointOnElement(endPoint, tolerance))
                throw new ArgumentException("The end point must be along the line", nameof(endPoint));
            // The points are kept as given and in that order, so passing them backward along this
            // line yields a reversed segment. They are only checked to lie within tolerance of
            // this segment.
            return new Line2D(startPoint, endPoint);
        }

        public Line2D GetSegment(Point2D startPoint, double length)
        {
            // startPoint is placed on the line with the default tolerance.
            if (!GetLengthAlongElement(startPoint, out var startLength))
                throw new ArgumentException("The start point must be along the line", nameof(startPoint));
            // The end is clamped. On a 10-long line, a start 4 along with length 3 ends 7 along,
            // length 8 stops at EndPoint, and length −3 runs back to 1 along.
            return new Line2D(startPoint, GetPointAtLengthAlongElement(startLength + length));
        }

        /// <summary>
        /// The first length of the line, or the last one running back from the end.
        /// </summary>
        public Line2D GetSegment(double length, bool fromStart)
        {
            // The check allows 1e-5 of slack either side; any overshoot it lets through is clamped
            // when the point is taken.
            if (length < -1e-5 || length > Length + 1e-5)
                throw new ArgumentOutOfRangeException(nameof(length), "The specified length must be greater than or equal to 0 and less than or equal to the length");
            // From the end, the segment begins at EndPoint and runs toward the start: on a 10-long
            // line, length 3 gives EndPoint to the point 7 along, the reverse of this line's
            // direction.
            return fromStart
                ? new Line2D(StartPoint, GetPointAtLengthAlongElement(length))
                : new Line2D(EndPoint, GetPointAtLengthAlongElement(Length - length));
        }

        #endregion

        #region Intersections

        /// <summary>
        /// Crossing of two lines, each either a segment or infinite. Overlapping collinear lines give
        /// the ends of the shared part.
        /// </summary>
        internal static bool IntersectionWith(Line2D first, bool firstInfinite, Line2D second, bool secondInfinite, out List<Point2D> intersectionPoints, double tolerance)
        {
            // Created before any return so the out list is never null, even when false comes back.
            intersectionPoints = new List<Point2D>();
            var d1 = first.EndPoint - first.StartPoint;
            var d2 = second.EndPoint - second.StartPoint;
            // The scalar cross of the two directions is zero for parallel lines, and it also
            // serves as the denominator of the crossing parameter below.
            var denominator = d1.CrossProduct(d2);
            // Each line's own flag decides whether "on it" means within tolerance of the segment
            // or of the infinite line.
            bool OnFirst(Point2D p) => first.DistanceToPoint(p, firstInfinite) <= tolerance;
            bool OnSecond(Point2D p) => second.DistanceToPoint(p, secondInfinite) <= tolerance;

            // The parallel threshold scales with the product of the lengths, with a floor of 1 so
            // short lines compare against an absolute 1e-12. A parallel pair also returns false
            // whenever both lines are infinite, collinear or not.
            if (Math.Abs(denominator) <= 1e-12 * Math.Max(1, d1.Length * d2.Length))
            {
                // Parallel: only collinear lines meet, at the ends of the part they share.
                if (first.DistanceToPoint(second.StartPoint, true) > tolerance || (firstInfinite && secondInfinite))
                    return false;
                // Each end point lying on both lines is kept once, the first line's ends before
                // the second's. So (0,0)-(4,0) against (2,0)-(6,0) gives (4,0) then (2,0). When
                // one line is infinite, both ends of the other qualify.
                foreach (var point in new[] { first.StartPoint, first.EndPoint, second.StartPoint, second.EndPoint })
                {
                    if (OnFirst(point) && OnSecond(point) && !intersectionPoints.Any(p => p.Is(point, tolerance)))
                        intersectionPoints.Add(point);
                }

                return intersectionPoints.Any();
            }

            // t is the parameter on the first line where it crosses the second line's infinite
            // extension. For (0,0)-(2,0) against (1,-1)-(1,1), t is 0.5, giving the point (1,0).
            var t = (second.StartPoint - first.StartPoint).CrossProduct(d2) / denominator;
            var point1 = first.PointAtParameter(t);
            // Bounds are checked by distance rather than by t, so a crossing within tolerance past
            // a segment end still counts.
            if (OnFirst(point1) && OnSecond(point1))
                intersectionPoints.Add(point1);
            return intersectionPoints.Any();
        }

        /// <summary>
        /// Same test with the points thrown away.
        /// </summary>
        public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-5) => IntersectionWith(line, infinite, out _, tolerance);

        /// <summary>
        /// With infinite set both lines are taken as infinite.
        /// </summary>
        public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(this, infinite, line, infinite, out intersectionPoints, tolerance);

        /// <summary>
        /// Solves |S + t·d − C| = r; a line within the tolerance of touching gives the touching point.
        /// </summary>
        public bool IntersectionWith(Circle2D circle, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            intersectionPoints = new List<Point2D>();
            var length = Length;
            // A zero-length line has no direction to project along, so it never meets a circle
            // here.
            if (length == 0)
                return false;

            var direction = Direction;
            // along is how far the centre projects along the line from StartPoint, and foot is
            // that projected point; distance is the centre's distance from the infinite line.
            var along = (circle.Center - StartPoint).DotProduct(direction);
            var foot = StartPoint + direction * along;
            var distance = foot.DistanceTo(circle.Center);
            if (distance > circle.Radius + tolerance)
                return false;

            // half is half the chord, floored at 0 for a line passing just outside within
            // tolerance. For (0,0)-(10,0) and centre (5,3) with radius 5, along is 5 and half is
            // 4, so the candidates 1 and 9 give (1,0) and (9,0).
            var half = Math.Sqrt(Math.Max(0, circle.Radius * circle.Radius - distance * distance));
            // Compared with half the tolerance, so two crossings closer together than the
            // tolerance merge into the single foot point.
            var candidates = half <= tolerance / 2 ? new[] { along } : new[] { along - half, along + half };
            foreach (var position in candidates)
            {
                // For a segment each candidate must lie within tolerance of [0, Length]; an
                // infinite line keeps both.
                if (infinite || (position >= -tolerance && position <= length + tolerance))
                    intersectionPoints.Add(StartPoint + direction * position);
            }

            return intersectionPoints.Any();
        }

        public bool IntersectionWith(Arc2D arc, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            // The bool result is not needed because the circle's list is empty whenever nothing
            // was found; IsPointOnArc then keeps only the points the arc accepts.
            IntersectionWith(arc.Circle, infinite, out var circlePoints, tolerance);
            intersectionPoints = circlePoints.Where(p => arc.IsPointOnArc(p, tolerance)).ToList();
            return intersectionPoints.Any();
        }

        /// <summary>
        /// The overloads without an infinite flag treat this line as a segment; the shape overloads
        /// below pass this line to that shape's own intersection method.
        /// </summary>
        public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(arc, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(circle, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            polygon.IntersectionWith(this, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            polyLine.IntersectionWith(this, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            continuousSketchLine.IntersectionWith(this, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-5) =>
            rectangle.IntersectionWith(this, false, out intersectionPoints, tolerance);

        #endregion

        #region Explicit implementations

        /// <summary>
        /// Explicit interface members forward to the typed methods above and box the resulting
        /// Line2D as the interface type.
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

        /// <summary>
        /// Only another Line2D can be equal or alike; any other element type gives false.
        /// </summary>
        bool IEquatable<IElement>.Equals(IElement other) => other is Line2D line && Equals(line);
        bool IElement.Is(IElement other, double tolerance) => other is Line2D line && Is(line, tolerance);
        bool IContinuousSketchElement2D.Is(IContinuousSketchElement2D other, bool matchInverse, double tolerance) =>
            other is Line2D line && Is(line, matchInverse, tolerance);

        /// <summary>
        /// Start is compared with start and end with end, so a line and its reverse differ unless
        /// matchInverse is set.
        /// </summary>
        public bool Is(Line2D other, double tolerance = 1e-5) =>
            StartPoint.Is(other.StartPoint, tolerance) && EndPoint.Is(other.EndPoint, tolerance);

        /// <summary>
        /// matchInverse adds a second try against the reversed line, so (0,0)-(1,0) then matches
        /// (1,0)-(0,0).
        /// </summary>
        public bool Is(Line2D other, bool matchInverse, double tolerance = 1e-5) =>
            Is(other, tolerance) || (matchInverse && Invert().Is(other, tolerance));

        /// <summary>
        /// Exact comparison with no tolerance; GetHashCode combines the same two points, so equal
        /// lines hash alike.
        /// </summary>
        public bool Equals(Line2D other) => StartPoint.Equals(other.StartPoint) && EndPoint.Equals(other.EndPoint);
        public override bool Equals(object obj) => obj is Line2D line && Equals(line);
        public override int GetHashCode() => HashCode.Combine(StartPoint, EndPoint);

        public static bool operator ==(Line2D first, Line2D second) => first.Equals(second);
        public static bool operator !=(Line2D first, Line2D second) => !first.Equals(second);

        #endregion

        #region Operators

        /// <summary>
        /// Unary minus reverses the line, + and − move it by a vector, and * and / scale it through
        /// Scale with its default centre, / using the reciprocal factor.
        /// </summary>
        public static Line2D operator -(Line2D line) => line.Invert();
        public static Line2D operator +(Line2D line, Vector2D vector) => line.Move(vector);
        public static Line2D operator -(Line2D line, Vector2D vector) => line.Move(-vector);
        public static Line2D operator *(Line2D line, double scalar) => line.Scale(scalar);
        public static Line2D operator *(double scalar, Line2D line) => line.Scale(scalar);
        public static Line2D operator /(Line2D line, double scalar) => line.Scale(1 / scalar);

        #endregion

        public override string ToString() => $"StartPoint: {StartPoint}, EndPoint: {EndPoint}";
    }
}
