/*
 * Models a circular arc in the plane as an immutable struct made of a Circle2D, a start angle, an
 * end angle and a rotation direction. Every other quantity is recomputed from these on each
 * access. AngleDelta is the sweep from start to end taken in Direction, and Length, fractions and
 * positions along the arc are all built on it. Point queries go through IsPointOnArc, then
 * Circle.SignedAngleFromPoint, then GetAngleAlongElement, so a point is checked against the
 * circle, turned into an angle and then into a length or fraction. Transforms return new arcs,
 * most intersection queries hand off to the other shape, and explicit interface members forward to
 * the public ones.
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
    /// Only the four DataMember fields below are serialised. Radius, points, AngleDelta and Length
    /// are marked JsonIgnore because they are derived from those fields.
    /// </summary>
    [DataContract]
    public struct Arc2D : IElement2D<Arc2D, Arc3D>, IContinuousSketchElement2D
    {
        #region Constructors
        
        /// <summary>
        /// Builds the circle from a center and radius. Both angles go through Normalise, so
        /// equivalent angles supplied in different forms are stored alike.
        /// </summary>
        public Arc2D(Point2D centerPoint, double radius, Angle startAngle, Angle endAngle, RotationDirectionE direction)
        {
            _circle = new Circle2D(centerPoint, radius);
            _startAngle = startAngle.Normalise();
            _endAngle = endAngle.Normalise();
            _direction = direction;
        }

        /// <summary>
        /// The constructor used for JSON deserialisation. It takes the circle whole but still
        /// normalises both angles, so deserialised arcs match ones built in code.
        /// </summary>
        [JsonConstructor]
        public Arc2D(Circle2D circle, Angle startAngle, Angle endAngle, RotationDirectionE direction)
        {
            _circle = circle;
            _startAngle = startAngle.Normalise();
            _endAngle = endAngle.Normalise();
            _direction = direction;
        }
        
        #endregion
        
        #region Fields and Properties
        
        [DataMember(Name = "Circle")]
        private readonly Circle2D _circle;
        public Circle2D Circle => _circle;
        
        [DataMember(Name = "StartAngle")]
        private readonly Angle _startAngle;
        public Angle StartAngle => _startAngle;

        [DataMember(Name = "EndAngle")]
        private readonly Angle _endAngle;
        public Angle EndAngle => _endAngle;

        [DataMember(Name = "Direction")]
        private readonly RotationDirectionE _direction;
        public RotationDirectionE Direction => _direction;

        [JsonIgnore]
        public double Radius => Circle.Radius;
        [JsonIgnore]
        public double Diameter => Circle.Diameter;
        /// <summary>
        /// The sweep from the start vector to the end vector, measured in the arc's own direction.
        /// The same two endpoints therefore give complementary sweeps for Clockwise and
        /// CounterClockwise.
        /// </summary>
        [JsonIgnore]
        public Angle AngleDelta
        {
            get
            {
                var firstVector = StartPoint - Circle.Center;
                var secondVector = EndPoint - Circle.Center;
                return firstVector.SignedAngleTo(secondVector, Direction);
            }
        }
        /// <summary>
        /// Arc length as the sweep times the radius. Every length-based method below scales by this
        /// value.
        /// </summary>
        [JsonIgnore]
        public double Length => AngleDelta * Radius; 
        
        [JsonIgnore]
        public Point2D CenterPoint => Circle.Center;
        /// <summary>
        /// Both endpoints are rebuilt on each access as the center plus a polar offset of length
        /// Radius at the stored angle.
        /// </summary>
        [JsonIgnore]
        public Point2D StartPoint => CenterPoint + Vector2D.FromPolar(Radius, StartAngle);
        [JsonIgnore]
        public Point2D EndPoint => CenterPoint + Vector2D.FromPolar(Radius, EndAngle);

        #endregion
        
        #region Methods
        
        /// <summary>
        /// Takes the point halfway along the arc's length, which is the angular midpoint of the
        /// sweep and not of the two stored angles.
        /// </summary>
        public Point2D MidPoint()
        {
            return GetPointAtFractionAlongElement(0.5);
        }
        /// <summary>
        /// Both points must lie on this arc within tolerance, or an ArgumentException is thrown.
        /// The new arc keeps this circle and the points' own angles. If the end comes before the
        /// start along this arc, the direction is flipped so the segment retraces this arc's path
        /// rather than the complementary one. Example: a counterclockwise arc from 0° to 90°, cut
        /// from 60° to 30°, becomes a clockwise arc from 60° to 30° covering 30°.
        /// </summary>
        public Arc2D GetSegment(Point2D startPoint, Point2D endPoint, double tolerance = 1e-05)
        {
            if (!GetLengthAlongElement(startPoint, out var startLengthAlongArc, tolerance))
                throw new ArgumentException("The start point must be along the arc", nameof(startPoint));
            if (!GetLengthAlongElement(endPoint, out var endLengthAlongArc, tolerance))
                throw new ArgumentException("The end point must be along the arc", nameof(endPoint));

            var startAngle = Circle.SignedAngleFromPoint(startPoint);
            var endAngle = Circle.SignedAngleFromPoint(endPoint);
            var direction = Direction;
            if (endLengthAlongArc < startLengthAlongArc)
                direction = direction == RotationDirectionE.Clockwise ? RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise;
            
            return new Arc2D(Circle, startAngle, endAngle, direction);
        }
        /// <summary>
        /// The end lies length further along the arc from startPoint. GetPointAtLengthAlongElement
        /// clamps it to the arc's ends, so an overshoot stops at EndPoint and a negative length
        /// stops at StartPoint. A negative length therefore gives a segment that runs backwards.
        /// </summary>
        public Arc2D GetSegment(Point2D startPoint, double length)
        {
            if (!GetLengthAlongElement(startPoint, out var startLengthAlongArc))
                throw new ArgumentException("The start point must be along the arc", nameof(startPoint));

            var endPoint = GetPointAtLengthAlongElement(startLengthAlongArc + length);
            return GetSegment(startPoint, endPoint);
        }
        /// <summary>
        /// Allows 1e-05 of slack beyond 0 and Length before throwing.
        /// </summary>
        public Arc2D GetSegment(double length, bool fromStart)
        {
            if (length < -1e-05 || length > Length + 1e-05)
                throw new ArgumentOutOfRangeException(nameof(length), "The specified length must be greater than or equal to 0 and less than or equal to the length");
            
            if (fromStart)
            {
                var endPoint = GetPointAtLengthAlongElement(length);
                return GetSegment(StartPoint, endPoint);
            }

            var inverted = Invert();
            var secondPoint = inverted.GetPointAtLengthAlongElement(length);
            return GetSegment(EndPoint, secondPoint);
        }
        /// <summary>
        /// The three New* methods rebuild through the center-and-radius constructor and keep all
        /// other values. A new angle is normalised like any other.
        /// </summary>
        public Arc2D NewRadius(double radius)
        {
            return new Arc2D(CenterPoint, radius, StartAngle, EndAngle, Direction);
        }
        public Arc2D NewStartAngle(Angle startAngle)
        {
            return new Arc2D(CenterPoint, Radius, startAngle, EndAngle, Direction);
        }
        public Arc2D NewEndAngle(Angle endAngle)
        {
            return new Arc2D(CenterPoint, Radius, StartAngle, endAngle, Direction);
        }
        /// <summary>
        /// Rejects points off the arc, then returns the circle's tangent oriented in this arc's
        /// direction.
        /// </summary>
        public Vector2D TangentAtPoint(Point2D point)
        {
            if (!IsPointOnArc(point))
                throw new ArgumentException("The point is not on the arc", nameof(point));
            return Circle.TangentAtPoint(point, Direction);
        }
        public Vector2D TangentAtAngle(Angle angle)
        {
            if (!IsPointOnArc(angle))
                throw new ArgumentException("The angle is not on the arc", nameof(angle));
            return Circle.TangentAtAngle(angle, Direction);
        }
        /// <summary>
        /// Measures the sweep from StartAngle to the given angle in this arc's direction and
        /// accepts it if that sweep does not exceed AngleDelta plus the tolerance. Example: a
        /// counterclockwise arc from 0° to 90° accepts 45° but rejects 300°, whose sweep from 0° is
        /// 300°.
        /// </summary>
        public bool IsPointOnArc(Angle angle, double angleTolerance = 1e-05)
        {
            var newArc = new Arc2D(Circle, StartAngle, angle, Direction);
            return newArc.AngleDelta <= (AngleDelta + angleTolerance);
        }
        /// <summary>
        /// First a distance test against the circle, with the same tolerance passed to
        /// IsPointOnCircle. Then the same sweep comparison as the angle overload, using the vector
        /// from the center to the point.
        /// </summary>
        public bool IsPointOnArc(Point2D point, double angleTolerance = 1e-05)
        {
            if (!Circle.IsPointOnCircle(point, angleTolerance))
                return false;
            
            var firstVector = StartPoint - CenterPoint;
            var secondVector = point - CenterPoint;
            var angle = firstVector.SignedAngleTo(secondVector, Direction);
            return angle <= (AngleDelta + angleTolerance);
        }
        /// <summary>
        /// The circle, and so the center, is rotated about rotationCenter. Both stored angles shift
        /// by the same amount, added for counterclockwise and subtracted for clockwise, so the
        /// endpoints turn with the center. The arc's own direction is unchanged.
        /// </summary>
        public Arc2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            return new Arc2D(Circle.Rotate(angle, rotationCenter, direction), StartAngle + (direction == RotationDirectionE.CounterClockwise ? angle : -angle), EndAngle + (direction == RotationDirectionE.CounterClockwise ? angle : -angle), Direction);
        }
        public Arc2D Move(Vector2D vector)
        {
            return new Arc2D(Circle.Move(vector), StartAngle, EndAngle, Direction);
        }
        /// <summary>
        /// A negative scalar mirrors every point through the scale center, which turns the arc by
        /// half a rotation about its new center. Both angles therefore gain a half rotation.
        /// Orientation is preserved, so Direction stays as it is.
        /// </summary>
        public Arc2D Scale(double scalar, Point2D scaleCenter = default)
        {
            var startAngle = StartAngle;
            var endAngle = EndAngle;
            if (scalar < 0)
            {
                startAngle += Angle.HalfRotation;
                endAngle += Angle.HalfRotation;
            }
            return new Arc2D(Circle.Scale(scalar, scaleCenter), startAngle, endAngle, Direction);
        }
        /// <summary>
        /// Rejects angles outside the range from zero up to, but not including, a full rotation,
        /// then divides the sweep to that angle by AngleDelta. Example: AngleDelta 90° and an angle
        /// 30° past the start give 1/3.
        /// </summary>
        public bool GetFractionAlongElement(Angle angle, out double fraction, double angleTolerance = 1e-05)
        {
            fraction = 0.0;
            if (angle >= Angle.FullRotation || angle < Angle.ZeroRotation)
                return false;
            if (!GetAngleAlongElement(angle, out var angleAlongElement, angleTolerance))
                return false;
            
            fraction = angleAlongElement / AngleDelta;
            return true;
        }
        /// <summary>
        /// Same range and on-arc checks as the fraction overload. The sweep to the angle is
        /// multiplied by Radius, which matches how Length is derived.
        /// </summary>
        public bool GetLengthAlongElement(Angle angle, out double lengthAlongElement, double angleTolerance = 1e-05)
        {
            lengthAlongElement = 0.0;
            if (angle >= Angle.FullRotation || angle < Angle.ZeroRotation)
                return false;
            if (!GetAngleAlongElement(angle, out var angleAlongElement, angleTolerance))
                return false;
            
            lengthAlongElement = angleAlongElement * Radius;
            return true;
        }
        /// <summary>
        /// Answers with the AngleDelta of a temporary arc from StartAngle to the given angle, so
        /// the result is measured in this arc's direction. Returns false with a default angle when
        /// the angle is off the arc.
        /// </summary>
        public bool GetAngleAlongElement(Angle angle, out Angle angleAlongElement, double angleTolerance = 1e-05)
        {
            angleAlongElement = default;
            if (!IsPointOnArc(angle, angleTolerance))
                return false;
            
            var newArc = new Arc2D(Circle, StartAngle, angle, Direction);
            angleAlongElement = newArc.AngleDelta;
            return true;
        }
        /// <summary>
        /// Out-of-range inputs are clamped to the exact endpoints. Otherwise the angle is offset
        /// from StartAngle toward Direction. Example: a clockwise arc starting at 90°, asked for
        /// 30° along, gives the point at 60°.
        /// </summary>
        public Point2D GetPointAtAngleAlongElement(Angle angleAlongElement)
        {
            if (angleAlongElement >= AngleDelta)
                return EndPoint;
            if (angleAlongElement <= 0)
                return StartPoint;
            
            var angle = StartAngle;
            if (Direction == RotationDirectionE.CounterClockwise)
                angle += angleAlongElement;
            else
                angle -= angleAlongElement;
            
            return Circle.Center + Vector2D.FromPolar(Radius, angle);
        }
        /// <summary>
        /// Swaps the start and end angles and reverses the direction. The arc covers the same
        /// points traced the other way.
        /// </summary>
        public Arc2D Invert()
        {
            return new Arc2D(Circle, EndAngle, StartAngle, Direction == RotationDirectionE.Clockwise ? RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise);
        }
        /// <summary>
        /// Unless infinite is set, lengths at or beyond the ends return the exact endpoints. The
        /// length is then converted to an angle proportionally. Example: Length 10, AngleDelta 90°
        /// and a length of 2.5 give 22.5° along.
        /// </summary>
        public Point2D GetPointAtLengthAlongElement(double lengthAlongElement, bool infinite)
        {
            if (!infinite && lengthAlongElement >= Length)
                return EndPoint;
            if (!infinite && lengthAlongElement <= 0)
                return StartPoint;

            var angleAlongElement = (AngleDelta / Length) * lengthAlongElement;
            return GetPointAtAngleAlongElement(angleAlongElement);
        }
        /// <summary>
        /// Lifts the center and both endpoints to height z and builds the 3D arc around the Z axis
        /// with the same direction.
        /// </summary>
        public Arc3D ToArc3D(double z = 0)
        {
            return Arc3D.FromCenterPoint(CenterPoint.ToPoint3D(z), StartPoint.ToPoint3D(z), EndPoint.ToPoint3D(z), Vector3D.ZAxis, Direction);
        }
        /// <summary>
        /// Steps along the arc every lengthBetweenPoints, clamping the last step to Length.
        /// Example: Length 10 with step 3 samples 0, 3, 6, 9 and 10. The final check adds EndPoint
        /// only if the last sample differs from it under Point2D.Is.
        /// </summary>
        public PolyLine2D ToPolyLine2D(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0)
                throw new ArgumentOutOfRangeException(nameof(lengthBetweenPoints), "Length between points must be greater than 0.");

            var points = new List<Point2D>{ StartPoint };
            var endPoint = EndPoint;
            var currentLength = 0.0;
            while (currentLength < Length)
            {
                currentLength += lengthBetweenPoints;
                
                // make sure we have a point at the end of the line
                if (currentLength > Length)
                    currentLength = Length;
                
                points.Add(GetPointAtLengthAlongElement(currentLength));
            }
            
            // make sure we have the actual end point defined
            if (!endPoint.Is(points.Last()))
                points.Add(endPoint);
            
            return new PolyLine2D(points);
        }
        /// <summary>
        /// Both placement and coordinate transforms are handled by the Plane and CoordinateSystem2D
        /// types.
        /// </summary>
        public Arc3D GetOnPlane(Plane plane)
        {
            return plane.GetOnPlane(this);
        }
        public Arc2D Transform(CoordinateSystem2D coordinateSystem)
        {
            return coordinateSystem.Transform(this);
        }
        
        /// <summary>
        /// The explicit interface members from here on forward to the public overloads, boxing the
        /// struct result as the interface type.
        /// </summary>
        ISketchElement2D ISketchElement2D.Rotate(Angle angle, Point2D rotationCenter, RotationDirectionE direction)
        {
            return Rotate(angle, rotationCenter, direction);
        }
        ISketchElement2D ISketchElement2D.Move(Vector2D vector)
        {
            return Move(vector);
        }
        ISketchElement2D ISketchElement2D.Scale(double scalar, Point2D scaleCenter)
        {
            return Scale(scalar, scaleCenter);
        }
        ISketchElement3D ISketchElement2D.GetOnPlane(Plane plane)
        {
            return plane.GetOnPlane(this);
        }
        /// <summary>
        /// Keeps the circle's own vertices that fall on the arc, in the circle's order. StartPoint
        /// is put first and EndPoint last unless a matching vertex is already present. The locals
        /// thisArc, sp and ep exist because a struct's lambdas cannot capture this.
        /// </summary>
        public List<Point2D> GetVertices()
        {
            var points = new List<Point2D>();
            var thisArc = this;
            foreach (var point in Circle.GetVertices().Where(x => thisArc.IsPointOnArc(x, 1e-05)))
                points.Add(point);
            
            var sp = StartPoint;
            if (!points.Any(v => v.Is(sp)))
                points.Insert(0, StartPoint);
            
            var ep = EndPoint;
            if (!points.Any(v => v.Is(ep)))
                points.Add(EndPoint);
            
            return points;
        }
        ISketchElement2D ISketchElement2D.Transform(CoordinateSystem2D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }
        Vector2D ISketchElementWithLength2D.VectorAtPoint(Point2D point)
        {
            return TangentAtPoint(point);
        }
        IContinuousSketchElement2D ISketchElementWithLength2D.GetSegment(Point2D startPoint, Point2D endPoint, double tolerance)
        {
            return GetSegment(startPoint, endPoint, tolerance);
        }
        bool ISketchElementWithLength2D.IsPointOnElement(Point2D point, double tolerance)
        {
            return IsPointOnArc(point, tolerance);
        }
        public Point2D GetPointAtFractionAlongElement(double fraction)
        {
            return GetPointAtLengthAlongElement(fraction * Length);
        }
        public Point2D GetPointAtLengthAlongElement(double lengthAlongElement)
        {
            return GetPointAtLengthAlongElement(lengthAlongElement, false);
        }
        /// <summary>
        /// After the point-on-arc check, the point is converted to its angle on the circle. The
        /// angle overload then does the sweep and division, repeating the on-arc test with the same
        /// tolerance.
        /// </summary>
        public bool GetFractionAlongElement(Point2D point, out double fraction, double tolerance = 1e-05)
        {
            if (!IsPointOnArc(point, tolerance))
            {
                fraction = 0.0;
                return false;
            }
            
            var angle = Circle.SignedAngleFromPoint(point);
            return GetFractionAlongElement(angle, out fraction, tolerance);
        }
        public bool GetLengthAlongElement(Point2D point, out double lengthAlongElement, double tolerance = 1e-05)
        {
            if (!IsPointOnArc(point, tolerance))
            {
                lengthAlongElement = 0.0;
                return false;
            }
            
            var angle = Circle.SignedAngleFromPoint(point);
            return GetLengthAlongElement(angle, out lengthAlongElement, tolerance);
        }
        /// <summary>
        /// Throwing versions of the out-parameter overloads, for callers that treat an off-arc
        /// point as an error.
        /// </summary>
        public double GetLengthAlongElement(Point2D point, double tolerance = 1e-05)
        {
            if (!GetLengthAlongElement(point, out var length, tolerance))
                throw new ArgumentException("The point is not on the element");
            
            return length;
        }
        public double GetFractionAlongElement(Point2D point, double tolerance = 1e-05)
        {
            if (!GetFractionAlongElement(point, out var fraction, tolerance))
                throw new ArgumentException("The point is not on the element");
            
            return fraction;
        }
        IContinuousSketchElement2D IContinuousSketchElement2D.Invert()
        {
            return Invert();
        }
        IContinuousSketchElement2D IContinuousSketchElement2D.Transform(CoordinateSystem2D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }
        IContinuousSketchElement2D IContinuousSketchElement2D.GetSegment(Point2D startPoint, double length)
        {
            return GetSegment(startPoint, length);
        }
        IContinuousSketchElement2D IContinuousSketchElement2D.GetSegment(double length, bool fromStart)
        {
            return GetSegment(length, fromStart);
        }
        public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-05)
        {
            return IntersectionWith(line, infinite, out _, tolerance);
        }
        public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            return line.IntersectionWith(this, infinite, out intersectionPoints, tolerance);
        }
        public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            return circle.IntersectionWith(this, out intersectionPoints, tolerance);
        }
        /// <summary>
        /// Finds where the two full circles meet, then keeps only points that lie on both arcs
        /// within tolerance. If the circles do not meet, the list is empty and the result is false.
        /// </summary>
        public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            intersectionPoints = new List<Point2D>();
            if (!arc.Circle.IntersectionWith(Circle, out var circleIntersectionPoints, tolerance))
                return false;
            
            var thisArc = this;
            intersectionPoints = circleIntersectionPoints.Where(p => thisArc.IsPointOnArc(p, tolerance) && arc.IsPointOnArc(p, tolerance)).ToList();
            return intersectionPoints.Any();
        }
        /// <summary>
        /// The remaining shape intersections are computed by the other shape, which receives this
        /// arc.
        /// </summary>
        public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            return polygon.IntersectionWith(this, out intersectionPoints, tolerance);
        }
        public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            return polyLine.IntersectionWith(this, out intersectionPoints, tolerance);
        }
        public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            return continuousSketchLine.IntersectionWith(this, out intersectionPoints, tolerance);
        }
        public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
        {
            return rectangle.IntersectionWith(this, out intersectionPoints, tolerance);
        }
        /// <summary>
        /// Takes the nearest point on the full circle. If that point lies outside the arc, the
        /// closer endpoint is returned instead, measured from that circle point. On an exact tie
        /// StartPoint wins, because the comparison is strict.
        /// </summary>
        public Point2D ClosestPointOnElement(Point2D point)
        {
            var closestPoint = Circle.ClosestPointOnElement(point);
            if (IsPointOnArc(closestPoint))
                return closestPoint;
            
            return closestPoint.DistanceTo(StartPoint) > closestPoint.DistanceTo(EndPoint) ? EndPoint : StartPoint;
        }
        #endregion
        
        #region Static Methods
        
        /// <summary>
        /// The circle comes from the three points, and the angles from the two endpoints. If the
        /// sweep from start to end is larger than the sweep from start to pointOnArc, the through
        /// point lies between them and the arc is counterclockwise. Otherwise it is clockwise.
        /// </summary>
        public static Arc2D FromPoints(Point2D startPoint, Point2D endPoint, Point2D pointOnArc)
        {
            var circle = Circle2D.FromPoints(startPoint, endPoint, pointOnArc);
            var startAngle = circle.SignedAngleFromPoint(startPoint);
            var endAngle = circle.SignedAngleFromPoint(endPoint);

            var firstVector = startPoint - circle.Center;
            var secondVector = pointOnArc - circle.Center;
            var thirdVector = endPoint - circle.Center;
            var angle = firstVector.SignedAngleTo(secondVector);
            var direction = firstVector.SignedAngleTo(thirdVector) > angle ? RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise;
            
            return new Arc2D(circle, startAngle, endAngle, direction);
        }
        /// <summary>
        /// The radius is set by startPoint. An endPoint that is not on that circle is rejected with
        /// an ArgumentException rather than projected onto it.
        /// </summary>
        public static Arc2D FromCenterPoint(Point2D centerPoint, Point2D startPoint, Point2D endPoint, RotationDirectionE direction)
        {
            var outerCircle = Circle2D.FromCenterPoint(centerPoint, startPoint);
            if (!outerCircle.IsPointOnCircle(endPoint))
                throw new ArgumentException("The start and end points cannot form an arc around the given center point");
            
            var startAngle = outerCircle.SignedAngleFromPoint(startPoint);
            var endAngle = outerCircle.SignedAngleFromPoint(endPoint);
            return new Arc2D(outerCircle, startAngle, endAngle, direction);
        }
        /// <summary>
        /// Sweeps arcAngle from the start angle, backwards for clockwise and forwards otherwise.
        /// The constructor normalises the result, so a counterclockwise start at 350° with 20°
        /// gives an end written as 370° before normalising. Sweeps of a full rotation or more are
        /// rejected.
        /// </summary>
        public static Arc2D FromCenterPoint(Point2D centerPoint, Point2D startPoint, Angle arcAngle, RotationDirectionE direction)
        {
            if (arcAngle >= Angle.FullRotation)
                throw new ArgumentOutOfRangeException(nameof(arcAngle), "The arc angle must be less than a full rotation");

            var outerCircle = new Circle2D(centerPoint, centerPoint.DistanceTo(startPoint));
            var startAngle = outerCircle.SignedAngleFromPoint(startPoint);
            return new Arc2D(outerCircle, startAngle, direction == RotationDirectionE.Clockwise ? startAngle - arcAngle : startAngle + arcAngle, direction);
        }
        #endregion
        
        #region Equality
        
        bool IEquatable<IElement>.Equals(IElement other)
        {
            if (other is Arc2D arc)
                return Equals(arc);
            
            return false;
        }
        /// <summary>
        /// Equality is the tolerance-based Is with zero tolerance, so Equals, == and GetHashCode
        /// all compare exact stored values.
        /// </summary>
        public bool Equals(Arc2D other)
        {
            return Is(other, 0);
        }
        bool IElement.Is(IElement other, double tolerance)
        {
            if (other is Arc2D arc)
                return Is(arc, tolerance);
            
            return false;
        }
        bool IContinuousSketchElement2D.Is(IContinuousSketchElement2D other, bool matchInverse, double tolerance)
        {
            if (other is Arc2D arc)
                return Is(arc, matchInverse, tolerance);
            
            return false;
        }
        /// <summary>
        /// Compares the circle, both angles and the direction in that order, and returns on the
        /// first mismatch. Arcs covering the same points in opposite directions are not equal here.
        /// A negative tolerance throws.
        /// </summary>
        public bool Is(Arc2D other, double tolerance = 1e-05)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");

            if (!Circle.Is(other.Circle, tolerance))
                return false;
            if (!StartAngle.Is(other.StartAngle, tolerance))
                return false;
            if (!EndAngle.Is(other.EndAngle, tolerance))
                return false;
            
            return Direction == other.Direction;
        }
        /// <summary>
        /// With matchInverse, an arc also matches the reversed form of other, because the inverted
        /// copy swaps the angles and flips the direction.
        /// </summary>
        public bool Is(Arc2D other, bool matchInverse, double tolerance = 1e-05)
        {
            if (Is(other, tolerance))
                return true;
            
            if (!matchInverse)
                return false;
            
            return Invert().Is(other, tolerance);
        }
        public override bool Equals(object obj)
        {
            if (obj is Arc2D arc)
                return Equals(arc);

            return false;
        }
        public override int GetHashCode()
        {
            // Multiply-and-add hash with 17 and 23 over the same four values that equality
            // compares. unchecked lets overflow wrap instead of throwing.
            unchecked
            {
                var hash = 17;
                hash = hash * 23 + Circle.GetHashCode();
                hash = hash * 23 + StartAngle.GetHashCode();
                hash = hash * 23 + EndAngle.GetHashCode();
                hash = hash * 23 + Direction.GetHashCode();
                return hash;
            }
        }
        public static bool operator ==(Arc2D firstArc, Arc2D secondArc)
        {
            return firstArc.Equals(secondArc);
        }
        public static bool operator !=(Arc2D firstArc, Arc2D secondArc)
        {
            return !(firstArc == secondArc);
        }
        
        #endregion
        
        #region Static Operators
        
        /// <summary>
        /// Unary minus reverses the arc through Invert. Binary + and - move it by the vector or its
        /// negation.
        /// </summary>
        public static Arc2D operator -(Arc2D arc)
        {
            return arc.Invert();
        }
        public static Arc2D operator +(Arc2D arc, Vector2D vector)
        {
            return arc.Move(vector);
        }
        public static Arc2D operator -(Arc2D arc, Vector2D vector)
        {
            return arc.Move(-vector);
        }
        /// <summary>
        /// Both multiplication orders and division scale about the default Point2D, because they
        /// pass no scaleCenter. Division scales by the reciprocal, so dividing by 2 equals
        /// multiplying by 0.5.
        /// </summary>
        public static Arc2D operator *(double scalar, Arc2D arc)
        {
            return arc.Scale(scalar);
        }
        public static Arc2D operator *(Arc2D arc, double scalar)
        {
            return arc.Scale(scalar);
        }
        public static Arc2D operator /(Arc2D arc, double scalar)
        {
            return arc.Scale(1 / scalar);
        }
        #endregion
        
        #region Object Overrides
        
        /// <summary>
        /// Lists the four stored values. The derived points, Length and AngleDelta are not
        /// included.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(Circle)}: {Circle}, {nameof(StartAngle)}: {StartAngle}, {nameof(EndAngle)}: {EndAngle}, {nameof(Direction)}: {Direction}";
        }
        #endregion
    }
}
