/*
 * Represents a circular arc in 3D as a circle, a start point, an end point and a rotation
 * direction. Most measurements (angle span, length, point lookup, containment, length along the
 * arc) project onto the circle's plane, build an Arc2D through GetArcIn2D, ask it, and map any
 * point back with GetOnPlane. Transforms return new arcs because the struct is readonly. Most
 * intersection overloads hand the work to the other element; arc-to-arc filters the circle's hits
 * by IsPointOnArc. Equality compares center, radius and end points, and treats a flipped axis with
 * reversed direction as the same arc.
 */
using Geo.NET.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Only the four private fields are data members; every derived property is marked JsonIgnore
    /// and is recomputed from those fields on each read.
    /// </summary>
    [DataContract]
    public readonly struct Arc3D : IElement3D<Arc3D>,
        IContinuousSketchElement3D, IIntersectionWith3D
    {
        /// <summary>
        /// Supplies center, radius and axis; CenterPoint, Radius, Diameter and Normal all read
        /// through it, and the plane used for every 2D projection comes from it.
        /// </summary>
        [DataMember(Name = "Circle")]
        private readonly Circle3D _circle;

        [DataMember(Name = "StartPoint")]
        private readonly Point3D _startPoint;

        [DataMember(Name = "EndPoint")]
        private readonly Point3D _endPoint;

        /// <summary>
        /// Together with the circle's axis this picks which of the two ways round the circle from
        /// start to end the arc covers.
        /// </summary>
        [DataMember(Name = "Direction")]
        private readonly RotationDirectionE _direction;

        /// <summary>
        /// Stores the values as given, with no check that the points lie on the circle; the public
        /// factories build the circle from the points they are handed. The parameter names match
        /// the public properties so System.Text.Json can bind them.
        /// </summary>
        [JsonConstructor]
        internal Arc3D(Circle3D circle, Point3D startPoint, Point3D endPoint, RotationDirectionE direction)
        {
            _circle = circle;
            _startPoint = startPoint;
            _endPoint = endPoint;
            _direction = direction;
        }

        public Circle3D Circle => _circle;

        public Point3D StartPoint => _startPoint;

        public Point3D EndPoint => _endPoint;

        public RotationDirectionE Direction => _direction;

        [JsonIgnore]
        public double Radius => Circle.Radius;

        [JsonIgnore]
        public double Diameter => Circle.Diameter;

        /// <summary>
        /// Builds a fresh Arc2D on every read, so Length, MidPoint and the sampling methods repeat
        /// that projection each time they use it.
        /// </summary>
        [JsonIgnore]
        public Angle AngleDelta => GetArcIn2D().AngleDelta;

        /// <summary>
        /// Arc length is radians times radius; a quarter turn of radius 2 gives π/2 × 2 ≈ 3.1416.
        /// </summary>
        [JsonIgnore]
        public double Length => AngleDelta.Radians * Radius;

        [JsonIgnore]
        public Point3D CenterPoint => Circle.Center;

        [JsonIgnore]
        public Vector3D Normal => Circle.Axis;

        /// <summary>
        /// Find the tangent at the given point.
        /// </summary>
        /// <param name="point">The point on the arc at which to calculate the tangent.</param>
        /// <returns>The unit vector going in the tangential direction.</returns>
        public Vector3D TangentAtPoint(Point3D point)
        {
            // Uses IsPointOnArc's default tolerance of 1e-5.
            if (!IsPointOnArc(point))
                throw new ArgumentException(
                    "The point is not on the arc", nameof(point));

            // Passing Direction makes the tangent point the way the arc is traversed, not just
            // along the circle's own sense.
            return Circle.TangentAtPoint(point, Direction);
        }

        public Plane GetPlane() => Circle.GetPlane();

        public Point3D MidPoint() => GetPointAtFractionAlongElement(0.5);

        /// <summary>
        /// Gets the portion of this arc which is between the two given points on the arc.
        /// </summary>
        /// <param name="startPoint">The start of the segment.</param>
        /// <param name="endPoint">The end of the segment.</param>
        /// <param name="tolerance">Tolerance used when checking if a point is along the arc.</param>
        /// <returns>A new arc which is in the direction of the arc from the start point to the end point.</returns>
        public Arc3D GetSegment(Point3D startPoint, Point3D endPoint, double tolerance = 1e-5)
        {
            // Both lengths are measured from this arc's StartPoint, so their order tells which way
            // the new arc must run.
            if (!GetLengthAlongElement(endPoint, out double endLength, tolerance))
                throw new ArgumentException("The end point must be along the arc", nameof(endPoint));

            if (!GetLengthAlongElement(startPoint, out var startLength, tolerance))
                throw new ArgumentException("The start point must be along the arc", nameof(startPoint));

            var direction = Direction;
            // When the requested end comes before the requested start, the direction is reversed
            // so the new arc covers the same stretch walked backwards; for an arc of length 10,
            // start at 7 and end at 3 gives a reversed arc over 3..7. Equal lengths keep the
            // direction.
            if (endLength < startLength)
                direction = direction == RotationDirectionE.Clockwise ?
                    RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise;

            return new Arc3D(Circle, startPoint, endPoint, direction);
        }

        /// <summary>
        /// Gets the segment of this arc starting at the given point and having a length equal to the given length.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public Arc3D GetSegment(Point3D startPoint, double length)
        {
            // Uses the default tolerance of 1e-5 for the on-arc check.
            if (!GetLengthAlongElement(startPoint, out var startLength))
                throw new ArgumentException("The start point must be along the arc", nameof(startPoint));

            // The lookup clamps to the arc, so a length that runs past the end yields EndPoint,
            // and a negative length that lands before StartPoint yields StartPoint; a negative
            // length that stays inside gives an earlier point, and GetSegment then reverses the
            // direction.
            var endPoint = GetPointAtLengthAlongElement(startLength + length);
            return GetSegment(startPoint, endPoint);
        }

        /// <summary>
        /// Gets a segment of the arc starting from the start point or end point.
        /// </summary>
        public Arc3D GetSegment(double length, bool fromStart)
        {
            // The 1e-5 margin lets lengths just outside [0, Length] through; the clamping in
            // GetPointAtLengthAlongElement absorbs them.
            if (length < -1e-5 || length > Length + 1e-5)
                throw new ArgumentOutOfRangeException(nameof(length),
                    "The specified length must be greater than or equal to 0 and " +
                    "less than or equal to the length");

            if(fromStart)
            {
                var endPoint = GetPointAtLengthAlongElement(length);
                return GetSegment(StartPoint, endPoint);
            }

            // Measuring on the inverted arc counts the length back from EndPoint. Because that
            // point has a smaller length than EndPoint on this arc, GetSegment reverses the
            // direction, so the result runs from EndPoint toward the start.
            var invertedEndPoint = Invert().GetPointAtLengthAlongElement(length);
            return GetSegment(EndPoint, invertedEndPoint);
        }

        /// <summary>
        /// Returns whether the point is on the arc.
        /// </summary>
        public bool IsPointOnArc(Point3D point, double tolerance = 1e-5)
        {
            // Rejects first on distance from the full circle, then decides whether the point falls
            // in the arc's angular span.
            if (!Circle.IsPointOnCircle(point, tolerance))
                return false;

            var plane = GetPlane();
            // Projecting first lets a point that is off the plane but within tolerance still
            // convert to 2D; a conversion failure after that is treated as an unexpected error.
            point = plane.ClosestPointOnElement(point);
            if (!plane.TryGetInPlaneContext(point, out Point2D point2D))
                throw new ArgumentException("Unknown error");

            var arc2D = GetArcIn2D();
            return arc2D.IsPointOnArc(point2D, tolerance);
        }

        /// <summary>
        /// Reversing both the axis and the direction leaves the same points traversed the same way,
        /// which Is accepts as equal.
        /// </summary>
        public Arc3D FlipNormal()
        {
            return new(Circle.FlipNormal(), StartPoint, EndPoint,
                Direction == RotationDirectionE.CounterClockwise ?
                    RotationDirectionE.Clockwise : RotationDirectionE.CounterClockwise);
        }

        /// <summary>
        /// Shifts the arc so the origin sits at zero, rotates it through a coordinate system built
        /// from the rotation matrix at Point3D.Origin, then shifts it back, so the rotation turns
        /// about the given origin.
        /// </summary>
        public Arc3D Rotate(Angle angle, Vector3D rotationAxis,
            Point3D origin = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        { 
            var zeroOriginArc = this - origin.ToVector();

            var rotationMatrix = Matrix.CreateRotationMatrix(angle, rotationAxis, direction);
            var coordinateSystem = CoordinateSystem3D.CreateFromRotationMatrixAndOrigin(rotationMatrix, Point3D.Origin);
            var rotatedArc = coordinateSystem.Transform(zeroOriginArc);

            return rotatedArc + origin.ToVector();
        }

        /// <summary>
        /// Rebuilt through FromCenterPoint, which recreates the circle from the moved center and
        /// start and checks the moved end point against it with that method's default tolerance.
        /// </summary>
        public Arc3D Move(Vector3D vector) =>
            FromCenterPoint(Circle.Center.Move(vector),
                StartPoint.Move(vector), EndPoint.Move(vector), Normal, Direction);

        /// <summary>
        /// Scales the circle and both end points by the same factor and keeps the direction.
        /// </summary>
        public Arc3D Scale(double scalar) =>
            new(Circle.Scale(scalar), StartPoint.Scale(scalar),
            EndPoint.Scale(scalar), Direction);

        /// <summary>
        /// Each point is projected onto the plane before conversion so slight off-plane error does
        /// not make the conversion fail; any failure still throws.
        /// </summary>
        public Arc2D GetArcIn2D()
        {
            var circlePlane = GetPlane();
            
            if (!circlePlane.ClosestPointOnElement(CenterPoint).TryGetInPlaneContext(circlePlane, out Point2D center) ||
                !circlePlane.ClosestPointOnElement(StartPoint).
                    TryGetInPlaneContext(circlePlane, out Point2D startPoint) ||
                !circlePlane.ClosestPointOnElement(EndPoint).TryGetInPlaneContext(circlePlane, out Point2D endPoint))
                throw new ArgumentException("Unexpected error");

            return Arc2D.FromCenterPoint(center, startPoint, endPoint, Direction);
        }

        /// <summary>
        /// Swaps the end points and reverses the direction, so the same points are covered in the
        /// opposite order.
        /// </summary>
        public Arc3D Invert() => new(Circle, EndPoint, StartPoint,
            Direction == RotationDirectionE.Clockwise ?
                RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise);

        /// <summary>
        /// The 2D arc supplies the resized end points, which GetOnPlane lifts back into the
        /// original plane; the circle itself is resized separately with Circle.NewRadius.
        /// </summary>
        public Arc3D NewRadius(double radius)
        {
            var arc2D = GetArcIn2D();
            arc2D = arc2D.NewRadius(radius);

            var plane = GetPlane();
            var newCircle = Circle.NewRadius(radius); 
            var newStartPoint = plane.GetOnPlane(arc2D.StartPoint);
            var newEndPoint = plane.GetOnPlane(arc2D.EndPoint); 

            return new Arc3D(newCircle, newStartPoint, newEndPoint, Direction);
        }

        /// <summary>
        /// Gets the point at the given angle along the arc measured from the start point.
        /// The angle must be a positive angle between 0 and the angle delta of the arc.
        /// </summary>
        public Point3D GetPointAtAngleAlongElement(Angle angleAlongElement)
        {
            // Angles at or past the span return the exact EndPoint and angles at or below zero the
            // exact StartPoint; only interior angles go through the 2D arc.
            if (angleAlongElement >= AngleDelta)
                return EndPoint;
            if (angleAlongElement <= Angle.ZeroRotation)
                return StartPoint;

            var arc2D = GetArcIn2D();
            return arc2D.GetPointAtAngleAlongElement(angleAlongElement).GetOnPlane(GetPlane());
        }

        public List<Point3D> ToEquallySpacedPoints(double maxLengthBetweenPoints)
        {
            // Sets a floor of two intervals per quarter turn, rounded up; a half-turn arc gives π
            // / (π/2) × 2 = 4 intervals.
            var minNumberOfPointsForAngle =
                (int)Math.Ceiling((AngleDelta / Angle.QuarterRotation) * 2);
            // Number of intervals needed to keep spacing at or under the maximum; length 10 with
            // maximum 3 gives ceil(3.33) = 4.
            var numberOfPoints = (int)Math.Ceiling(Length / maxLengthBetweenPoints);
            if (numberOfPoints < minNumberOfPointsForAngle)
                numberOfPoints = minNumberOfPointsForAngle;

            return ToEquallySpacedPoints(numberOfPoints);
        }

        /// <summary>
        /// Repeats the same floor so callers that pass a count directly also get it. The count is
        /// of intervals, so the list holds numberOfPoints + 1 points.
        /// </summary>
        public List<Point3D> ToEquallySpacedPoints(int numberOfPoints)
        {
            var minNumberOfPointsForAngle =
                (int)Math.Ceiling((AngleDelta / Angle.QuarterRotation) * 2);
            if (numberOfPoints < minNumberOfPointsForAngle)
                numberOfPoints = minNumberOfPointsForAngle;

            // Point i sits at i times this angle from the start, for i from 0 to numberOfPoints,
            // the last one being EndPoint.
            var angleDeltaBetweenPoints = AngleDelta / numberOfPoints;
            List<Point3D> points = new();
            for (var i = 0; i <= numberOfPoints; i++)
            {
                // The first and last entries are the stored end points rather than computed ones,
                // so they match exactly with no rounding error.
                switch (i)
                {
                    case 0:
                        points.Add(StartPoint);
                        break;
                    // Guarded case pattern that catches the last index, which a constant case
                    // label cannot express.
                    case int n when n == numberOfPoints:
                        points.Add(EndPoint);
                        break;
                    default:
                        points.Add(GetPointAtAngleAlongElement(angleDeltaBetweenPoints * i));
                        break;
                }
            }

            return points;
        }

        /// <summary>
        /// Gets a polyline representation of the arc with points separated by the given length.
        /// </summary>
        /// <param name="lengthBetweenPoints">The approximate distance between points along the 
        /// element. The end points will be as close as possible to the start and end points of
        /// the element.</param>
        /// <returns>The discretized arc as a polyline.</returns>
        public PolyLine2D ToPolyLine2D(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0)
                throw new ArgumentOutOfRangeException(
                    nameof(lengthBetweenPoints),
                    "Length between points must be greater than 0.");

            // Points are converted with ToPoint2D directly rather than projected into the arc's
            // plane.
            List<Point2D> points = new() { StartPoint.ToPoint2D() };
            var endPoint2D = EndPoint.ToPoint2D();

            // When the arc is no longer than the spacing, only the start and end are kept.
            if (Length <= lengthBetweenPoints)
            { 
                if (!endPoint2D.Is(points.Last()))
                    points.Add(endPoint2D);

                return new PolyLine2D(points);
            }

            // Steps by the spacing and clamps the last step to Length, so the final sample lands
            // on the end; length 10 with spacing 3 samples at 3, 6, 9 and 10.
            var currentLength = 0.0;
            while(currentLength < Length)
            {
                currentLength += lengthBetweenPoints;
                if (currentLength > Length)
                    currentLength = Length;

                points.Add(GetPointAtLengthAlongElement(currentLength).ToPoint2D());
            }

            // The clamped last sample already returns EndPoint, so this usually finds it present
            // and avoids adding it twice.
            if (!endPoint2D.Is(points.Last()))
                points.Add(endPoint2D);

            return new PolyLine2D(points);
        }

        /// <summary>
        /// Gets a polyline representation of the arc with points separated by the given length.
        /// </summary>
        /// <param name="lengthBetweenPoints">The approximate distance between points along the 
        /// element. The end points will be as close as possible to the start and end points of
        /// the element.</param>
        /// <returns>The discretized arc as a polyline.</returns>
        public PolyLine3D ToPolyLine3D(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0)
                throw new ArgumentOutOfRangeException(
                    nameof(lengthBetweenPoints),
                    "Length between points must be greater than 0.");

            // Same sampling as ToPolyLine2D but keeps full 3D points.
            List<Point3D> points = new() { StartPoint };

            // Arcs no longer than the spacing reduce to start and end only, with the end dropped
            // if it equals the start.
            if (Length <= lengthBetweenPoints)
            { 
                if (!EndPoint.Is(points.Last()))
                    points.Add(EndPoint);

                return new PolyLine3D(points);
            }

            // Length 10 with spacing 4 samples at 4, 8 and 10, the last step clamped to Length.
            var currentLength = 0.0;
            while(currentLength < Length)
            {
                currentLength += lengthBetweenPoints;
                if (currentLength > Length)
                    currentLength = Length;

                points.Add(GetPointAtLengthAlongElement(currentLength));
            }

            if (!EndPoint.Is(points.Last()))
                points.Add(EndPoint);

            return new PolyLine3D(points);
        }

        /// <summary>
        /// Gets a polyline representation of the arc ensuring the polyline never deviates from the arc 
        /// by more than the given tolerance.
        /// </summary>
        /// <param name="tolerance">The maximum amount the 
        /// polyline may deviate from the arc.</param>
        /// <returns>A polyline which represents the arc.</returns>
        public PolyLine3D ToPolyLine3DWithinTolerance(double tolerance)
        { 
            if (tolerance <= 0)
                throw new ArgumentOutOfRangeException(
                    nameof(tolerance),"Tolerance must be greater than 0");

            // Half the angle a chord may span while its middle stays within tolerance of the arc.
            // Acos needs (Radius - tolerance) / Radius within [-1, 1], which holds for tolerance
            // up to 2 * Radius; larger tolerances are held at -1. Example: radius 10 and tolerance
            // 0.1 give acos(0.99) ≈ 0.1415 rad.
            var halfAngleOfPolygonalSegment = Math.Acos(Math.Max((Radius - tolerance) / Radius, -1));
            // Segments needed for a whole circle, padded by one and rounded up; continuing the
            // example, 2π / 0.283 ≈ 22.2, so ceil(23.2) = 24.
            var numberOfSegmentsPerCircle =
                Angle.FullRotation.Radians / (halfAngleOfPolygonalSegment * 2); 
            numberOfSegmentsPerCircle = Math.Ceiling(numberOfSegmentsPerCircle + 1);

            //Ensure at least 4 points per 360 degrees
            var arcProportionOfCircle = AngleDelta / Angle.FullRotation;
            // The floor is scaled by the share of a full turn the arc covers; a half-turn arc
            // gives 0.5 × 4 = 2.
            numberOfSegmentsPerCircle = 
                Math.Max(numberOfSegmentsPerCircle, arcProportionOfCircle * 4);

            // Converts the segment count into a spacing along the circumference; radius 10 with 24
            // segments gives 2π·10 / 24 ≈ 2.618, which ToPolyLine3D then steps by, with a shorter
            // final step when the length is not a whole multiple.
            var equalDistanceApart = Circle.Circumference / numberOfSegmentsPerCircle;

            return ToPolyLine3D(equalDistanceApart);
        }

        /// <summary>
        /// Runs the full intersection and discards the points.
        /// </summary>
        public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = 1E-5) =>
            IntersectionWith(line, infinite, out _, tolerance);

        public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints,
            double tolerance = 1E-5) =>
                line.IntersectionWith(this, infinite, out intersectionPoints, tolerance);

        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, 
            double tolerance = 1E-5)
        {
            // The boolean result is ignored; only the returned list is used, and each point in it
            // is then kept only if it also lies on this arc.
            Circle.IntersectionWith(arc, out var circleIntersections, tolerance);
            // A lambda inside a struct cannot capture this, so the arc is copied into a local for
            // the filter.
            var thisArc = this;
            intersectionPoints = circleIntersections.Where(p => thisArc.IsPointOnArc(p, tolerance)).ToList();
            return intersectionPoints.Any();
        }

        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, 
            double tolerance = 1E-5) =>
            circle.IntersectionWith(this, out intersectionPoints, tolerance);

        public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, 
            double tolerance = 1E-5) =>
            plane.IntersectionWith(this, out intersectionPoints, tolerance);

        public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, 
            double tolerance = 1E-5) =>
            helix.IntersectionWith(this, out intersectionPoints, tolerance);

        public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, 
            double tolerance = 1E-5) =>
            polygon.IntersectionWith(this, out intersectionPoints, tolerance);

        public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, 
            double tolerance = 1E-5) =>
            polyLine.IntersectionWith(this, out intersectionPoints, tolerance);

        public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, 
            out List<Point3D> intersectionPoints, double tolerance = 1E-5) =>
            continuousSketchLine.IntersectionWith(this, out intersectionPoints, tolerance);

        #region Explicit Interface Implementations

        /// <summary>
        /// With infinite false, lengths at or beyond the ends return the exact stored end points;
        /// with infinite true the length is passed to the 2D arc unclamped.
        /// </summary>
        public Point3D GetPointAtLengthAlongElement(double lengthAlongElement, bool infinite)
        {
            if (!infinite && lengthAlongElement >= Length)
                return EndPoint;
            if (!infinite && lengthAlongElement <= 0)
                return StartPoint;

            var arc2D = GetArcIn2D();
            return arc2D.GetPointAtLengthAlongElement(lengthAlongElement)
                .GetOnPlane(GetPlane());
        }

        /// <summary>
        /// Explicit interface members forward to the strongly typed methods and box the resulting
        /// Arc3D as the interface type.
        /// </summary>
        ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis,
            Point3D origin, RotationDirectionE direction) =>
            Rotate(angle, rotationAxis, origin, direction);
        ISketchElement3D ISketchElement3D.Move(Vector3D vector) => Move(vector);
        ISketchElement3D ISketchElement3D.Scale(double scalar) => Scale(scalar);
        ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem) =>
            Transform(coordinateSystem);
        Vector3D ISketchElementWithLength3D.VectorAtPoint(Point3D point) =>
            TangentAtPoint(point);
        IContinuousSketchElement3D ISketchElementWithLength3D.GetSegment(Point3D startPoint, Point3D endPoint, double tolerance) =>
            GetSegment(startPoint, endPoint, tolerance);
        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(Point3D startPoint, double length) =>
            GetSegment(startPoint, length);
        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(double length, bool fromStart) =>
            GetSegment(length, fromStart);
        bool ISketchElementWithLength3D.IsPointOnElement(Point3D point, double tolerance = 1E-5) =>
            IsPointOnArc(point, tolerance);
        /// <summary>
        /// Gets the point at the given fraction of the arc.
        /// Fractions must be between 0 and 1.
        /// The point at 0 is the start of the arc and the point at 1 is the end of the arc.
        /// </summary>
        public Point3D GetPointAtFractionAlongElement(double fraction) =>
            GetPointAtLengthAlongElement(fraction * Length);

        public Point3D GetPointAtLengthAlongElement(double lengthAlongElement) =>
            GetPointAtLengthAlongElement(lengthAlongElement, false);


        /// <summary>
        /// Gets the fraction along the arc of the given point.
        /// Result will be between 0 (start) and 1 (end).
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = 1e-5)
        {
            // Set before the check so the out value is 0 whenever the point is rejected.
            fraction = 0;
            if (!GetLengthAlongElement(point, out var lengthAlongArc, tolerance))
                return false;

            // Turns the length into a fraction of the whole; 2.5 along an arc of length 10 gives
            // 0.25.
            fraction = lengthAlongArc / Length;
            return true;
        }

        /// <summary>
        /// Find the length along the arc for the given point
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public bool GetLengthAlongElement(Point3D point, out double lengthAlongElement, double tolerance = 1e-5)
        {
            lengthAlongElement = 0;
            // The same circle, plane and 2D checks as IsPointOnArc decide whether a length can be
            // measured at all.
            if (!IsPointOnArc(point, tolerance))
                return false;

            var arcPlane = GetPlane();
            // Projection onto the plane lets a slightly off-plane point convert to 2D before the
            // Arc2D measures its length from the start.
            point = arcPlane.ClosestPointOnElement(point);
            if (!arcPlane.TryGetInPlaneContext(point, out Point2D point2D))
                throw new ArgumentException("Unknown error");

            return GetArcIn2D().GetLengthAlongElement(point2D, out lengthAlongElement, tolerance);
        }

        /// <summary>
        /// Throwing form of the out-parameter overload, for callers that expect the point to be on
        /// the arc.
        /// </summary>
        public double GetLengthAlongElement(Point3D point, double tolerance = 1e-5)
        {
            if (!GetLengthAlongElement(point, out var lengthAlongElement, tolerance))
                throw new ArgumentException("The point is not on the element");

            return lengthAlongElement;
        }

        /// <summary>
        /// Throwing form of the out-parameter overload; the same on-arc rule applies.
        /// </summary>
        public double GetFractionAlongElement(Point3D point, double tolerance = 1e-5)
        {
            if (!GetFractionAlongElement(point, out var fraction, tolerance))
                throw new ArgumentException("The point is not on the element");

            return fraction;
        }
        IContinuousSketchElement3D IContinuousSketchElement3D.Invert() => Invert();
        IContinuousSketchElement3D IContinuousSketchElement3D.Transform(CoordinateSystem3D coordinateSystem) =>
            Transform(coordinateSystem);

        #endregion

        #region 3D Plane and Circle Methods
        public Point3D ClosestPointOnElement(Point3D point)
        {
            // Finds the nearest point on the full circle first; if that lies within the arc it is
            // the answer.
            var closestPointOnCircle = Circle.ClosestPointOnElement(point);
            if (IsPointOnArc(closestPointOnCircle))
                return closestPointOnCircle;

            // Otherwise the nearer end point is chosen, measured from the circle point rather than
            // the original point; a tie returns EndPoint.
            if (closestPointOnCircle.DistanceTo(StartPoint) < closestPointOnCircle.DistanceTo(EndPoint))
                return StartPoint;

            return EndPoint;
        }

        /// <summary>
        /// The coordinate system does the work, so this and the interface forms all share one
        /// transform path.
        /// </summary>
        public Arc3D Transform(CoordinateSystem3D coordinateSystem) =>
            coordinateSystem.Transform(this);

        public bool IsParallelTo(Plane plane) => IsParallelTo(plane, Tolerance.AngleTolerance);
        public bool IsParallelTo(Plane plane, Angle angleTolerance) =>
            Normal.IsParallelTo(plane.Normal, angleTolerance);
        public bool IsPerpendicularTo(Plane plane) => IsPerpendicularTo(plane, Tolerance.AngleTolerance);
        public bool IsPerpendicularTo(Plane plane, Angle angleTolerance) =>
            Normal.IsPerpendicularTo(plane.Normal, angleTolerance);
        public bool IsOnPlane(Plane plane, double tolerance = 1E-5) =>
            plane.IsOnPlane(this, tolerance);

        /// <summary>
        /// Defaults to a looser tolerance of 1e-3 than the 1e-5 used elsewhere in this type.
        /// </summary>
        public bool TryGetInPlaneContext(Plane plane, out Arc2D arc2D, 
            double tolerance = 1e-3) =>
            plane.TryGetInPlaneContext(this, out arc2D, tolerance);
        #endregion

        public static Arc3D FromPoints(Point3D startPoint, Point3D endPoint, Point3D pointOnArc)
        {
            // The circle through the three points gives the center, radius and plane; the rest of
            // the method works out which way round the arc goes.
            var circle = Circle3D.FromPoints(startPoint, endPoint, pointOnArc);

            var plane = circle.GetPlane();
            var circle2D = circle.GetCircleIn2D();
            if (!plane.TryGetInPlaneContext(startPoint, out Point2D startPoint2D))
                throw new ArgumentException("Unexpected error");
            if (!plane.TryGetInPlaneContext(endPoint, out Point2D endPoint2D))
                throw new ArgumentException("Unexpected error");
            if (!plane.TryGetInPlaneContext(pointOnArc, out Point2D pointOnArc2D))
                throw new ArgumentException("Unexpected error");

            var radius1 = startPoint2D - circle2D.Center;
            var radius2 = pointOnArc2D - circle2D.Center;
            var radius3 = endPoint2D - circle2D.Center;
            // Signed angles are taken from the start radius to the through point and to the end.
            // If the end is further round than the through point the arc is counterclockwise,
            // otherwise clockwise; 60° to the through point and 120° to the end gives
            // CounterClockwise.
            var angle = radius1.SignedAngleTo(radius2);
            var direction = radius1.SignedAngleTo(radius3) > angle ?
                RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise;

            return new Arc3D(circle, startPoint, endPoint, direction);
        }

        public static Arc3D FromCenterPoint(Point3D centerPoint, Point3D startPoint, Point3D endPoint,
            Vector3D normal, RotationDirectionE direction)
        {
            // The circle is built from the center and the start point, so the start fixes the
            // radius and the end must match it.
            var circle = Circle3D.FromCenterPoint(centerPoint, startPoint, normal);

            // Uses IsPointOnCircle's default tolerance; an end point at a different distance from
            // the center throws.
            if (!circle.IsPointOnCircle(endPoint))
                throw new ArgumentException(
                    "The start and end points cannot form an arc around the given center point");

            return new Arc3D(circle, startPoint, endPoint, direction);
        }

        /// <summary>
        /// Generates a new arc with the given parameters.
        /// Note: The arcAngle must be less than a full rotation.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static Arc3D FromCenterPoint(Point3D centerPoint, Point3D startPoint, Angle arcAngle,
            Vector3D normal, RotationDirectionE direction)
        {
            // Only spans of a full turn or more are rejected here.
            if (arcAngle >= Angle.FullRotation)
                throw new ArgumentOutOfRangeException(nameof(arcAngle),
                    "The arc angle must be less than a full rotation");

            var circle = Circle3D.FromCenterPoint(centerPoint, startPoint, normal);
            var plane = circle.GetPlane();
            var circle2D = circle.GetCircleIn2D();
            if (!plane.TryGetInPlaneContext(startPoint, out Point2D startPoint2D))
                throw new ArgumentException("Unknown error");

            // Starts from the angle of the start point on the 2D circle and turns by the arc angle
            // in the chosen direction; a start at 30° turned 90° clockwise gives an end at -60°.
            var startPointAngle = circle2D.SignedAngleFromPoint(startPoint2D);

            if (direction == RotationDirectionE.CounterClockwise)
                startPointAngle += arcAngle;
            else
                startPointAngle -= arcAngle;

            // The end is computed on the 2D circle and lifted into the plane, so it lies on the
            // same circle as the start.
            var endPoint = circle2D.PointFromAngle(startPointAngle);
            var endPoint3D = plane.GetOnPlane(endPoint);

            return new Arc3D(circle, startPoint, endPoint3D, direction);
        }

        #region Equality Methods
        bool IEquatable<IElement>.Equals(IElement? other)
        {
            if (other is Arc3D arc3D)
                return Equals(arc3D);
            
            return false;
        }
        /// <summary>
        /// Equals is the exact comparison, with tolerance 0.
        /// </summary>
        public bool Equals(Arc3D other) => Is(other, 0);
        bool IElement.Is(IElement other, double tolerance)
        {
            if (other is Arc3D arc3D)
                return Is(arc3D, tolerance);

            return false;
        }
        bool IContinuousSketchElement3D.Is(IContinuousSketchElement3D other, bool matchInverse, double tolerance)
        {
            if (other is Arc3D arc3D)
                return Is(arc3D, matchInverse, tolerance);

            return false;
        }

        /// <summary>
        /// Determine whether the two arcs are very close to each other. Check is ignorant 
        /// of direction of the arc.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public bool Is(Arc3D other, double tolerance = 1E-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance,
                    "Expected a tolerance greater than or equal to 0");

            // Center, radius and both end points must match within tolerance before orientation is
            // looked at.
            if (!Circle.Center.Is(other.Circle.Center, tolerance) ||
                Math.Abs(Circle.Radius - other.Circle.Radius) > tolerance ||
                !StartPoint.Is(other.StartPoint, tolerance) ||
                !EndPoint.Is(other.EndPoint, tolerance))
                return false;

            // Accepts either the same axis with the same direction, or the opposite axis with the
            // opposite direction, since both describe the same arc; a same axis with opposite
            // direction is rejected.
            if (!Circle.Axis.Is(other.Circle.Axis, tolerance) ||
                Direction != other.Direction)
            {
                if (!Circle.Axis.Is(-other.Circle.Axis, tolerance) ||
                    Direction == other.Direction)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// With matchInverse set, an arc whose end points are swapped and direction reversed also
        /// counts as a match.
        /// </summary>
        public bool Is(Arc3D other, bool matchInverse, double tolerance = 1E-5)
        {
            if (!Is(other, tolerance))
            {
                if (!matchInverse)
                    return false;

                return Invert().Is(other, tolerance);
            }

            return true;
        }

        public override bool Equals(object? obj)
        {
            if (obj is Arc3D arc3D)
                return Equals(arc3D);

            return false;
        }

        /// <summary>
        /// Combines the four stored fields with the usual 17/23 multiply-add; integer overflow
        /// wraps in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var result = 17;
            result = 23 * result + Circle.GetHashCode();
            result = 23 * result + StartPoint.GetHashCode();
            result = 23 * result + EndPoint.GetHashCode();
            result = 23 * result + Direction.GetHashCode();
            return result;
        }

        public static bool operator ==(Arc3D firstArc, Arc3D secondArc) =>
            firstArc.Equals(secondArc);
        public static bool operator !=(Arc3D firstArc, Arc3D secondArc) =>
            !(firstArc == secondArc);
        #endregion

        #region Unary Operators
        /// <summary>
        /// Negating an arc inverts it, so -arc runs from EndPoint to StartPoint.
        /// </summary>
        public static Arc3D operator -(Arc3D arc) => arc.Invert();
        #endregion

        #region Binary Operators
        /// <summary>
        /// Adding a vector moves the arc and subtracting moves it by the negated vector, which
        /// Rotate relies on to shift to and from the origin.
        /// </summary>
        public static Arc3D operator +(Arc3D arc, Vector3D vector) => arc.Move(vector);
        public static Arc3D operator -(Arc3D arc, Vector3D vector) => arc.Move(-vector);
        #endregion

        #region Scalar Operators
        public static Arc3D operator *(double scalar, Arc3D arc) => arc.Scale(scalar);
        public static Arc3D operator *(Arc3D arc, double scalar) => arc.Scale(scalar);
        /// <summary>
        /// Division scales by the reciprocal of the scalar.
        /// </summary>
        public static Arc3D operator /(Arc3D arc, double scalar) => arc.Scale(1 / scalar);

        #endregion

        public override string ToString() =>
            $"Circle: {Circle}, StartPoint: {StartPoint}, EndPoint: {EndPoint}, " +
            $"Direction: {Direction}";
    }
}
