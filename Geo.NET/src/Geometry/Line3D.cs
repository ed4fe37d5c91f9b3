/*
 * Models a 3D segment as a value type whose moves, rotations, scaling, reversal and frame
 * placement all build new lines from transformed end points. A shared parameter, the foot of a
 * point as a fraction of start-to-end, drives the distance, closest-point and length queries,
 * clamped to [0, 1] for the segment. Line-line intersection finds the mutually closest points and
 * accepts them when they nearly meet. Circles are solved in their plane or at the piercing point,
 * arcs filter the circle result, and helices, polygons, polylines and sketch lines receive the
 * work with this line as a segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Immutable straight segment in space from StartPoint to EndPoint.
    /// </summary>
    [DataContract]
    public struct Line3D : IElement3D<Line3D>, IContinuousSketchElement3D
    {
        #region Constructors

        /// <summary>
        /// A zero-length line is allowed; Parameter treats it as the single point at StartPoint.
        /// </summary>
        [JsonConstructor]
        public Line3D(Point3D startPoint, Point3D endPoint)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "StartPoint")]
        private readonly Point3D _startPoint;
        public Point3D StartPoint => _startPoint;

        [DataMember(Name = "EndPoint")]
        private readonly Point3D _endPoint;
        public Point3D EndPoint => _endPoint;

        /// <summary>
        /// Recomputed on every read from the two points.
        /// </summary>
        [JsonIgnore]
        public double Length => StartPoint.DistanceTo(EndPoint);

        /// <summary>
        /// The unit vector from start to end.
        /// </summary>
        [JsonIgnore]
        public Vector3D Direction => (EndPoint - StartPoint).UnitVector;

        #endregion

        #region Methods

        /// <summary>
        /// Halfway point: (0,0,0)-(2,4,6) gives (1,2,3).
        /// </summary>
        public Point3D MidPoint() => StartPoint + (EndPoint - StartPoint) / 2;

        /// <summary>
        /// Reverses the order of the points; the unary minus operator and matchInverse rely on it.
        /// </summary>
        public Line3D Invert() => new Line3D(EndPoint, StartPoint);

        /// <summary>
        /// Drops Z.
        /// </summary>
        public Line2D ToLine2D() => new Line2D(StartPoint.ToPoint2D(), EndPoint.ToPoint2D());

        public Line3D Move(Vector3D vector) => new Line3D(StartPoint + vector, EndPoint + vector);

        /// <summary>
        /// Both ends are rotated with identical arguments; the origin defaults to default(Point3D).
        /// </summary>
        public Line3D Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise) =>
            new Line3D(StartPoint.Rotate(angle, rotationAxis, origin, direction), EndPoint.Rotate(angle, rotationAxis, origin, direction));

        /// <summary>
        /// Unlike the 2D line, no centre can be given here; each end uses Point3D's own Scale.
        /// </summary>
        public Line3D Scale(double scalar) => new Line3D(StartPoint.Scale(scalar), EndPoint.Scale(scalar));

        /// <summary>
        /// The frame's Transform(Line3D) maps both end points from local to global coordinates.
        /// </summary>
        public Line3D Transform(CoordinateSystem3D coordinateSystem) => coordinateSystem.Transform(this);

        /// <summary>
        /// Distance to a plane changes linearly along a straight line, so with both ends within
        /// tolerance every point between them is within tolerance too.
        /// </summary>
        public bool IsOnPlane(Plane plane, double tolerance = 1e-5) => StartPoint.IsOnPlane(plane, tolerance) && EndPoint.IsOnPlane(plane, tolerance);

        private double Parameter(Point3D point)
        {
            // Fraction of start-to-end at the point's foot: for (0,0,0)-(0,0,10) the point (2,1,4)
            // gives 0.4. A zero-length line returns 0 rather than dividing by zero.
            var vector = EndPoint - StartPoint;
            var lengthSquared = vector.DotProduct(vector);
            return lengthSquared == 0 ? 0 : (point - StartPoint).DotProduct(vector) / lengthSquared;
        }

        /// <summary>
        /// Unclamped, so parameters outside [0, 1] reach the infinite line past the ends.
        /// </summary>
        private Point3D PointAtParameter(double parameter) => StartPoint + (EndPoint - StartPoint) * parameter;

        /// <summary>
        /// Distance to the segment, or to the infinite line through it.
        /// </summary>
        public double DistanceToPoint(Point3D point, bool infinite)
        {
            var parameter = Parameter(point);
            // Clamping makes a point past an end measure to that end: for (0,0,0)-(10,0,0) the
            // point (13,4,0) is 5 from the segment and 4 from the infinite line.
            if (!infinite)
                parameter = Math.Max(0, Math.Min(1, parameter));
            return PointAtParameter(parameter).DistanceTo(point);
        }

        /// <summary>
        /// Clamped to [0, 1], so the result always lies on the segment itself.
        /// </summary>
        public Point3D ClosestPointOnElement(Point3D point) => PointAtParameter(Math.Max(0, Math.Min(1, Parameter(point))));

        /// <summary>
        /// Tested against the segment, not its extension.
        /// </summary>
        public bool IsPointOnElement(Point3D point, double tolerance = 1e-5) => DistanceToPoint(point, false) <= tolerance;

        public Vector3D VectorAtPoint(Point3D point)
        {
            // Checked with the default tolerance; a straight line has one tangent, so Direction is
            // returned for any point on it.
            if (!IsPointOnElement(point))
                throw new ArgumentException("The point is not on the line", nameof(point));
            return Direction;
        }

        /// <summary>
        /// The 2D result comes from PolyLine3D's own conversion of the two-point polyline.
        /// </summary>
        public PolyLine2D ToPolyLine2D(double lengthBetweenPoints) => ToPolyLine3D(lengthBetweenPoints).ToPolyLine2D();

        /// <summary>
        /// A straight line needs no points between its ends.
        /// </summary>
        public PolyLine3D ToPolyLine3D(double lengthBetweenPoints)
        {
            // The spacing is only validated and adds no points: the result is always the two end
            // points, which already reproduce the line exactly.
            if (lengthBetweenPoints <= 0)
                throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints), "Length between points must be greater than 0.");
            return new PolyLine3D(StartPoint, EndPoint);
        }

        public PolyLine3D ToPolyLine3DWithinTolerance(double tolerance)
        {
            // The tolerance is likewise only checked; two end points have no deviation from the
            // line to reduce.
            if (tolerance <= 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), "Tolerance must be greater than 0");
            return new PolyLine3D(StartPoint, EndPoint);
        }

        #endregion

        #region Length parametrisation

        /// <summary>
        /// 0.5 of a 10-long line is 5 from the start; fractions outside [0, 1] are clamped to an
        /// end by the length method.
        /// </summary>
        public Point3D GetPointAtFractionAlongElement(double fraction) => GetPointAtLengthAlongElement(fraction * Length);

        /// <summary>
        /// Lengths beyond either end are clamped to that end.
        /// </summary>
        public Point3D GetPointAtLengthAlongElement(double lengthAlongElement)
        {
            // On a zero-length line any non-negative length returns here and any negative one at
            // the next check; both give the same point.
            if (lengthAlongElement >= Length)
                return EndPoint;
            if (lengthAlongElement <= 0)
                return StartPoint;
            // Only lengths strictly inside (0, Length) get here, so Direction is taken only on a
            // line of nonzero length.
            return StartPoint + Direction * lengthAlongElement;
        }

        public bool GetLengthAlongElement(Point3D point, out double lengthAlongElement, double tolerance = 1e-5)
        {
            // Zeroed first so the out value is defined even when false is returned.
            lengthAlongElement = 0;
            if (!IsPointOnElement(point, tolerance))
                return false;
            // A point within tolerance beyond an end has a parameter just outside [0, 1]; clamping
            // reports 0 or the full length instead.
            lengthAlongElement = Math.Max(0, Math.Min(1, Parameter(point))) * Length;
            return true;
        }

        public bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = 1e-5)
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
        public double GetLengthAlongElement(Point3D point, double tolerance = 1e-5)
        {
            if (!GetLengthAlongElement(point, out var length, tolerance))
                throw new ArgumentException("The point is not on the element");
            return length;
        }

        public double GetFractionAlongElement(Point3D point, double tolerance = 1e-5)
        {
            if (!GetFractionAlongElement(point, out var fraction, tolerance))
                throw new ArgumentException("The point is not on the element");
            return fraction;
        }

        public Line3D GetSegment(Point3D startPoint, Point3D endPoint, double tolerance = 1e-5)
        {
            if (!IsPointOnElement(startPoint, tolerance))
                throw new ArgumentException("The start point must be along the line", nameof(startPoint));
            if (!IsPointOnElement(endPoint, tolerance))
                throw new ArgumentException("The end point must be along the line", nameof(endPoint));
            // The points are kept as given and in that order, so passing them backward yields a
            // reversed segment; they are only checked against this segment within tolerance.
            return new Line3D(startPoint, endPoint);
        }

        public Line3D GetSegment(Point3D startPoint, double length)
        {
            // startPoint is placed with the default tolerance.
            if (!GetLengthAlongElement(startPoint, out var startLength))
                throw new ArgumentException("The start point must be along the line", nameof(startPoint));
            // The end is clamped: on a 10-long line, a start 4 along with length 3 ends 7 along,
            // length 8 stops at EndPoint, and length −3 runs back to 1 along.
            return new Line3D(startPoint, GetPointAtLengthAlongElement(startLength + length));
        }

        /// <summary>
        /// The first length of the line, or the last one running back from the end.
        /// </summary>
        public Line3D GetSegment(double length, bool fromStart)
        {
            // Allows 1e-5 of slack either side; any overshoot it lets through is clamped when the
            // point is taken.
            if (length < -1e-5 || length > Length + 1e-5)
                throw new ArgumentOutOfRangeException(nameof(length), "The specified length must be greater than or equal to 0 and less than or equal to the length");
            // From the end, the result begins at EndPoint and runs toward the start: on a 10-long
            // line, length 3 gives EndPoint to the point 7 along.
            return fromStart
                ? new Line3D(StartPoint, GetPointAtLengthAlongElement(length))
                : new Line3D(EndPoint, GetPointAtLengthAlongElement(Length - length));
        }

        #endregion

        #region Intersections

        /// <summary>
        /// Keeps only the yes/no answer; infinite applies to both lines.
        /// </summary>
        public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = 1e-5) => IntersectionWith(line, infinite, out _, tolerance);

        /// <summary>
        /// The lines meet where their closest points lie within the tolerance. With infinite set
        /// both lines are taken as infinite; overlapping collinear segments give the ends of the
        /// shared part.
        /// </summary>
        public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-5)
        {
            // Created before any early return so the out list is never null.
            intersectionPoints = new List<Point3D>();
            // A copy of this struct for the local function below, since a local function in a
            // struct cannot capture this.
            var first = this;
            // A single flag governs both lines here, unlike the 2D method, which takes one flag
            // per line.
            bool OnBoth(Point3D p) => first.DistanceToPoint(p, infinite) <= tolerance && line.DistanceToPoint(p, infinite) <= tolerance;

            var d1 = EndPoint - StartPoint;
            var d2 = line.EndPoint - line.StartPoint;
            // The cross product's length is zero for parallel directions; the threshold scales
            // with the product of the lengths and has a floor of 1.
            var cross = d1.CrossProduct(d2);
            if (cross.Length <= 1e-12 * Math.Max(1, d1.Length * d2.Length))
            {
                // With infinite set, any parallel pair returns false, collinear or not. Segments
                // must also be collinear, judged by the other line's start against this infinite
                // line.
                if (infinite || DistanceToPoint(line.StartPoint, true) > tolerance)
                    return false;
                // Each end lying on both segments is kept once, this line's ends first, so
                // (0,0,0)-(4,0,0) with (2,0,0)-(6,0,0) gives (4,0,0) then (2,0,0).
                foreach (var point in new[] { StartPoint, EndPoint, line.StartPoint, line.EndPoint })
                {
                    if (OnBoth(point) && !intersectionPoints.Any(p => p.Is(point, tolerance)))
                        intersectionPoints.Add(point);
                }

                return intersectionPoints.Any();
            }

            // Closest points of the two infinite lines.
            var w = StartPoint - line.StartPoint;
            // Coefficients of the closest-point problem. The denominator a·c − b² equals the
            // squared length of the cross product, so it is positive once the parallel case has
            // returned.
            var a = d1.DotProduct(d1);
            var b = d1.DotProduct(d2);
            var c = d2.DotProduct(d2);
            var d = d1.DotProduct(w);
            var e = d2.DotProduct(w);
            var denominator = a * c - b * b;
            // point1 and point2 are the mutually closest points of the infinite lines. For
            // (0,0,0)-(2,0,0) and (1,−1,1)-(1,1,1) both parameters are 0.5, giving (1,0,0) and
            // (1,0,1). They are 1 apart, so at the default tolerance nothing is reported.
            var point1 = PointAtParameter((b * e - c * d) / denominator);
            var point2 = line.PointAtParameter((a * e - b * d) / denominator);
            // The reported point is the midpoint of the two near points, and it must also lie on
            // both lines, which is how segment bounds are enforced.
            var middle = point1 + (point2 - point1) / 2;
            if (point1.DistanceTo(point2) <= tolerance && OnBoth(middle))
                intersectionPoints.Add(middle);
            return intersectionPoints.Any();
        }

        /// <summary>
        /// A line lying in the circle's plane is solved in that plane; any other line can only meet
        /// the circle where it pierces the plane.
        /// </summary>
        public bool IntersectionWith(Circle3D circle, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-5)
        {
            intersectionPoints = new List<Point3D>();
            var plane = circle.GetPlane();
            // Both ends within tolerance of the circle's plane is the test for lying in it.
            if (IsOnPlane(plane, tolerance))
            {
                // Both ends are projected into plane coordinates and met with the circle's 2D
                // form, so the 2D tangent and tolerance rules apply.
                var line2D = new Line2D(plane.ProjectOntoPlaneAs2D(StartPoint), plane.ProjectOntoPlaneAs2D(EndPoint));
                if (!line2D.IntersectionWith(circle.GetCircleIn2D(), infinite, out var points2D, tolerance))
                    return false;
                // Each 2D point is mapped back onto the plane; the 2D method has already returned
                // false if there were none.
                intersectionPoints = points2D.Select(plane.GetOnPlane).ToList();
                return true;
            }

            // A line off the plane meets it at most once, and that point counts only if its
            // distance from the centre equals the radius within tolerance.
            if (!IntersectionWith(plane, infinite, out var planePoints, tolerance))
                return false;
            intersectionPoints = planePoints.Where(p => Math.Abs(p.DistanceTo(circle.Center) - circle.Radius) <= tolerance).ToList();
            return intersectionPoints.Any();
        }

        public bool IntersectionWith(Arc3D arc, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-5)
        {
            // The circle's list is empty whenever nothing was found, so its bool result need not
            // be checked; IsPointOnArc then keeps the points the arc accepts.
            IntersectionWith(arc.Circle, infinite, out var circlePoints, tolerance);
            intersectionPoints = circlePoints.Where(p => arc.IsPointOnArc(p, tolerance)).ToList();
            return intersectionPoints.Any();
        }

        /// <summary>
        /// The point where the line pierces the plane; a line parallel to the plane gives none.
        /// </summary>
        public bool IntersectionWith(Plane plane, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-5)
        {
            intersectionPoints = new List<Point3D>();
            var d = EndPoint - StartPoint;
            // denominator is how far the line moves along the normal per unit of parameter. Near
            // zero, the line runs parallel to the plane, or lies in it, and no point is returned.
            var denominator = plane.Normal.DotProduct(d);
            if (Math.Abs(denominator) <= 1e-12 * Math.Max(1, d.Length))
                return false;

            // The start's distance along the normal, divided by that rate and negated, gives the
            // crossing parameter: a start at −1 along the normal with a rate of 2 gives 0.5, the
            // midpoint.
            var point = PointAtParameter(-plane.DistanceAlongNormalTo(StartPoint) / denominator);
            // A segment keeps the point only if it lies within tolerance of the segment; an
            // infinite line always keeps it.
            if (infinite || IsPointOnElement(point, tolerance))
                intersectionPoints.Add(point);
            return intersectionPoints.Any();
        }

        /// <summary>
        /// Overloads without an infinite flag treat this line as a segment; the helix, polygon,
        /// polyline and sketch-line ones pass this line to that shape's own method.
        /// </summary>
        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(arc, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(circle, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            IntersectionWith(plane, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            helix.IntersectionWith(this, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            polygon.IntersectionWith(this, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            polyLine.IntersectionWith(this, false, out intersectionPoints, tolerance);

        public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints, double tolerance = 1e-5) =>
            continuousSketchLine.IntersectionWith(this, false, out intersectionPoints, tolerance);

        #endregion

        #region Explicit implementations

        /// <summary>
        /// Explicit interface members forward to the typed methods and box the resulting Line3D as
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

        /// <summary>
        /// Only another Line3D can be equal or alike; other element types give false.
        /// </summary>
        bool IEquatable<IElement>.Equals(IElement other) => other is Line3D line && Equals(line);
        bool IElement.Is(IElement other, double tolerance) => other is Line3D line && Is(line, tolerance);
        bool IContinuousSketchElement3D.Is(IContinuousSketchElement3D other, bool matchInverse, double tolerance) =>
            other is Line3D line && Is(line, matchInverse, tolerance);

        /// <summary>
        /// Start is compared with start and end with end, so a reversed line fails unless
        /// matchInverse is set.
        /// </summary>
        public bool Is(Line3D other, double tolerance = 1e-5) =>
            StartPoint.Is(other.StartPoint, tolerance) && EndPoint.Is(other.EndPoint, tolerance);

        /// <summary>
        /// matchInverse adds a second try against the reversed line, so (0,0,0)-(1,1,1) then
        /// matches (1,1,1)-(0,0,0).
        /// </summary>
        public bool Is(Line3D other, bool matchInverse, double tolerance = 1e-5) =>
            Is(other, tolerance) || (matchInverse && Invert().Is(other, tolerance));

        /// <summary>
        /// Exact, tolerance-free comparison; the hash combines the same two points, so equal lines
        /// hash alike.
        /// </summary>
        public bool Equals(Line3D other) => StartPoint.Equals(other.StartPoint) && EndPoint.Equals(other.EndPoint);
        public override bool Equals(object obj) => obj is Line3D line && Equals(line);
        public override int GetHashCode() => HashCode.Combine(StartPoint, EndPoint);

        public static bool operator ==(Line3D first, Line3D second) => first.Equals(second);
        public static bool operator !=(Line3D first, Line3D second) => !first.Equals(second);

        #endregion

        #region Operators

        /// <summary>
        /// Unary minus reverses the line, + and − move it, and * and / scale it through Scale, /
        /// using the reciprocal factor.
        /// </summary>
        public static Line3D operator -(Line3D line) => line.Invert();
        public static Line3D operator +(Line3D line, Vector3D vector) => line.Move(vector);
        public static Line3D operator -(Line3D line, Vector3D vector) => line.Move(-vector);
        public static Line3D operator *(Line3D line, double scalar) => line.Scale(scalar);
        public static Line3D operator *(double scalar, Line3D line) => line.Scale(scalar);
        public static Line3D operator /(Line3D line, double scalar) => line.Scale(1 / scalar);

        #endregion

        public override string ToString() => $"StartPoint: {StartPoint}, EndPoint: {EndPoint}";
    }
}
