/*
 * Models an immutable circle in 3D space by its center, a positive radius and a unit axis normal
 * to its plane. Most measuring and sampling work is delegated to a 2D circle: the circle's plane
 * is built from axis and center, points are converted into that plane's 2D context, Circle2D does
 * the calculation, and results are lifted back with GetOnPlane. Lengths along the circle are
 * measured from the point at angle zero. Polygon and point-list conversions, segment extraction
 * and intersections all build on these length and angle lookups. Equality is exact, while Is
 * compares the three fields within a tolerance.
 */
using Geo.NET.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Geo.NET.Geometry;

[DataContract]
public struct Circle3D : IElement3D<Circle3D>, ISketchElementWithLength3D, IIntersectionWith3D
{
    /// <summary>
    /// Serialized under the name Center so the data contract matches the public property and the
    /// JSON constructor's parameter names.
    /// </summary>
    [DataMember(Name = nameof(Center))] private readonly Point3D _center;
    [DataMember(Name = nameof(Radius))] private readonly double _radius;
    [DataMember(Name = nameof(Axis))] private readonly Vector3D _axis;

    [JsonConstructor]
    public Circle3D(Point3D center, double radius, Vector3D axis)
    {
        // Zero or negative radii are rejected here, so every Circle3D built through this
        // constructor has a positive radius.
        if (radius <= 0.0)
            throw new ArgumentOutOfRangeException(nameof(radius), "The radius must be greater than 0");
        _center = center;
        _radius = radius;
        // The axis is stored normalised, so a circle given an axis of (0,0,5) holds (0,0,1), and
        // Is and Equals compare unit axes.
        _axis = axis.UnitVector;
    }

    public Point3D Center => _center;

    public double Radius => _radius;

    public Vector3D Axis => _axis;

    /// <summary>
    /// Derived values are excluded from JSON because they are recomputed from Radius; for a radius
    /// of 2 the diameter is 4 and both circumference and area are about 12.57.
    /// </summary>
    [JsonIgnore] public double Diameter => 2 * Radius;

    [JsonIgnore] public double Circumference => Diameter * Math.PI;

    [JsonIgnore] public double Area => Radius * Radius * Math.PI;

    #region Diameter functions

    public Vector3D TangentAtPoint(Point3D point, RotationDirectionE direction)
    {
        // Works in the circle's own 2D plane and lifts the 2D tangent back into 3D, so the
        // direction is relative to the plane's axis orientation.
        var plane = GetPlane();
        // Throws when the point cannot be expressed in the plane's 2D context.
        if (!plane.TryGetInPlaneContext(point, out var pointIn2D))
            throw new ArgumentException("The point is not on the circle", nameof(point));
        var tangentIn2D = GetCircleIn2D().TangentAtPoint(pointIn2D, direction);
        return tangentIn2D.GetOnPlane(plane);
    }

    public bool IsPointOnCircle(Point3D point, double tolerance = Tolerance.MinValue)
    {
        // The vector from the center must be perpendicular to the axis, which puts the point in
        // the circle's plane before the radial distance is tested.
        if (!(point - Center).IsPerpendicularTo(Axis))
            return false;
        // Strict comparison: a point exactly tolerance away from the rim is treated as off the
        // circle.
        return Math.Abs(Center.DistanceTo(point) - Radius) < tolerance;
    }

    #endregion

    #region Circle3D functions

    /// <summary>
    /// The stored axis is reversed, so the result is not equal to the original even though it
    /// covers the same points.
    /// </summary>
    public Circle3D FlipNormal() => new Circle3D(Center, Radius, -Axis);

