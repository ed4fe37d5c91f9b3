using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

// Shapes
using Geo.NET.Shapes;

// Unit
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Class for 2D circle
    /// </summary>
    [DataContract]
    public struct Circle2D : IElement2D<Circle2D, Circle3D>, ISketchElementWithLength2D
    {
        /// <summary>
        /// The center point of the circle
        /// </summary>
        [DataMember(Name = nameof(Center))] private readonly Point2D _center;

        /// <summary>
        /// The radius of the circle
        /// </summary>
        [DataMember(Name = nameof(Radius))] private readonly double _radius;

        // Constructor

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="center">The center point of the new circle</param>
        /// <param name="radius">The radius of the new circle</param>
        [JsonConstructor]
        public Circle2D(Point2D center, double radius)
        {
            // The radius must be strictly positive, so zero, negative and the radius 0 reached by
            // scaling by 0 all throw here. default(Circle2D) does not run this constructor and
            // carries a radius of 0.
            if (radius <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(radius), "The radius must be greater than 0");
            }

            _center = center;
            _radius = radius;
        }

        // Properties

        /// <summary>
        /// The center point of the circle
        /// </summary>
        public Point2D Center
        {
            get => _center;
        }

        /// <summary>
        /// The radius of the circle
        /// </summary>
        public double Radius
        {
            get => _radius;
        }

        /// <summary>
        /// The diameter of the circle
        /// </summary>
        [JsonIgnore]
        public double Diameter
        {
            get => 2 * Radius;
        }

        /// <summary>
        /// The circumference of the circle
        /// </summary>
        [JsonIgnore]
        public double Circumference
        {
            get => Diameter * Math.PI;
        }

        /// <summary>
        /// The area of the circle
        /// </summary>
        [JsonIgnore]
        public double Area
        {
            get => Radius * Radius * Math.PI;
        }

        // Methods

        #region Methods: Points

        /// <summary>
        /// Returns the point on the circle corresponding to the given angle
        /// </summary>
        /// <param name="angle">The angle from the positive X axis as a coordinate away from the center point</param>
        /// <returns>The point on the circumference of the circle</returns>
        public Point2D PointFromAngle(Angle angle)
        {
            return Center + Vector2D.FromPolar(Radius, angle);
        }

        #endregion

        #region Methods: Transformations

        /// <summary>
        /// Returns the direction tangent to the point on the circle
        /// </summary>
        /// <param name="point">The point on the circle</param>
        /// <param name="direction">The direction of the vector</param>
        /// <returns>The direction the tangent to the circle</returns>
        /// <remarks>The vector is of unit length</remarks>
        /// <exception cref="ArgumentException">Thrown when the given point does not lie on the circle.</exception>
        public Vector2D TangentAtPoint(Point2D point, RotationDirectionE direction)
        {
            if (!IsPointOnCircle(point, 1e-5))
                throw new ArgumentException("The point does not lie on the circle", nameof(point));

            // The angle is taken counter-clockwise and non-negative so it matches the angles
            // PointFromAngle accepts.
            return TangentAtAngle(SignedAngleFromPoint(point, RotationDirectionE.CounterClockwise, false), direction);
        }

        /// <summary>
        /// Returns the direction tangent to the circle with the given angle
        /// </summary>
        /// <param name="angle">The angle of the tangent from the positive x axis</param>
        /// <param name="direction">The direction of the vector</param>
        public Vector2D TangentAtAngle(Angle angle, RotationDirectionE direction)
        {
            // The radial vector is turned a quarter turn to get the tangent. At angle 0 the radius
            // (R,0) turns counter-clockwise to (0,R), giving (0,1) as the unit tangent.
            Vector2D tangent = Vector2D.FromPolar(Radius, angle);
            tangent = tangent.Rotate(Angle.FromDegrees(90), direction);
            return tangent.UnitVector;
        }

        /// <summary>
        /// Returns the boolean indicating if the given point lies on the circle with a given tolerance
        /// </summary>
        /// <param name="point">The point to check</param>
        /// <param name="tolerance">Tolerance to check with</param>
        public bool IsPointOnCircle(Point2D point, double tolerance = 1e-5)
        {
            // The test is strict, so a point whose distance from the radius equals the tolerance
            // is off the circle.
            return Math.Abs(Center.DistanceTo(point) - Radius) < tolerance;
        }

        /// <summary>
        /// Returns the angle between the positive X axis and the vector from the circle center to the point
        /// </summary>
        /// <param name="point">The point from which the angle originates</param>
        /// <param name="direction">The direction of the angle, this can be ignored by setting allowNegative to false</param>
        /// <param name="allowNegative">Bool indicating if the angle can be negative</param>
        /// <returns>The angle on this line corresponding to the given point</returns>
        public Angle SignedAngleFromPoint(Point2D point, RotationDirectionE direction = RotationDirectionE.CounterClockwise, bool allowNegative = false)
        {
            return (point - Center).SignedAngle(direction, allowNegative);
        }

        /// <summary>
        /// Returns a new circle that is the rotated version of this one
        /// </summary>
        /// <param name="angle">The angle to rotate by</param>
        /// <param name="rotationCenter">The point to rotate around</param>
        /// <param name="direction">The direction to rotate in</param>
        /// <returns>A new circle that has been rotated by the given amount around the center point</returns>
        public Circle2D Rotate(Angle angle, Point2D rotationCenter = default(Point2D), 
            RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            // Rotation only moves the center. The radius is unchanged, and the default rotation
            // center is the origin.
            return new Circle2D(Center.Rotate(angle, rotationCenter, direction), Radius);
        }

        /// <summary>
        /// The move method
        /// </summary>
        /// <param name="vector">The vector to use for moving the circle</param>
        /// <returns>Circle moved to the vector</returns>
        public Circle2D Move(Vector2D vector)
        {
            return new Circle2D(Center.Move(vector), Radius);
        }

        /// <summary>
        /// Returns a new circle that is this circle scaled by the given scalar
        /// </summary>
        /// <param name="scalar">The scalar to use</param>
        /// <param name="scaleCenter">If used, the point from which the scaling will be from</param>
        /// <returns>New circle scaled by the given scalar value</returns>
        public Circle2D Scale(double scalar, Point2D scaleCenter = new Point2D())
        {
            // Only the magnitude of the scalar reaches the radius. Scaling radius 3 by -2 mirrors
            // the center through scaleCenter and gives radius 6. A scalar of 0 throws through the
            // constructor.
            return new Circle2D(Center.Scale(scalar, scaleCenter), Math.Abs(scalar * Radius));
        }

        /// <summary>
        /// Gets the 3D representation of this circle
        /// </summary>
        /// <param name="z">The z value (or Y if required) of the circle</param>
        /// <returns>3D representation of this circle</returns>
        public Circle3D ToCircle3D(double z = 0)
        {
            // The circle is placed in the plane at height z with its normal along the Z axis.
            return new Circle3D(Center.ToPoint3D(z), Radius, Vector3D.ZAxis);
        }

        /// <summary>
        /// Gets the polygon representation of the circle with a maximum distance between points of lengthBetweenPoints
        /// </summary>
        public Polygon2D ToPolygon(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0)
                throw new ArgumentOutOfRangeException("lengthBetweenPoints", "Length between points must be greater than 0.");

            // Capping the step at a third of the circumference always yields at least three steps
            // around the circle. A step larger than that is silently reduced rather than rejected.
            double maxLength = Circumference / 3;
            if (lengthBetweenPoints > maxLength)
                lengthBetweenPoints = maxLength;

            List<Point2D> vertices = 
                new List<Point2D> { StartPoint };

            double totalAdded = 0;
            // Vertices are placed by arc length measured counter-clockwise from StartPoint. A
            // circumference of 10 with a step of 4 gives lengths 4, 8 and 10 after the start
            // point.
            while (totalAdded < Circumference)
            {
                totalAdded += lengthBetweenPoints;
                // The last step is clamped to the full circumference so the loop ends exactly one
                // turn round.
                if (totalAdded > Circumference)
                    totalAdded = Circumference;
                // A length equal to the circumference maps back to StartPoint, so the last vertex
                // repeats the first and closes the ring.
                vertices.Add(GetPointAtLengthAlongElement(totalAdded));
            }

            return new Polygon2D(vertices);
        }

        /// <summary>
        /// Converts a circle into a polygon such that the max distance between the polygon and circle is within a given tolerance
        /// </summary>
        public Polygon2D ToPolygonWithinTolerance(double tolerance)
        {
            if (tolerance <= 0)
                throw new ArgumentOutOfRangeException("tolerance", "Tolerance must be greater than 0");

            // Calculate the angle needed for polygon that approx
            double halfCentralAngle = Math.Acos(Math.Max((Radius - tolerance) / Radius, -1));

            // Find the number of polygon segments required for approx angle
            // Add 1 to ensure tolerance is respected
            // Ensure a minimum of 3 segments for a mesh ready shape
            double numberOfSegments =(Angle.FullRotation.Radians / (halfCentralAngle * 2));
            // The chord sagitta equals the tolerance when the half angle is acos((R - t) / R). For
            // R = 10 and t = 0.1 this is acos(0.99) ≈ 0.1415 rad, so 2π / 0.283 ≈ 22.2 segments,
            // plus 1 gives 23.2, rounded up to 24. The ratio stays within [-1, 1] only while the
            // tolerance is at most the diameter, so it is held at -1 for larger tolerances.
            numberOfSegments = Math.Ceiling(numberOfSegments + 1);
            // A tolerance of exactly the diameter gives a half angle of π and only 2 segments, so
            // the floor of 3 applies.
            numberOfSegments = Math.Max(numberOfSegments, 3);

            // Find max length between circle points based on circumference
            double maxLength = Circumference / numberOfSegments;
            // Each segment is the circumference divided by the count, e.g. 62.83 / 24 ≈ 2.618 for
            // the example above.
            return ToPolygon(maxLength);
        }

        #endregion

        #region Methods: Segments

        /// <summary>
        /// Gets an arc that starts at the start angle and ends at the end angle, note these angles must differ to be > 0
        /// </summary>
        public Arc2D GetSegment(Angle startAngle, Angle endAngle)
        {
            return GetSegment(PointFromAngle(startAngle), PointFromAngle(endAngle));
        }

        /// <summary>
        /// Gets an arc that starts at the start point and ends at the end point
        /// </summary>
        public Arc2D GetSegment(Point2D startPoint, Point2D endPoint, double tolerance = 1e-5)
        {
            // The end point is validated before the start point, so when both are off the circle
            // the end point error is the one thrown.
            if (!GetLengthAlongElement(endPoint, out double endLength, tolerance))
            {
                throw new ArgumentException("The end point must be along the circle", nameof(endPoint));
            }

            if (!GetLengthAlongElement(startPoint, out double startLength, tolerance))
            {
                throw new ArgumentException("The start point must be along the circle", nameof(startPoint));
            }

            // With the default arguments these angles are non-negative and measured
            // counter-clockwise from the positive X axis.
            Angle startAngle = SignedAngleFromPoint(startPoint);
            Angle endAngle = SignedAngleFromPoint(endPoint);

            // Lengths are measured counter-clockwise from StartPoint, so an end lying before the
            // start gives a clockwise arc. A start at 90° and an end at 0° gives a clockwise
            // quarter arc.
            RotationDirectionE direction = endLength < startLength ? RotationDirectionE.Clockwise : RotationDirectionE.CounterClockwise;

            return new Arc2D(this, startAngle, endAngle, direction);
        }

        #endregion

        #region Methods: Shape Conversions

        /// <summary>
        /// Gets a 3D circle on the given plane
        /// </summary>
        public Circle3D GetOnPlane(Plane plane)
        {
            return plane.GetOnPlane(this);
        }

        /// <summary>
        /// Transforms the circle to a local coordinate system specified by the given one
        /// </summary>
        /// <param name="coordinateSystem">The coordinate system to transform the circle into</param>
        /// <returns>A circle in the new coordinate system</returns>
        public Circle2D Transform(CoordinateSystem2D coordinateSystem)
        {
            return coordinateSystem.Transform(this);
        }

        #endregion

        #region Methods: Queries

        #region Methods: Queries: Enclosures
        /// <summary>
        /// Indicates if this circle encloses the given point, set includeEdges to true to also include any points on the circle
        /// </summary>
        /// <param name="point">The point to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the point</returns>
        public bool Encloses(Point2D point, bool includeEdges = false, double tolerance = 1e-5)
        {
            // A point exactly on the circle is not enclosed unless includeEdges is set. That flag
            // shrinks the distance by the tolerance, so for radius 5 a point at distance 5 is
            // compared as 4.99999 < 5.
            double dist = Center.DistanceTo(point);
            if (includeEdges)
                dist -= tolerance;
            return dist < Radius;
        }

        /// <summary>
        /// Indicates if this circle encloses the given line, set includeEdges to true to include any points on the circle
        /// </summary>
        /// <param name="line">The line to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the point</returns>
        public bool Encloses(Line2D line, bool includeEdges = false, double tolerance = 1e-5)
        {
            return Encloses(line.StartPoint, includeEdges, tolerance) && Encloses(line.EndPoint, includeEdges, tolerance);
        }

        /// <summary>
        /// Indicates if this circle encloses the given arc, set includeEdges to true to include any points on the circle
        /// </summary>
        /// <param name="arc">The arc to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the arc</returns>
        public bool Encloses(Arc2D arc, bool includeEdges = false, double tolerance = 1e-5)
        {
            // If it encloses the full arc, it will enclose the arc
            if (Encloses(arc.Circle, includeEdges, tolerance))
                return true;

            // Arc's start and end points should be enclosed
            if (!Encloses(arc.StartPoint, includeEdges, tolerance))
                return false;

            // Both end points being enclosed does not yet rule out the arc bulging out between
            // them, which the intersection checks below decide.
            if (!Encloses(arc.EndPoint, includeEdges, tolerance))
                return false;

            // Check for any intersections, if none intersect, arc is enclosed, as both start/end enclosed
            if (!IntersectionWith(arc, out var intersections, tolerance))
                return true;

            // Any crossing of the circle means part of the arc lies on or beyond the edge, which
            // is only acceptable when edges count.
            if (!includeEdges)
                return false;

            // Only one intersection means one point of arc is on the circle, additional enclosure is
            // handled by the enclosed start/end points being true
            if (intersections.Count == 1)
                return true;

            // If the intersections are on the end/start points, it is possible that they are the same circle
            // Check to see if any points on the arc are outside of the circle
            // Enclosure of the other start/end point is enough to ensure this.
            if (intersections.All(ip => ip.Is(arc.StartPoint, tolerance) || ip.Is(arc.EndPoint, tolerance)))
                return Encloses(arc.MidPoint(), includeEdges, tolerance);

            // If intersects on neither the start/end points, at one point on the arc is not enclosed
            // As such the circle does not enclose the whole of the arc
            return false;
        }

        /// <summary>
        /// Indicates if this circle encloses the given circle, set includeEdges to true to include any points on the 
        /// </summary>
        /// <param name="circle">The circle to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the circle</returns>
        public bool Encloses(Circle2D circle, bool includeEdges = false, double tolerance = 1e-5)
        {
            if (!Encloses(circle.Center, includeEdges, tolerance))
                return false;

            // Check that the radius of this circle is greater than the other
            double radiusDiff = Radius - circle.Radius;

            // A smaller circle can only fit inside when edges are included and the radii differ by
            // no more than the tolerance.
            if (radiusDiff < (includeEdges ? -tolerance : 0))
                return false;

            // Find the distance between poles, the difference between radius should be greater than this
            double dist = circle.Center.DistanceTo(Center);

            // Enclosure needs dist + other radius < Radius. For radius 5, another circle of radius
            // 2 at distance 3 touches internally. It gives 3 - 3 = 0, which fails without edges
            // and passes with them.
            if (radiusDiff - dist <= (includeEdges ? -tolerance : 0))
                return false;

            return true;
        }

        /// <summary>
        /// Gets bool indicating if this circle encloses the polyline, set includeEdges to true to include any points on the circle
        /// </summary>
        /// <param name="polyline">The polyline to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the polyline</returns>
        public bool Encloses(PolyLine2D polyline, bool includeEdges = false, double tolerance = 1e-5)
        {
            // Lambdas inside a struct cannot capture this, so a local copy of the circle is used
            // instead.
            Circle2D circle = this;
            // Every vertex inside is enough, because a straight segment between two points of a
            // disk stays inside the disk.
            return polyline.Vertices.All(v => circle.Encloses(v, includeEdges, tolerance));
        }

        /// <summary>
        /// Gets bool indicating if this circle encloses the polygon, set includeEdges to true to include any points on the circle
        /// </summary>
        /// <param name="polygon">The polygon to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the polygon</returns>
        public bool Encloses(Polygon2D polygon, bool includeEdges = false, double tolerance = 1e-5)
        {
            Circle2D circle = this;
            return polygon.Vertices.All(v => circle.Encloses(v, includeEdges, tolerance));
        }

        /// <summary>
        /// Indicates if this circle encloses the rectangle, set includeEdges to true to include any points on the circle
        /// </summary>
        /// <param name="rectangle">The rectangle to check whether enclosed or not</param>
        /// <param name="includeEdges">Bool indicating if a point on circle should be enclosed</param>
        /// <param name="tolerance">The tolerance to respect</param>
        /// <returns>A boolean value indicating whether the circle encloses the rectangle</returns>
        public bool Encloses(Rectangle2D rectangle, bool includeEdges = false, double tolerance = 1e-5)
        {
            return Encloses(rectangle.AsPolygon(), includeEdges, tolerance);
        }

        #endregion

        #region Methods: Queries: Overlaps

        /// <summary>
        /// Checks if the line overlaps this circle, set includeEdges to true to include points overlapping at the given tolerance
        /// </summary>
        public bool Overlaps(Line2D line, bool includeEdges = true, double tolerance = 1e-5)
        {
            // Without edges, a single intersection point is only a touch, so two points are needed
            // before crossing counts as overlap. The intersection always uses 1e-5, whatever
            // tolerance is passed.
            if (IntersectionWith(line, false, out var intersectionPoints, 1e-5)
                && (includeEdges || intersectionPoints.Count > 1))
            {
                // If circle intersects at more than 1 point, it overlaps
                return true;
            }

            // Check for fully enclosed shapes else they will be missed
            // Check if this shape encloses any point of the line
            if (Encloses(line.StartPoint, includeEdges, tolerance)
                && !intersectionPoints.Any(ip => ip.Is(line.StartPoint, tolerance)))
                return true;

            // An end point that is enclosed but also an intersection point lies on the edge, so it
            // does not count as overlap on its own.
            if (Encloses(line.EndPoint, includeEdges, tolerance)
                && !intersectionPoints.Any(ip => ip.Is(line.EndPoint, tolerance)))
                return true;

            return false;
        }

        /// <summary>
        /// Checks if the circle overlaps this circle, set includeEdges to true to include points overlapping at the given tolerance
        /// </summary>
        public bool Overlaps(Circle2D circle, bool includeEdges = true, double tolerance = 1e-5)
        {
            // An enclosed center on either side counts as overlap on its own. Otherwise the circles
            // overlap when they cross at two points, or when they touch and edges are included.
            return Encloses(circle.Center, includeEdges, tolerance)
                || circle.Encloses(Center, includeEdges, tolerance)
                || (IntersectionWith(circle, out var intersectionPoints, 1e-5) && (includeEdges || intersectionPoints.Count > 1));
        }

        /// <summary>
        /// Checks if the arc overlaps this circle, set includeEdges to true to include points overlapping at the given tolerance
        /// </summary>
        public bool Overlaps(Arc2D arc, bool includeEdges = true, double tolerance = 1e-5)
        {
            // See if the arc intersects the circle
            if (IntersectionWith(arc, out var intersectionPoints, 1e-5) && (includeEdges || intersectionPoints.Count > 1))
            {
                return true;
            }

            // Check for fully enclosed shapes else they will be missed
            // Check if this shape encloses any point of the line
            if (Encloses(arc.StartPoint, includeEdges, tolerance)
                && !intersectionPoints.Any(ip => ip.Is(arc.StartPoint, tolerance)))
                return true;

            // End points that are also intersection points sit on the edge and are skipped, as for
            // lines.
            if (Encloses(arc.EndPoint, includeEdges, tolerance)
                && !intersectionPoints.Any(ip => ip.Is(arc.EndPoint, tolerance)))
                return true;

            return false;
        }

        /// <summary>
        /// Checks if the polyline overlaps this circle, set includeEdges to true to include points overlapping at the given tolerance
        /// </summary>
        public bool Overlaps(PolyLine2D polyline, bool includeEdges = true, double tolerance = 1e-5)
        {
            Circle2D circle = this;
            // The polyline overlaps as soon as any one of its segments does.
            return polyline.AsLines().Any(l => circle.Overlaps(l, includeEdges, tolerance));
        }

        /// <summary>
        /// Checks if the polygon overlaps this circle, set includeEdges to true to include points overlapping at the given tolerance
        /// </summary>
        public bool Overlaps(Polygon2D polygon, bool includeEdges = true, double tolerance = 1e-5)
        {
            // Check for the polygon enclosing the circle first
            if (polygon.Encloses(this, true, tolerance))
                return true;
            // A circle lying wholly inside the polygon crosses none of its edges, so it is caught
            // by the enclosure test above.
            Circle2D circle = this;
            return polygon.AsLines().Any(l => circle.Overlaps(l, includeEdges, tolerance));
        }

        /// <summary>
        /// Checks if the rectangle overlaps this circle, set includeEdges to true to include points overlapping at the given tolerance
        /// </summary>
        public bool Overlaps(Rectangle2D rectangle, bool includeEdges = true, double tolerance = 1e-5)
        {
            return Overlaps(rectangle.AsPolygon(), includeEdges, tolerance);
        }

        #endregion

        #endregion

        /// <summary>
        /// Interface requirement for the circle rotation
        /// </summary>
        /// <param name="angle">The angle to rotate by</param>
        /// <param name="rotationCenter">The point to rotate about</param>
        /// <param name="direction">The direction to rotate in</param>
        ISketchElement2D ISketchElement2D.Rotate(Angle angle, Point2D rotationCenter, RotationDirectionE direction)
        {
            return Rotate(angle, rotationCenter, direction);
        }

        /// <summary>
        /// Interface requirement for the circle to be moved by a vector
        /// </summary>
        /// <param name="vector">The vector to move by</param>
        ISketchElement2D ISketchElement2D.Move(Vector2D vector)
        {
            return Move(vector);
        }

        /// <summary>
        /// Returns the circle as a new circle that has been scaled by the scalar
        /// </summary>
        /// <param name="scalar">The scalar to use</param>
        /// <param name="scaleCenter">A point to scale from, if used</param>
        /// <returns>The circle as a new circle that has been scaled</returns>
        ISketchElement2D ISketchElement2D.Scale(double scalar, Point2D scaleCenter)
        {
            return Scale(scalar, scaleCenter);
        }

        /// <summary>
        /// Gets the plane representation of this shape
        /// </summary>
        ISketchElement3D ISketchElement2D.GetOnPlane(Plane plane)
        {
            return plane.GetOnPlane(this);
        }

        /// <summary>
        /// Returns four points of the circle for use as inputs
        /// </summary>
        public List<Point2D> GetVertices()
        {
            // The four points are ordered +X, +Y, -X, -Y from the center.
            return new List<Point2D>
            {
                Center.Move(Vector2D.XAxis * Radius),
                Center.Move(Vector2D.YAxis * Radius),
                Center.Move(-Vector2D.XAxis * Radius),
                Center.Move(-Vector2D.YAxis * Radius)
            };
        }

        /// <summary>
        /// Interface requirement for transforming the circle
        /// </summary>
        ISketchElement2D ISketchElement2D.Transform(CoordinateSystem2D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }

        /// <summary>
        /// Returns the total length of the circle in this case the circumference, for use with ISketchElement 
        /// </summary>
        double ISketchElementWithLength.Length => Circumference;

        /// <summary>
        /// The +X point is where length, fraction and angle zero start along the circle.
        /// </summary>
        internal Point2D StartPoint => Center.Move(Vector2D.XAxis * Radius);

        /// <summary>
        /// Gets the mid point of this circle, typically used as a helper point
        /// </summary>
        public Point2D MidPoint()
        {
            // The -X point is half the circumference from StartPoint.
            return Center.Move(-Vector2D.XAxis * Radius);
        }

        /// <summary>
        /// Helper method to allow calling on the elements
        /// </summary>
        bool ISketchElementWithLength2D.IsPointOnElement(Point2D point, double tolerance)
        {
            return IsPointOnCircle(point, tolerance);
        }

        /// <summary>
        /// Helper method to allow calling on the elements
        /// </summary>
        Vector2D ISketchElementWithLength2D.VectorAtPoint(Point2D point)
        {
            if (!IsPointOnCircle(point, 1e-5))
                throw new ArgumentException("The point does not lie on the circle", nameof(point));

            // The tangent always points counter-clockwise here, the same way lengths and fractions
            // along the circle increase.
            return TangentAtAngle(SignedAngleFromPoint(point, RotationDirectionE.CounterClockwise, false), RotationDirectionE.CounterClockwise);
        }

        /// <summary>
        /// Gets the point along this element based on a given fraction, where 0<=fraction<=1
        /// </summary>
        public Point2D GetPointAtFractionAlongElement(double fraction)
        {
            return GetPointAtLengthAlongElement(fraction * Circumference);
        }

        /// <summary>
        /// Gets the point along the edge of the circle based on a given length, infinite property will extend the point along the circumference
        /// </summary>
        public Point2D GetPointAtLengthAlongElement(double lengthAlongElement, bool infinite)
        {
            if (!infinite)
            {
                // In bounded mode, zero, negative lengths and lengths of a full turn or more all
                // return StartPoint rather than wrapping.
                if (lengthAlongElement >= Circumference || lengthAlongElement <= 0)
                {
                    return StartPoint;
                }
            }

            // The length is converted to an angle as a share of a full turn. For radius 1 the
            // circumference is 2π, so a length of π/2 gives a quarter turn and the point directly
            // above the center.
            Angle angle = Angle.FullRotation / Circumference * lengthAlongElement;
            return GetPointAtAngleAlongElement(angle);
        }

        /// <summary>
        /// See base documentation
        /// </summary>
        public Point2D GetPointAtLengthAlongElement(double lengthAlongElement)
        {
            return GetPointAtLengthAlongElement(lengthAlongElement, false);
        }

        /// <summary>
        /// Gets the fraction along the circle based on a given angle
        /// </summary>
        public bool GetFractionAlongElement(Angle angle, out double fraction, double angleTolerance = 1e-5)
        {
            fraction = 0;
            // Only angles within [0, full rotation] map to a fraction. A quarter turn gives 0.25.
            // Anything outside returns false with fraction 0.
            if (angle > Angle.FullRotation || angle < Angle.ZeroRotation)
                return false;

            fraction = angle / Angle.FullRotation;
            return true;
        }

        /// <summary>
        /// Gets the length along the circle based on a given angle
        /// </summary>
        public bool GetLengthAlongElement(Angle angle, out double lengthAlongElement, double angleTolerance = 1e-5)
        {
            lengthAlongElement = 0;
            // Only angles within [0, full rotation] are accepted; others return false with a
            // length of 0.
            if (angle > Angle.FullRotation || angle < Angle.ZeroRotation)
                return false;

            lengthAlongElement = angle * Radius;
            return true;
        }

        /// <summary>
        /// Gets the point along the perimeter of the circle based on a given angle, note the angle is from the positive x axis to the point
        /// </summary>
        public Point2D GetPointAtAngleAlongElement(Angle angleAlongElement)
        {
            // Normalising wraps angles beyond one turn, or below zero, so infinite mode keeps
            // travelling round the circle.
            angleAlongElement = angleAlongElement.Normalise();

            return Center + Vector2D.FromPolar(Radius, angleAlongElement);
        }

        /// <summary>
        /// Gets the element fraction for the given point along the element and outputs a boolean to indicate if the point is along the element
        /// </summary>
        public bool GetFractionAlongElement(Point2D point, out double fraction, double tolerance = 1e-5)
        {
            if (!IsPointOnCircle(point, tolerance))
            {
                // Point not along element
                fraction = 0;
                return false;
            }

            Angle relVectorAngle = SignedAngleFromPoint(point, RotationDirectionE.CounterClockwise, false);
            return GetFractionAlongElement(relVectorAngle, out fraction, tolerance);
        }

        /// <summary>
        /// Gets the element length for the given point along the element and outputs a boolean to indicate if the point is along the element
        /// </summary>
        public bool GetLengthAlongElement(Point2D point, out double lengthAlongElement, double tolerance = 1e-5)
        {
            if (!IsPointOnCircle(point, tolerance))
            {
                // Point not along element
                lengthAlongElement = 0;
                return false;
            }

            Angle relVectorAngle = SignedAngleFromPoint(point, RotationDirectionE.CounterClockwise, false);
            return GetLengthAlongElement(relVectorAngle, out lengthAlongElement, tolerance);
        }

        /// <summary>
        /// See base documentation
        /// </summary>
        public double GetLengthAlongElement(Point2D point, double tolerance = 1e-5)
        {
            if (!GetLengthAlongElement(point, out double length, tolerance))
                // If false was returned the point is not along the circle
                throw new ArgumentException("The point is not on the element");
            else return length;
        }


        /// <summary>
        /// See base documentation
        /// </summary>
        public double GetFractionAlongElement(Point2D point, double tolerance = 1e-5)
        {
            if (!GetFractionAlongElement(point, out double fraction, tolerance))
                // If false was returned the point is not along the circle
                throw new ArgumentException("The point is not on the element");
            else return fraction;
        }

        /// <summary>
        /// See base documentation
        /// </summary>
        IContinuousSketchElement2D ISketchElementWithLength2D.GetSegment(Point2D startPoint, Point2D endPoint, double tolerance)
        {
            return GetSegment(startPoint, endPoint, tolerance);
        }

        /// <summary>
        /// Returns a boolean value indicating whether circle intersects the line
        /// </summary>
        /// <param name="line">The line to get the intersection with</param>
        /// <param name="infinite">Whether to use points along the line or an infinite line</param>
        public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-5)
        {
            return IntersectionWith(line, infinite, out _, tolerance);
        }

        /// <summary>
        /// Returns a boolean value indicating whether circle intersects the line
        /// </summary>
        /// <param name="line">The line to get the intersection with</param>
        /// <param name="infinite">Whether to use points along the line or an infinite line</param>
        /// <param name="intersectionPoints">Out variable to store intersection points</param>
        public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            return line.IntersectionWith(this, infinite, out intersectionPoints, tolerance);
        }

        /// <summary>
        /// Interface requirement for getting the intersection with another circle
        /// </summary>
        /// <param name="circle">The circle to check intersection with, must not be the same circle</param>
        /// <param name="intersectionPoints">The points of intersection</param>
        public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            intersectionPoints = new List<Point2D>();

            // Coincident circles have to be rejected before the exterior and interior tests. With
            // centerDiff 0 and equal radii both tests pass, and the divisions below would then be
            // by zero. Identical circles return false with an empty list, so they count as having
            // no intersection.
            double centerDiff = Center.DistanceTo(circle.Center);
            
            // Check for equality first
            if (Is(circle, 1e-5))
                return false;

            // Check for exterior, if distance between centers is greater than radii, no joint points exist
            if (centerDiff > Radius + circle.Radius + tolerance)
                return false; // exterior

            // Check for interior, one circle is within the other so no joint points exist
            if (centerDiff < Math.Abs(Radius - circle.Radius) - 1e-5)
                return false; // interior

            // Find distance of a point that is joint on both circles
            // Line joining this point and the centres is perpendicular to the line joining intersection points
            double a = (Radius * Radius - circle.Radius * circle.Radius + centerDiff * centerDiff) / (2 * centerDiff);
            // a is the distance from this center to the midpoint of the common chord, and h is
            // half the chord length. Two circles of radius 5 centred at (0,0) and (6,0) give a =
            // (25 - 25 + 36) / 12 = 3 and h = sqrt(25 - 9) = 4. At tangency, rounding can push a
            // slightly past Radius, so the square root returns NaN and is treated as 0.
            double h = Math.Sqrt(Radius * Radius - a * a);

            // Check for floating point inaccuracy
            if (double.IsNaN(h))
                h = 0;

            // Find location of centre point on the joint circle
            Point2D jointCenter = Center + a * (circle.Center - Center) / centerDiff;

            // Calculate the intersect points
            Point2D i1 = new Point2D(jointCenter.X + h * (circle.Center.Y - Center.Y) / centerDiff, jointCenter.Y - h * (circle.Center.X - Center.X) / centerDiff);
            // The two points lie h either side of jointCenter, perpendicular to the line between
            // the centers. In the example above jointCenter is (3,0), i1 is (3,-4) and i2 is
            // (3,4).
            Point2D i2 = new Point2D(jointCenter.X - h * (circle.Center.Y - Center.Y) / centerDiff, jointCenter.Y + h * (circle.Center.X - Center.X) / centerDiff);

            // Return results
            intersectionPoints.Add(i1);

            // Only add second point if it is unique to the first
            if (!i1.Is(i2, 1e-5))
                intersectionPoints.Add(i2);

            // The second point is only kept when it differs from the first, so tangent circles
            // give a list of one point.
            return true;
        }

        /// <summary>
        /// Returns a boolean value indicating whether circle intersects the arc
        /// </summary>
        /// <param name="arc">The arc to get the intersection with</param>
        /// <param name="intersectionPoints">Out variable to store intersection points</param>
        public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            intersectionPoints = new List<Point2D>();

            // Check the intersection with the arcs circle
            if (!IntersectionWith(arc.Circle, out var arcCenterIPs, tolerance))
                return false;

            // Check if the arc center IPs on the arc
            intersectionPoints = arcCenterIPs.Where(p => arc.IsPointOnArc(p, tolerance)).ToList();

            return intersectionPoints.Any();
        }

        /// <summary>
        /// Returns a boolean value indicating whether the circle intersects the polygon
        /// </summary>
        /// <param name="polygon">The polygon to get the intersection with</param>
        /// <param name="intersectionPoints">Out variable to store intersection points</param>
        public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            return polygon.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <summary>
        /// Returns a boolean value indicating whether the circle intersects the polyline
        /// </summary>
        /// <param name="polyLine">The polyline to get the intersection with</param>
        /// <param name="intersectionPoints">Out variable to store intersection points</param>
        public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            return polyLine.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <summary>
        /// Interface requirement for getting the intersection with a continuous sketch line
        /// </summary>
        public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            return continuousSketchLine.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <summary>
        /// Interface requirement for getting the intersection with a rectangle
        /// </summary>
        /// <param name="rectangle">The rectangle to get the intersection with</param>
        /// <param name="intersectionPoints">Out variable to store intersection points</param>
        public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-5)
        {
            return rectangle.IntersectionWith(this, out intersectionPoints, tolerance);
        }

        /// <summary>
        /// Gets the closest point along the circle from the given point
        /// </summary>
        public Point2D ClosestPointOnElement(Point2D point)
        {
            // Points already on the circle are returned unchanged.
            if (IsPointOnCircle(point, 1e-5))
            {
                return point;
            }

            // Check if the point is the center point of the circle
            // In this case there are infinite points and it does not matter which is chosen
            if (point.Is(Center, 1e-5))
            {
                // Every point of the circle is equally close to the center, so the +X point is
                // returned, the same as StartPoint.
                return Center.Move(Vector2D.XAxis * Radius);
            }

            // Get a line between the point and the center point of the circle
            // This will always be shorter then getting to circle from closest point
            // Invert line to move outwards if lesser than circle or inwards if greater
            Vector2D vector = point.VectorTo(Center);

            Line2D line;

            // From outside, the segment runs from the point to the center, so it crosses the
            // circle exactly once.
            if (vector.Length > Radius)
            {
                line = new Line2D(point, point.Move(vector));
            }
            else
            {
                // From inside, the segment runs directly away from the center for one radius.
                // Because the point is less than a radius from the center, the segment ends
                // outside and crosses once.
                line = new Line2D(point, point.Move(vector.Invert().UnitVector * Radius));
            }

            // This should have exactly only 1 intersect point so return
            IntersectionWith(line, false, out var intersectPoints, 1e-5);
            // Single throws if the line test returns no point or more than one.
            return intersectPoints.Single();
        }

        /// <summary>
        /// Gets a circle from three given points on the circumference
        /// </summary>
        /// <param name="point1">The first point</param>
        /// <param name="point2">The second point</param>
        /// <param name="point3">The third point</param>
        /// <returns>Circle from three given points</returns>
        public static Circle2D FromPoints(Point2D point1, Point2D point2, Point2D point3)
        {
            double x1 = point1.X, y1 = point1.Y, x2 = point2.X, y2 = point2.Y, x3 = point3.X, y3 = point3.Y;

            // A is twice the signed area of the triangle of the three points. It is 0 when they
            // are collinear, and then the divisions below give infinity or NaN.
            double A = x1 * (y2 - y3) - y1 * (x2 - x3) + x2 * y3 - x3 * y2;

            double B = (Math.Pow(x1, 2) + Math.Pow(y1, 2)) * (y3 - y2) + (Math.Pow(x2, 2) + Math.Pow(y2, 2)) * (y1 - y3) + (Math.Pow(x3, 2) + Math.Pow(y3, 2)) * (y2 - y1);

            double C = (Math.Pow(x1, 2) + Math.Pow(y1, 2)) * (x2 - x3) + (Math.Pow(x2, 2) + Math.Pow(y2, 2)) * (x3 - x1) + (Math.Pow(x3, 2) + Math.Pow(y3, 2)) * (x1 - x2);

            // The center solves the general circle equation. For (1,0), (0,1) and (-1,0), A = 2
            // and B = C = 0, so the center is (0,0).
            double cx = -B / (2 * A);

            double cy = -C / (2 * A);

            Point2D center = new Point2D(cx, cy);

            // Collinear or repeated points yield a non-finite center, and that is reported here
            // rather than returned.
            if (double.IsNaN(center.X) || double.IsNaN(center.Y) || double.IsInfinity(center.X) || double.IsInfinity(center.Y))
            {
                throw new ArgumentException("The given points cannot form a circle, they may be collinear");
            }

            // The radius is the distance from the center to the first point.
            return FromCenterPoint(center, point1);
        }

        /// <summary>
        /// Gets a new circle based on a given center and a point on the circle from a center point
        /// </summary>
        /// <param name="centerPoint">The center point to define the circle from</param>
        /// <param name="pointOnCircle">Any point on the circumference of the circle</param>
        /// <returns>A circle based on a center point</returns>
        public static Circle2D FromCenterPoint(Point2D centerPoint, Point2D pointOnCircle)
        {
            // Check both points are unique
            if (centerPoint.Equals(pointOnCircle))
                throw new ArgumentException("The center point and the point on the circle must be unique");

            // Calculate the distance between center and point
            double dist = centerPoint.DistanceTo(pointOnCircle);

            // Create new circle
            return new Circle2D(centerPoint, dist);
        }

        #region Overloads

        /// <summary>
        /// Override for use in IEquatable type
        /// </summary>
        bool IEquatable<IElement>.Equals(IElement other)
        {
            return other is Circle2D && Equals((Circle2D)other);
        }

        /// <summary>
        /// Check if the given circle equals this one
        /// </summary>
        /// <param name="other">The circle to check against</param>
        /// <returns>Boolean indicating whether the circles are the same</returns>
        public bool Equals(Circle2D other)
        {
            // Equality is exact, with a tolerance of 0. Use Is with a tolerance for near-equal
            // circles.
            return Is(other, 0);
        }

        /// <summary>
        /// Checks if the given IElement is equal to this circle, with the given tolerance
        /// </summary>
        /// <param name="other">The element to check against</param>
        /// <param name="tolerance">The tolerance to check with</param>
        bool IElement.Is(IElement other, double tolerance)
        {
            return other is Circle2D && Is((Circle2D)other, tolerance);
        }

        /// <summary>
        /// Check if the given circle is relatively equal to this one
        /// </summary>
        /// <param name="other">The circle to check against</param>
        /// <param name="tolerance">Any points that lie within this tolerance will be considered identical</param>
        /// <returns>Boolean indicating whether the circles are relatively the same</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the tolerance is smaller than 0</exception>
        public bool Is(Circle2D other, double tolerance = 1e-5)
        {
            // Check for valid tolerance
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");

            return Center.Is(other.Center, tolerance) && Math.Abs(Radius - other.Radius) <= tolerance;
        }

        public override bool Equals(object obj)
        {
            return obj is Circle2D && Equals((Circle2D)obj);
        }

        public override int GetHashCode()
        {
            unchecked // Overflow is fine
            {
                // The hash mixes the center and radius with the usual 17 and 23 constants. It
                // matches the exact Equals but not the tolerant Is, so circles that are only
                // near-equal can hash differently.
                return (17 * 23 + Center.GetHashCode()) * 23 + Radius.GetHashCode();
            }
        }

        public static bool operator ==(Circle2D firstCircle, Circle2D secondCircle)
        {
            return firstCircle.Equals(secondCircle);
        }

        public static bool operator !=(Circle2D firstCircle, Circle2D secondCircle)
        {
            return !(firstCircle == secondCircle);
        }

        public static Circle2D operator +(Circle2D circle, Vector2D vector)
        {
            return circle.Move(vector);
        }

        public static Circle2D operator -(Circle2D circle, Vector2D vector)
        {
            // Subtracting a vector moves by its negation.
            return circle.Move(-vector);
        }

        public static Circle2D operator *(double scalar, Circle2D circle)
        {
            return circle.Scale(scalar);
        }

        public static Circle2D operator *(Circle2D circle, double scalar)
        {
            return circle.Scale(scalar);
        }

        public static Circle2D operator /(Circle2D circle, double scalar)
        {
            // Dividing by a scalar scales by its reciprocal, so dividing by 2 halves the radius.
            return circle.Scale(1 / scalar);
        }

        /// <summary>
        /// Override ToString to give extra information
        /// </summary>
        /// <returns>Extra circle information</returns>
        public override string ToString()
        {
            return String.Format("Center: {0}, Radius: {1}", Center, Radius);
        }

        #endregion
    }
}