    public Circle3D Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = default,
        RotationDirectionE direction = RotationDirectionE.CounterClockwise)
    {
        // The rotation matrix turns about the world origin, so the circle is first shifted so that
        // the requested origin sits at the world origin, rotated, then shifted back by the same
        // vector.
        var shiftedCircle = this - origin.ToVector();
        return CoordinateSystem3D
            .CreateFromRotationMatrixAndOrigin(
                Matrix.CreateRotationMatrix(angle, rotationAxis, direction),
                Point3D.Origin)
            .Transform(shiftedCircle) + origin.ToVector();
    }

    public Circle3D Move(Vector3D vector) => new Circle3D(Center.Move(vector), Radius, Axis);

    /// <summary>
    /// Center is scaled about the world origin and the absolute value keeps the radius positive for
    /// negative scalars; a scalar of 0 gives radius 0, which the constructor rejects.
    /// </summary>
    public Circle3D Scale(double scalar) => new Circle3D(Center.Scale(scalar), Math.Abs(scalar * Radius), Axis);

    public Circle3D NewRadius(double radius) => new Circle3D(Center, radius, Axis);

    public Plane GetPlane() => new Plane(Axis, Center);

    public Circle2D GetCircleIn2D()
    {
        var plane = GetPlane();
        // The plane passes through Center, so this conversion is expected to succeed; the 2D
        // center is the plane-local position used by all 2D delegations.
        if (!Center.TryGetInPlaneContext(plane, out var pointIn2D))
            throw new ArgumentException("Unexpected error");
        return new Circle2D(pointIn2D, Radius);
    }

    public Point3D GetPointAtAngleAlongElement(Angle angleAlongElement)
    {
        // The angle is normalised before use so equivalent angles map to the same point.
        angleAlongElement = angleAlongElement.Normalise(false);
        return GetCircleIn2D()
            .GetPointAtAngleAlongElement(angleAlongElement)
            .GetOnPlane(GetPlane());
    }

    public List<Point3D> ToEquallySpacedPoints(double maxLengthBetweenPoints)
    {
        const int minNumberOfPoints = 8;
        // For a radius of 5 (circumference about 31.42) and a maximum spacing of 2, this gives
        // ceil(15.71) = 16 points; a spacing of 10 would give 4, which is raised to 8.
        var numberOfPoints = (int)Math.Ceiling(Circumference / maxLengthBetweenPoints);
        if (numberOfPoints < minNumberOfPoints)
            numberOfPoints = minNumberOfPoints;
        return ToEquallySpacedPoints(numberOfPoints);
    }

    public List<Point3D> ToEquallySpacedPoints(int numberOfPoints)
    {
        // Repeats the lower bound so direct callers of this overload also get at least 8 points.
        const int minNumberOfPoints = 8;
        if (numberOfPoints < minNumberOfPoints)
            numberOfPoints = minNumberOfPoints;

        // Each point is one equal share of a full turn from the previous one, starting at angle
        // zero; with 8 points they sit 45 degrees apart.
        var angle = Angle.FullRotation / numberOfPoints;

        var list = new List<Point3D>();
        for (var i = 0; i < numberOfPoints; i++)
        {
            if (i == numberOfPoints)
                list.Add(GetPointAtAngleAlongElement(0));
            else
                list.Add(GetPointAtAngleAlongElement(angle * i));
        }

        return list;
    }

    public Polygon3D ToPolygon(double lengthBetweenPoints)
    {
        // A zero or negative spacing is rejected before the loop below, which advances by this
        // amount.
        if (lengthBetweenPoints <= 0.0)
            throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints),
                "Length between points must be greater than 0.");

        // This will cause the function to break
        var threeSidedPolyWithVertexOnCircleCircumference = Circumference / 3.0;
        // Spacing is capped at a third of the circumference, so the polygon gets at least three
        // steps around the circle.
        if (lengthBetweenPoints > threeSidedPolyWithVertexOnCircleCircumference)
            lengthBetweenPoints = threeSidedPolyWithVertexOnCircleCircumference;

        var allPoints = new List<Point3D>
        {
            GetPointAtAngleAlongElement(Angle.ZeroRotation)
        };
        // Walks along the circumference by fixed steps; the last step is clamped to the full
        // circumference, and GetPointAtLengthAlongElement maps that length back to the angle-zero
        // point, so the list ends with a repeat of its first point.
        var currentLengthAlong = 0d;
        while (currentLengthAlong < Circumference)
        {
            currentLengthAlong += lengthBetweenPoints;
            if (currentLengthAlong > Circumference)
                currentLengthAlong = Circumference;
            allPoints
                .Add(GetPointAtLengthAlongElement(
                    currentLengthAlong));
        }

        return new Polygon3D(allPoints);
    }

    public Polygon3D ToPolygonWithinTolerance(double tolerance)
    {
        if (tolerance <= 0)
            throw new ArgumentOutOfRangeException(nameof(tolerance), "Tolerance must be greater than 0");

        // Solves R - R·cos(θ) = tolerance for θ, the half-angle of a side whose midpoint stays
        // within tolerance of the rim; the ratio is clamped at -1 so Acos stays defined when
        // tolerance exceeds twice the radius.
        var angleAcos = Math.Acos(Math.Max((Radius - tolerance) / Radius, -1));
        // For radius 10 and tolerance 0.1, θ ≈ 0.1415 rad, so 2π / 0.283 ≈ 22.2; adding 1 and
        // rounding up gives 24 sides, with at least 3 kept below.
        var numberOfSides = Angle.FullRotation.Radians / (angleAcos * 2);
        numberOfSides = Math.Ceiling(numberOfSides + 1);
        numberOfSides = Math.Max(numberOfSides, 3);

        // Converts the side count into a spacing so ToPolygon can do the walking and closing.
        var lengthBetweenPoints = Circumference / numberOfSides;

        return ToPolygon(lengthBetweenPoints);
    }

    /// <summary>
    /// Converts both angles into points on the circle and reuses the point-based overload, so
    /// direction is chosen from their lengths along the circle.
    /// </summary>
    public Arc3D GetSegment(Angle startAngle, Angle endAngle) =>
        GetSegment(
            GetPointAtAngleAlongElement(startAngle),
            GetPointAtAngleAlongElement(endAngle));

    public Arc3D GetSegment(Point3D startPoint, Point3D endPoint, double tolerance = Tolerance.MinValue)
    {
        // Calculate based on path
        if (!GetLengthAlongElement(startPoint, out var startLengthAlong, tolerance))
            throw new ArgumentException("The start point must be along the circle", nameof(startPoint));
        // Both points must lie on the circle within tolerance; their lengths are measured from the
        // angle-zero point.
        if (!GetLengthAlongElement(endPoint, out var endLengthAlong, tolerance))
            throw new ArgumentException("The end point must be along the circle", nameof(endPoint));

        // The arc runs clockwise when the end comes earlier along the circle than the start; a
        // start at length 5 and an end at length 2 give Clockwise.
        var direction = endLengthAlong < startLengthAlong
            ? RotationDirectionE.Clockwise
            : RotationDirectionE.CounterClockwise;

        return new Arc3D(this, startPoint, endPoint, direction);
    }

    #region Explicit implementations IElement3D

    ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis, Point3D origin,
        RotationDirectionE direction) => Rotate(angle, rotationAxis, origin, direction);

    ISketchElement3D ISketchElement3D.Move(Vector3D vector) => Move(vector);

    ISketchElement3D ISketchElement3D.Scale(double scalar) => Scale(scalar);

    ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem) => Transform(coordinateSystem);

    #endregion

    #endregion

    #region Explicit implementations ISketchElementWithLength3D

    /// <summary>
    /// The length of a closed circle is its full circumference.
    /// </summary>
    double ISketchElementWithLength.Length => Circumference;

    /// <summary>
    /// Uses half the circumference, the point diametrically opposite the angle-zero point.
    /// </summary>
    public Point3D MidPoint() => GetPointAtFractionAlongElement(.5);

    /// <summary>
    /// Tangent direction for this interface is fixed to counterclockwise.
    /// </summary>
    Vector3D ISketchElementWithLength3D.VectorAtPoint(Point3D point) =>
        TangentAtPoint(point, RotationDirectionE.CounterClockwise);

    #endregion

    #region Implementations ISketchElement3D

    public bool IsPointOnElement(Point3D point, double tolerance = Tolerance.MinValue) =>
        IsPointOnCircle(point, tolerance);

    public Point3D GetPointAtFractionAlongElement(double fraction) =>
        GetPointAtLengthAlongElement(fraction * Circumference);

    public Point3D GetPointAtLengthAlongElement(double lengthAlongElement) =>
        GetPointAtLengthAlongElement(lengthAlongElement, false);

    public Point3D GetPointAtLengthAlongElement(double lengthAlongElement, bool infinite)
    {
        // In bounded mode, any length at or below 0 or at or beyond the circumference returns the
        // angle-zero point instead of wrapping, so both 0 and the full circumference map to the
        // start.
        if (!infinite)
            if (lengthAlongElement >= Circumference || lengthAlongElement <= 0)
                return GetPointAtAngleAlongElement(Angle.ZeroRotation);

        // In infinite mode the length is passed straight to the 2D circle without the bounds check
        // above.
        return GetCircleIn2D()
            .GetPointAtLengthAlongElement(lengthAlongElement)
            .GetOnPlane(GetPlane());
    }

    public bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = Tolerance.MinValue)
    {
        fraction = 0;
        if (!GetLengthAlongElement(point, out var lengthAlong, tolerance))
            return false;

        // For a radius of 1 and a point a quarter of the way round, length ≈ 1.571 and fraction =
        // 1.571 / 6.283 = 0.25.
        fraction = lengthAlong / Circumference;
        return true;
    }

    public bool GetLengthAlongElement(Point3D point, out double lengthAlongElement,
        double tolerance = Tolerance.MinValue)
    {
        // Default value
        lengthAlongElement = 0;

        // Check the point is on the circle
        if (!IsPointOnElement(point, tolerance))
            return false;

        var plane = GetPlane();
        // Snapping to the plane removes any small off-plane offset that passed the tolerance
        // check, so the 2D conversion receives a point exactly in the plane.
        point = plane.ClosestPointOnElement(point);
        // Shouldn't throw since we've checked point is on the circle
        if (!plane.TryGetInPlaneContext(point, out var pointIn2D))
            throw new ArgumentException("Unknown error");

        // The 2D circle gives the final length and may still return false under its own tolerance
        // test.
        return GetCircleIn2D().GetLengthAlongElement(pointIn2D, out lengthAlongElement, tolerance);
    }

    public double GetLengthAlongElement(Point3D point, double tolerance = Tolerance.MinValue)
    {
        // Throwing counterpart of the out-parameter overload for callers that expect the point to
        // be on the circle.
        if (!GetLengthAlongElement(point, out var lengthAlongElement, tolerance))
            throw new ArgumentException("The point is not on the element");
        return lengthAlongElement;
    }
    public double GetFractionAlongElement(Point3D point, double tolerance = Tolerance.MinValue)
    {
        if (!GetFractionAlongElement(point, out var fraction, tolerance))
            throw new ArgumentException("The point is not on the element");
        return fraction;
    }

    IContinuousSketchElement3D ISketchElementWithLength3D.GetSegment(Point3D startPoint, Point3D endPoint,
        double tolerance) =>
        GetSegment(startPoint, endPoint, tolerance);

    #endregion

    #region Intersections with Circle3D

    public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = Tolerance.MinValue) =>
        IntersectionWith(line, infinite, out _, tolerance);

    /// <summary>
    /// Delegates to the line so both directions of the query share one implementation.
    /// </summary>
    public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue) => line.IntersectionWith(this, infinite, out intersectionPoints,
        tolerance);

    public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue)
    {
        // Coplanar circles are intersected entirely in 2D; the points are lifted back with the
        // other circle's plane, which equals this one here.
        if (circle.GetPlane().Is(GetPlane()))
        {
            intersectionPoints = new List<Point3D>();
            if (!circle.GetCircleIn2D().IntersectionWith(GetCircleIn2D(), out var intersectionPoints2D, tolerance))
                return false;
            if (intersectionPoints2D.Any())
                intersectionPoints.AddRange(
                    intersectionPoints2D.Select(p => circle.GetPlane().GetOnPlane(p)));
            return intersectionPoints.Any();
        }

        // Otherwise this circle can only meet the other where it crosses the other circle's plane,
        // so those crossing points become candidates.
        if (!circle.GetPlane().IntersectionWith(this, out var intersectionPoints3D, tolerance))
        {
            intersectionPoints = new List<Point3D>();
            return false;
        }

        // Check the points are on the circle 
        intersectionPoints = intersectionPoints3D
            .Where(p => circle.IsPointOnCircle(p, tolerance)).ToList();
        return intersectionPoints.Any();
    }

    public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue)
    {
        // Same two-stage approach as the circle overload: a 2D solve when coplanar, otherwise
        // plane crossings filtered by the arc's own point test.
        if (arc.GetPlane().Is(GetPlane()))
        {
            intersectionPoints = new List<Point3D>();
            if (!arc.GetArcIn2D().IntersectionWith(GetCircleIn2D(), out var intersectionPoints2D, tolerance))
                return false;
            if (intersectionPoints2D.Any())
                intersectionPoints.AddRange(intersectionPoints2D.Select(p => arc.GetPlane().GetOnPlane(p)));
            return intersectionPoints.Any();
        }

        if (!arc.GetPlane().IntersectionWith(this, out var intersectionPoints3D, tolerance))
        {
            intersectionPoints = new List<Point3D>();
            return false;
        }

        // Check the points are on the circle 
        intersectionPoints = intersectionPoints3D
            .Where(p => arc.IsPointOnArc(p, tolerance)).ToList();
        return intersectionPoints.Any();
    }

    public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue) => plane.IntersectionWith(this, out intersectionPoints, tolerance);

    public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue) => helix.IntersectionWith(this, out intersectionPoints, tolerance);

    public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue) => polygon.IntersectionWith(this, out intersectionPoints, tolerance);

    public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue) => polyLine.IntersectionWith(this, out intersectionPoints, tolerance);

    public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints,
        double tolerance = Tolerance.MinValue) =>
        continuousSketchLine.IntersectionWith(this, out intersectionPoints, tolerance);

    #endregion

    #region Implementations IElement3D<T>

    public Point3D ClosestPointOnElement(Point3D point)
    {
        // The input point is projected into the plane's 2D context first, so any offset along the
        // axis is ignored before finding the nearest rim point.
        var plane = GetPlane();
        var circle2D = GetCircleIn2D();
        var onPlanePoint = point.ProjectOntoPlaneAs2D(plane);
        return circle2D.ClosestPointOnElement(onPlanePoint).GetOnPlane(plane);
    }

    /// <summary>
    /// Transformation is delegated to the coordinate system, which Rotate also relies on.
    /// </summary>
    public Circle3D Transform(CoordinateSystem3D coordinateSystem) => coordinateSystem.Transform(this);

    #endregion

    #region Parallel and perpendicular functions

    public bool IsParallelTo(Plane plane) => IsParallelTo(plane, Tolerance.AngleTolerance);

    /// <summary>
    /// Compares this circle's axis with the plane normal: parallel vectors mean the circle lies in
    /// a plane parallel to the given one.
    /// </summary>
    public bool IsParallelTo(Plane plane, Angle angleTolerance)
        => Axis.IsParallelTo(plane.Normal, angleTolerance);

    public bool IsPerpendicularTo(Plane plane) =>
        IsPerpendicularTo(plane, Tolerance.AngleTolerance);

    /// <summary>
    /// An axis perpendicular to the plane normal means the circle's plane stands at a right angle
    /// to the given plane.
    /// </summary>
    public bool IsPerpendicularTo(Plane plane, Angle angleTolerance)
        => Axis.IsPerpendicularTo(plane.Normal, angleTolerance);

    public bool IsOnPlane(Plane plane, double tolerance = Tolerance.MinValue)
        => plane.IsOnPlane(this, tolerance);

    #endregion

    #region Converter functions

    /// <summary>
    /// The plane decides whether the circle can be expressed in its 2D coordinates, using a default
    /// tolerance of 0.001.
    /// </summary>
    public bool TryGetInPlaneContext(Plane plane, out Circle2D circle2D, double tolerance = 0.001) =>
        plane.TryGetInPlaneContext(this, out circle2D, tolerance);

    #endregion

    #region Static methods

    /// <summary>
    /// Builds the circumscribed circle of three points: their plane fixes the axis, Circle2D finds
    /// center and radius in that plane, and the center is lifted back to 3D.
    /// </summary>
    public static Circle3D FromPoints(Point3D point1, Point3D point2, Point3D point3)
    {
        // Get the plane that the circle lies on, a circle is a 2D curve, so there will always be a plane they lie on
        var plane = Plane.FromPoints(point1, point2, point3);

        // Transform each of the points into a 2D point on the 2D plane in the context of this plane
        if (!plane.TryGetInPlaneContext(point1, out var point1In2D))
            throw new ArgumentException("Unexpected error");
        if (!plane.TryGetInPlaneContext(point2, out var point2In2D))
            throw new ArgumentException("Unexpected error");
        if (!plane.TryGetInPlaneContext(point3, out var point3In2D))
            throw new ArgumentException("Unexpected error");

        // Calculate the 2D circle from the 3 points
        var circle2D = Circle2D.FromPoints(point1In2D, point2In2D, point3In2D);

        // Convert the resultant back to a 3D point and Plane to get the final values
        return new Circle3D(circle2D.Center.GetOnPlane(plane), circle2D.Radius, plane.Normal);
    }

    /// <summary>
    /// Radius is the center-to-point distance; a point equal to the center gives radius 0, which
    /// the constructor rejects.
    /// </summary>
    public static Circle3D FromCenterPoint(Point3D centerPoint, Point3D pointOnCircle, Vector3D axis)
    {
        var radius = centerPoint.DistanceTo(pointOnCircle);
        var plane = new Plane(axis, centerPoint);
        // Throws when the plane through the center with the given axis rejects the point in
        // TryGetInPlaneContext.
        if (!plane.TryGetInPlaneContext(pointOnCircle, out var _))
            throw new ArgumentException(
                "The point on the circle is not valid with the specified axis and center point.");
        return new Circle3D(centerPoint, radius, axis);
    }

    public static Circle3D FromCenterPoint(Point3D centerPoint, Point3D pointOnCircle1, Point3D pointOnCircle2)
    {
        // Check all 3 points are unique
        if (centerPoint.Is(pointOnCircle1) || centerPoint.Is(pointOnCircle2) || pointOnCircle1.Is(pointOnCircle2))
            throw new ArgumentException("The center point and the points on the circle must be unique");

        // The three points fix the circle's plane and axis; only the first point sets the radius,
        // while the second only sets the plane's orientation.
        var plane = Plane.FromPoints(centerPoint, pointOnCircle1, pointOnCircle2);
        var radius = centerPoint.DistanceTo(pointOnCircle1);
        return new Circle3D(centerPoint, radius, plane.Normal);
    }

    #endregion

    #region Equality and ToString

    bool IEquatable<IElement>.Equals(IElement other) =>
        other is Circle3D otherCircle3D && Equals(otherCircle3D);

    /// <summary>
    /// Exact equality is Is with zero tolerance, so any difference in center, radius or unit axis
    /// makes two circles unequal.
    /// </summary>
    public bool Equals(Circle3D other) => Is(other, 0);

    bool IElement.Is(IElement other, double tolerance) =>
        other is Circle3D otherCircle3D && Is(otherCircle3D, tolerance);

    public bool Is(Circle3D other, double tolerance = Tolerance.MinValue)
    {
        // A negative tolerance is rejected because no pair of values could then compare as equal.
        if (tolerance < 0)
            throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance,
                "Expected a tolerance greater than or equal to 0");
        // All three stored fields must match within tolerance; opposite axes fail, so a circle and
        // its FlipNormal are never equal here.
        return
            Center.Is(other.Center, tolerance) &&
            Math.Abs(Radius - other.Radius) <= tolerance &&
            Axis.Is(other.Axis, tolerance);
    }

    public override bool Equals(object obj) => obj is Circle3D otherCircle3D && Equals(otherCircle3D);

    public override int GetHashCode()
    {
        // Combines the same three fields that Equals compares, using the usual 17 and 23
        // multipliers; integer arithmetic here is unchecked, so large products wrap.
        var hash = 17;
        hash = (hash * 23) + Center.GetHashCode();
        hash = (hash * 23) + Radius.GetHashCode();
        hash = (hash * 23) + Axis.GetHashCode();
        return hash;
    }

    public static bool operator ==(Circle3D firstCircle, Circle3D secondCircle) => firstCircle.Equals(secondCircle);

    public static bool operator !=(Circle3D firstCircle, Circle3D secondCircle) => !(firstCircle == secondCircle);

    public static Circle3D operator +(Circle3D circle, Vector3D vector)
        => circle.Move(vector);

    /// <summary>
    /// Subtraction moves by the negated vector; Rotate uses this to shift the circle to the world
    /// origin.
    /// </summary>
    public static Circle3D operator -(Circle3D circle, Vector3D vector)
        => circle.Move(-vector);

    public static Circle3D operator *(double scalar, Circle3D circle)
        => circle.Scale(scalar);

    public static Circle3D operator *(Circle3D circle, double scalar)
        => circle.Scale(scalar);

    /// <summary>
    /// Division scales by the reciprocal, so dividing by 2 halves both the center's coordinates and
    /// the radius.
    /// </summary>
    public static Circle3D operator /(Circle3D circle, double scalar)
        => circle.Scale(1.0 / scalar);

    /// <summary>
    /// Lists center, radius and unit axis in that order, the same values that Is compares.
    /// </summary>
    public override string ToString() => $"Center: {Center}, Radius: {Radius}, Axis: {Axis}";

    #endregion
}
