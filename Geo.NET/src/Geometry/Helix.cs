using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Defines a 3D Helix.
    /// </summary>
    [DataContract]
    public struct Helix : IElement3D<Helix>, IContinuousSketchElement3D, ISketchElementWithLength3D, ISketchElementWithLength
    {
        #region Fields
        /// <summary>
        /// DataMember names fix the serialized names, so renaming a field does not change the
        /// stored form.
        /// </summary>
        [DataMember(Name = "Circle")]
        private readonly Circle3D _circle;
        
        [DataMember(Name = "StartPoint")]
        private readonly Point3D _startPoint;
        
        [DataMember(Name = "Pitch")]
        private readonly double _pitch;
        
        [DataMember(Name = "Revolutions")]
        private readonly double _revolutions;

        [DataMember(Name = "Direction")]
        private readonly RotationDirectionE _direction;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a helix from the given circle, starting point, pitch, revolutions and direction.
        /// </summary>
        /// <param name="circle">3D circle</param>
        /// <param name="startPoint">Start point</param>
        /// <param name="pitch">Pitch</param>
        /// <param name="revolutions">Revolutions</param>
        /// <param name="direction">Direction</param>
        [JsonConstructor]
        public Helix(Circle3D circle, Point3D startPoint, double pitch, double revolutions, RotationDirectionE direction)
        {
            // System.Text.Json deserializes through this constructor, so stored data with a
            // non-positive pitch or negative revolutions is rejected here as well.
            if (pitch <= 0)
                throw new ArgumentOutOfRangeException("pitch", "pitch must be a positive number");

            // Zero revolutions is allowed; length and total height are then 0, and the start and
            // end coincide.
            if (revolutions < 0)
                throw new ArgumentOutOfRangeException("revolutions", "revolutions must be greater than or equal to 0 positive number");
            
            _circle = circle;
            _startPoint = startPoint;
            _pitch = pitch;
            _revolutions = revolutions;
            _direction = direction;
        }

        /// <summary>
        /// Creates a helix from the given center point, normal, starting point, pitch and revolutions.
        /// </summary>
        /// <param name="centerPoint">Center point.</param>
        /// <param name="normal">Normal.</param>
        /// <param name="startPoint">Start point.</param>
        /// <param name="pitch">Pitch.</param>
        /// <param name="revolutions">Revolutions.</param>
        /// <param name="direction">Direction.</param>
        public Helix(Point3D centerPoint, Vector3D normal, Point3D startPoint, double pitch, double revolutions, RotationDirectionE direction)
        {
            if (pitch <= 0)
                throw new ArgumentOutOfRangeException("pitch", "pitch must be a positive number");

            if (revolutions < 0)
                throw new ArgumentOutOfRangeException("revolutions", "revolutions must be greater than or equal to 0 positive number");
            
            // Unlike the first constructor, the base circle is built here from the centre, start
            // point and normal rather than passed in.
            _circle = Circle3D.FromCenterPoint(centerPoint, startPoint, normal);
            _startPoint = startPoint;
            _pitch = pitch;
            _revolutions = revolutions;
            _direction = direction;
        }

        /// <summary>
        /// Creates a helix from the given center point, normal, starting point, revolutions and total height.
        /// </summary>
        /// <param name="centerPoint">Center point.</param>
        /// <param name="normal">Normal.</param>
        /// <param name="startPoint">Start point.</param>
        /// <param name="revolutions">Revolutions.</param>
        /// <param name="direction">Direction.</param>
        /// <param name="totalHeight">Total height.</param>
        public Helix(Point3D centerPoint, Vector3D normal, Point3D startPoint, double revolutions, RotationDirectionE direction, double totalHeight)
        {
            if (totalHeight <= 0)
                throw new ArgumentOutOfRangeException("totalHeight", "total height must be a positive number");

            if (revolutions <= 0)
                throw new ArgumentOutOfRangeException("revolutions", "revolutions must be a positive number");
            
            _circle = Circle3D.FromCenterPoint(centerPoint, startPoint, normal);
            _startPoint = startPoint;
            // Pitch is derived from the total height: 10 high over 4 revolutions gives a pitch of
            // 2.5.
            _pitch = totalHeight / revolutions;
            _revolutions = revolutions;
            _direction = direction;
        }

        /// <summary>
        /// Creates a helix from the given center point, normal, starting point, direction, pitch and total height.
        /// </summary>
        /// <param name="centerPoint">Center point.</param>
        /// <param name="normal">Normal.</param>
        /// <param name="startPoint">Start point.</param>
        /// <param name="direction">Direction.</param>
        /// <param name="pitch">Pitch.</param>
        /// <param name="totalHeight">Total height.</param>
        public Helix(Point3D centerPoint, Vector3D normal, Point3D startPoint, RotationDirectionE direction, double pitch, double totalHeight)
        {
            if (pitch <= 0)
                throw new ArgumentOutOfRangeException("pitch", "pitch must be a positive number");

            if (totalHeight <= 0)
                throw new ArgumentOutOfRangeException("totalHeight", "total height must be a positive number");
            
            _circle = Circle3D.FromCenterPoint(centerPoint, startPoint, normal);
            _startPoint = startPoint;
            _pitch = pitch;
            // Revolutions are derived and may be fractional: 10 high with pitch 4 gives 2.5
            // revolutions.
            _revolutions = totalHeight / pitch;
            _direction = direction;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The base circle 3D
        /// </summary>
        public Circle3D Circle => _circle;

        /// <summary>
        /// The starting point.
        /// </summary>
        public Point3D StartPoint => _startPoint;

        /// <summary>
        /// The pitch.
        /// </summary>
        public double Pitch => _pitch;

        /// <summary>
        /// The number of revolutions.
        /// </summary>
        public double Revolutions => _revolutions;

        /// <summary>
        /// The direction of rotation.
        /// </summary>
        public RotationDirectionE Direction => _direction;

        /// <summary>
        /// The end point of that helix.
        /// </summary>
        [JsonIgnore]
        public Point3D EndPoint => StartPoint.Rotate(AngleDelta, Normal, Circle.Center, Direction) + Normal * TotalHeight;

        /// <summary>
        /// The length of the helix line.
        /// </summary>
        [JsonIgnore]
        public double Length => LengthPerRevolution * Revolutions;

        /// <summary>
        /// The length of the helix line for one revolution.
        /// </summary>
        [JsonIgnore]
        public double LengthPerRevolution => Math.Sqrt(Math.Pow(Pitch, 2.0) + Math.Pow(Circle.Circumference, 2.0));

        /// <summary>
        /// The normal the helix lies flat on.
        /// </summary>
        [JsonIgnore]
        public Vector3D Normal => Circle.Axis;

        /// <summary>
        /// Radius.
        /// </summary>
        [JsonIgnore]
        public double Radius => Circle.Radius;

        /// <summary>
        /// Diameter.
        /// </summary>
        [JsonIgnore]
        public double Diameter => Circle.Diameter;

        /// <summary>
        /// Total height.
        /// </summary>
        [JsonIgnore]
        public double TotalHeight => Revolutions * Pitch;

        /// <summary>
        /// The total angle of the helix.
        /// </summary>
        [JsonIgnore]
        public Angle AngleDelta => Revolutions * Angle.FullRotation;
        #endregion

        #region Methods
        /// <summary>
        /// Gets a point that is exactly halfway along the element.
        /// </summary>
        /// <returns>The point.</returns>
        public Point3D MidPoint()
        {
            // Halfway by length is also halfway by height and by angle, since all three grow
            // linearly.
            return GetPointAtFractionAlongElement(0.5);
        }

        /// <summary>
        /// Gets a point at a position along the element.
        /// </summary>
        /// <returns>The point.</returns>
        /// <param name="fraction">Position, from 0.0 (start) to 1.0 (end).</param>
        public Point3D GetPointAtFractionAlongElement(double fraction)
        {
            // Fractions outside 0..1 clamp to the end points, because this overload is never
            // infinite.
            return GetPointAtLengthAlongElement(fraction * this.Length);
        }

        /// <summary>
        /// Gets a point at the given length along the element.
        /// </summary>
        /// <param name="lengthAlongElement">Length along element, from start to end.</param>
        /// <returns>The point.</returns>
        public Point3D GetPointAtLengthAlongElement(double lengthAlongElement)
        {
            return GetPointAtLengthAlongElement(lengthAlongElement, false);
        }

        /// <summary>
        /// Gets the fraction along the element of the given point. Will still return the fraction even if the point is not on the element.
        /// </summary>
        /// <param name="point">Point</param>
        /// <param name="fraction">Position(0 at start, 1 at end) or null if the point is not on the element.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-5)</param>
        /// <returns>True if the point is on the element</returns>
        public bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = 1E-05)
        {
            return GetFractionAlongElement(point, false, out fraction, tolerance);
        }

        /// <summary>
        /// Gets the length along the element of the given point. Will still return the length even if the point is not on the element.
        /// </summary>
        /// <param name="point">Point to get the length from the start of the element.</param>
        /// <param name="lengthAlongElement">Length along the element, from start to end</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-5)</param>
        /// <returns>True if the point is on the element</returns>
        public bool GetLengthAlongElement(Point3D point, out double lengthAlongElement, double tolerance = 1E-05)
        {
            return GetLengthAlongElement(point, false, out lengthAlongElement, tolerance);
        }

        /// <summary>
        /// Gets the length along the element of the given point. Will still return the length even if the point is not on the element.
        /// </summary>
        /// <param name="point">Point to get the length from the start of the element.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-5)</param>
        /// <returns>True if the point is on the element</returns>
        public double GetLengthAlongElement(Point3D point, double tolerance = 1E-05)
        {
            // Unlike the out overload, this one throws rather than returning false for a point off
            // the helix.
            if (!GetLengthAlongElement(point, out var lengthAlongElement, tolerance))
            {
                throw new ArgumentException("The point is not on the element");
            }

            return lengthAlongElement;
        }

        /// <summary>
        /// Gets the fraction along the element of the given point. Will still return the fraction even if the point is not on the element.
        /// </summary>
        /// <param name="point">Point to get the fraction from the start of the element.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-5)</param>
        /// <returns>True if the point is on the element</returns>
        public double GetFractionAlongElement(Point3D point, double tolerance = 1E-05)
        {
            if (!GetFractionAlongElement(point, out var fraction, tolerance))
            {
                throw new ArgumentException("The point is not on the element");
            }

            return fraction;
        }

        /// <summary>
        /// Gets the segment of the helix between the given points.
        /// </summary>
        /// <returns>The segment.</returns>
        public Helix GetSegment(Point3D startPoint, Point3D endPoint, bool infinite, double tolerance = 1E-05)
        {
            // Both lengths are read before startPoint is overwritten below. With infinite set,
            // they may be negative or exceed Length.
            if (!GetLengthAlongElement(startPoint, infinite, out var lengthToStart, tolerance))
            {
                throw new System.ArgumentException("The start point must be along the helix", "startPoint");
            }
            
            if (!GetLengthAlongElement(endPoint, infinite, out var lengthToEnd, tolerance))
            {
                throw new System.ArgumentException("The end point must be along the helix", "endPoint");
            }

            /* Get the new start point so that any infinite areas are capped */
            startPoint = this.GetPointAtLengthAlongElement(lengthToStart, infinite);
            
            /* The segment may run in the opposite direction to this helix. */
            /* i.e. The normals could be pointing in the other direction. This is allowed, and handled properly by correcting the rotation direction, and normal */
            var normal = this.Normal;
            // When the end lies before the start, the normal and the rotation direction are both
            // flipped. This keeps the rebuilt helix running from the given start towards the given
            // end.
            var direction = this.Direction;
            /* get the length, if it is less than 0, we flip the normal so it is always positive, and we flip all rotation directions. */
            if (lengthToEnd < lengthToStart)
            {
                direction = direction == RotationDirectionE.Clockwise ? RotationDirectionE.CounterClockwise : RotationDirectionE.Clockwise;
                normal = -normal;
            }
            /* ok, because we've handled rotation correction, we can just get the difference here now */
            var lengthOfRemovedSection = (lengthToEnd - lengthToStart);

            // Lengths convert to revolutions through LengthPerRevolution, because length grows
            // linearly with revolutions.
            var numberOfRevolutions = lengthOfRemovedSection / LengthPerRevolution;
            // The new centre is lifted by the start's height, measured along this helix's normal
            // even when the segment runs backwards. For example, a start two turns along with
            // pitch 3 lifts the centre by 6.
            var movementAlongNormal = (lengthToStart / LengthPerRevolution) * Pitch;
            
            /* reconstruct a new helix within the cut region, with its centre moved along the normal to the height of the start point */
            return new Helix(this.Circle.Center.Move(this.Normal * movementAlongNormal), normal, startPoint, this.Pitch, Math.Abs(numberOfRevolutions), direction);
        }
        
        /// <summary>
        /// Gets the segment from the given start point over the given length.
        /// </summary>
        /// <returns>The segment.</returns>
        /// <param name="startPoint">Start point.</param>
        /// <param name="length">Length.</param>
        public Helix GetSegment(Point3D startPoint, double length, bool infinite)
        {
            if (!GetLengthAlongElement(startPoint, infinite, out var lengthAlongElement))
            {
                throw new ArgumentException("The start point must be along the helix", "startPoint");
            }

            // Without infinite, an end past either end of the helix clamps to that end point.
            var endPoint = GetPointAtLengthAlongElement(lengthAlongElement + length, infinite);
            return GetSegment(startPoint, endPoint, infinite);
        }

        /// <summary>
        /// Gets the segment from the specified starting throughout the length specified.
        /// </summary>
        /// <returns>The segment.</returns>
        /// <param name="length">Length available to this helix.</param>
        /// <param name="fromStart">If set to <c>true</c> from start.</param>
        public Helix GetSegment(double length, bool fromStart, bool infinite)
        {
            // Lengths within 1E-05 outside 0..Length are accepted and clamped below, so values
            // rounded just past the ends still work.
            if (!infinite && (length < -1E-05 || length > Length + 1E-05))
            {
                throw new ArgumentOutOfRangeException("length", "The specified length must be greater than or equal to 0 and less than or equal to the length if infinite is set to false");
            }

            if (!infinite)
            {
                if(length < 0)
                    length = 0;

                if(length > Length)
                    length = Length;
            }

            if (fromStart)
            {
                var pointOnHelix = GetPointAtLengthAlongElement(length, infinite);
                return GetSegment(this.StartPoint, pointOnHelix, infinite);
            }

            // Measured from the end, the point comes from the inverted helix. The segment then
            // runs from EndPoint backwards and is flipped inside GetSegment.
            var pointOnHelixFromEnd = Invert().GetPointAtLengthAlongElement(length, infinite);
            return GetSegment(this.EndPoint, pointOnHelixFromEnd, infinite);
        }

        /// <summary>
        /// Rotates the helix by the given angle about the given axis and origin.
        /// </summary>
        /// <param name="angle">Angle to rotate.</param>
        /// <param name="rotationAxis">Axis to rotate about.</param>
        /// <param name="origin">The origin of the rotation.</param>
        /// <param name="direction">Direction to rotate.</param>
        /// <returns>The rotated helix.</returns>
        public Helix Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = new Point3D(), RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            //get this helix, relative to the provided origin
            var relative = this - origin.ToVector();
            //create a new orientation
            var rotationCoordinateSystem = CoordinateSystem3D.CreateFromRotationMatrixAndOrigin(Matrix.CreateRotationMatrix(angle, rotationAxis, direction), Point3D.Origin);

            // The rotation matrix turns about the world origin. The helix is shifted so the chosen
            // origin sits there, then shifted back.
            var rotatedHelix = rotationCoordinateSystem.Transform(relative);

            //apply the provided origin, and return
            return rotatedHelix + origin.ToVector();
        }
        
        /// <summary>
        /// Moves the Helix along the specified vector.
        /// </summary>
        /// <returns>The moved element.</returns>
        /// <param name="vector">Vector.</param>
        public Helix Move(Vector3D vector)
        {
            // Only positions move; pitch, revolutions, direction and normal are unchanged.
            return new Helix(this.Circle.Center.Move(vector), this.Normal, this.StartPoint.Move(vector), this.Pitch, this.Revolutions, this.Direction);
        }
        
        /// <summary>
        /// Scales the Helix about the origin (0, 0) by the given scalar value.
        /// </summary>
        /// <returns>The scaled Helix.</returns>
        /// <param name="scalar">Scalar value.</param>
        public Helix Scale(double scalar)
        {
            // Scaling is about the world origin, so the centre and start move as well. Revolutions
            // are kept, so total height scales with pitch: scalar 2 turns pitch 3 into 6. A scalar
            // of zero or below makes the pitch non-positive, and the constructor throws.
            return new Helix(scalar * this.Circle.Center, this.Normal, scalar * StartPoint, scalar * Pitch, this.Revolutions, this.Direction);
        }

        /// <summary>
        /// Invert the Helix.
        /// </summary>
        /// <returns>The inverted Helix.</returns>
        public Helix Invert()
        {
            // The centre moves to the top and the normal is reversed, with the old end as the new
            // start. Direction stays the same: viewed along the reversed normal, walking the path
            // backwards turns the same way.
            return new Helix(this.Circle.Center.Move(Normal * TotalHeight), -this.Normal, this.EndPoint, this.Pitch, this.Revolutions, this.Direction);
        }

        /// <summary>
        /// List of points describing points along the helix.
        /// </summary>
        public List<Point3D> ToPoints()
        {
            // One sample per quarter revolution, rounded up. For example, 1.1 revolutions gives 5
            // samples at 0, 0.25, 0.5, 0.75 and 1.0.
            var numberOfPoints = Math.Ceiling(Revolutions / .25);
            var list = new List<Point3D>();
            
            for (var i = 0; i < numberOfPoints; i++)
            {
                var pointOnHelix = GetPointAtRevolutionsAlongElement((double)i * .25, false);
                list.Add(pointOnHelix);
            }

            // The true end is appended unless the last sample already lies within 1E-05 of it.
            if (list.Count == 0 || !list.Last().Is(EndPoint, 1E-05))
            {
                list.Add(EndPoint);
            }

            return list;
        }

        /// <summary>
        /// Test to see if the given point is on the line.
        /// </summary>
        /// <param name="point">Point.</param>
        /// <param name="infinite">Calculate the line as infinite.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        /// <returns>If the point is on the line within the specified tolerance, then <c>true</c>; otherwise <c>false</c>.</returns>
        public bool IsPointOnHelix(Point3D point, bool infinite, double tolerance = 1E-05)
        {
            var plane = this.Circle.GetPlane();
            var distanceAlongNormalToPoint = plane.DistanceAlongNormalTo(point);

            // A positive pitch gives one point of the curve per height, so height alone fixes the
            // candidate point. For example, height 6 with pitch 4 is 1.5 revolutions.
            var revolutionsAlongElement = distanceAlongNormalToPoint / this.Pitch;

            // Only heights above the top are rejected here. Heights below the start fall through,
            // and the clamp in GetPointAtRevolutionsAlongElement compares them against StartPoint.
            if (revolutionsAlongElement > Revolutions + tolerance && !infinite)
                return false;

            var pointOnHelix = GetPointAtRevolutionsAlongElement(revolutionsAlongElement, infinite);

            return point.Is(pointOnHelix, tolerance);
        }
        
        /// <summary>
        /// Gets a point at the given length along the element.
        /// </summary>
        /// <param name="lengthAlongElement">Length along the element.</param>
        /// <param name="infinite">Return the point at a location along an infinite helix if required.</param>
        /// <returns>Point.</returns>
        public Point3D GetPointAtLengthAlongElement(double lengthAlongElement, bool infinite)
        {
            // On a finite helix, lengths outside 0..Length clamp to the end points. With infinite
            // set, they extend the curve both ways.
            if (!infinite && lengthAlongElement >= Length)
                return EndPoint;

            if (!infinite && lengthAlongElement <= 0)
                return StartPoint;

            var revolutionsAlongElement = lengthAlongElement / LengthPerRevolution;
            return GetPointAtRevolutionsAlongElement(revolutionsAlongElement, infinite);
        }

        /// <summary>
        /// Gets a point at the given number of revolutions along the Helix.
        /// </summary>
        /// <param name="revolutionsAlongElement">Revolutions along the element.</param>
        /// <param name="infinite">Return the point at a location along an infinite helix if required.</param>
        /// <returns>Point.</returns>
        public Point3D GetPointAtRevolutionsAlongElement(double revolutionsAlongElement, bool infinite)
        {
            if (!infinite && revolutionsAlongElement >= Revolutions)
                return EndPoint;

            if (!infinite && revolutionsAlongElement <= 0)
                return StartPoint;

            // The start is turned about the axis through the centre and lifted by the same
            // fraction of pitch. For example, 0.25 revolutions with pitch 4 gives a quarter turn
            // and a rise of 1.
            Angle angle = revolutionsAlongElement * Angle.FullRotation;
            var height = revolutionsAlongElement * Pitch;
            return StartPoint.Rotate(angle, Normal, this.Circle.Center, this.Direction) + Normal * height;
        }
        
        /// <summary>
        /// Gets a point at the given angle along the Helix.
        /// </summary>
        /// <param name="angleAlongElement">Angle along the element.</param>
        /// <param name="infinite">Return the point at a location along an infinite helix if required.</param>
        /// <returns>Point.</returns>
        public Point3D GetPointAtAngleAlongElement(Angle angleAlongElement, bool infinite)
        {
            // Angles convert to revolutions, so a half rotation is 0.5 revolutions. Angles beyond
            // one turn reach later turns.
            var revolutionsAlongElement = angleAlongElement / Angle.FullRotation;
            return GetPointAtRevolutionsAlongElement(revolutionsAlongElement, infinite);
        }

        /// <summary>
        /// Gets a point at a position along the element.
        /// </summary>
        /// <param name="fraction">Position, from 0.0 (start) to 1.0 (end).</param>
        /// <param name="infinite">Return the point at a location along an infinite helix if required.</param>
        public Point3D GetPointAtFractionAlongElement(double fraction, bool infinite)
        {
            return GetPointAtLengthAlongElement(fraction * this.Length, infinite);
        }

        /// <summary>
        /// Gets the fraction along the element of the given point. Will still return the fraction even if the point is not on the element.
        /// </summary>
        /// <param name="point">Point</param>
        /// <param name="infinite">Calculate the distance along the element as if the element is infinite.</param>
        /// <param name="fraction">Position(0 at start, 1 at end) or null if the point is not on the element.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-5)</param>
        /// <returns>True if the point is on the element</returns>
        public bool GetFractionAlongElement(Point3D point, bool infinite, out double fraction, double tolerance = 1E-05)
        {
            fraction = 0.0;
            
            if (!IsPointOnHelix(point, infinite, tolerance))
                return false;
            
            var plane = this.Circle.GetPlane();
            
            //distance along the plane normal
            var distanceAlongNormal = plane.DistanceAlongNormalTo(point);
            
            //divide by the pitch to get the revolutions, then by the total revolutions to get the fraction along the helix
            var revolutionsAlongElement = distanceAlongNormal / this.Pitch;

            // For example, pitch 2, 5 revolutions and height 4 give 2 revolutions, a fraction of
            // 0.4. With infinite set, the fraction can fall outside 0..1.
            fraction = revolutionsAlongElement / this.Revolutions;
            return true;
        }

        /// <summary>
        /// Gets the length along the element of the given point. Will still return the length even if the point is not on the element.
        /// </summary>
        /// <param name="point">Point to get the length from the start of the element.</param>
        /// <param name="infinite">Calculate the distance along the element as if the element is infinite.</param>
        /// <param name="lengthAlongElement">Length along the element, from start to end</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-5)</param>
        /// <returns>True if the point is on the element</returns>
        public bool GetLengthAlongElement(Point3D point, bool infinite, out double lengthAlongElement, double tolerance = 1E-05)
        {
            lengthAlongElement = 0.0;

            if (!GetFractionAlongElement(point, infinite, out var fractionAlongElement, tolerance))
                return false;

            // Length is proportional to height, so scaling the fraction by Length matches
            // revolutions times LengthPerRevolution.
            lengthAlongElement = fractionAlongElement * this.Length;
            return true;
        }

        /// <summary>
        /// Gets the tangent at the given point.
        /// </summary>
        /// <param name="point">Point on the helix.</param>
        /// <returns>Vector3D.</returns>
        public Vector3D TangentAtPoint(Point3D point)
        {
            if (!IsPointOnHelix(point, false))
                throw new ArgumentException("The point is not on the helix", "point");

            var plane = this.Circle.GetPlane();

            //over the base circle, we want to get the change in angle
            var projected = plane.ProjectOntoPlane(point);
            // The circle tangent is taken at the point's projection onto the base plane, so the
            // point's height does not affect the heading.
            var circleTangent = this.Circle.TangentAtPoint(projected, this.Direction);

            //now rotate it, so it is parallel with the helix path
            var adjacent = Pitch;
            var tangentAngle = Math.Acos(adjacent / this.LengthPerRevolution);
            var delta = projected - this.Circle.Center;
            // Tilts the flat circle tangent upward about the radial direction. The tilt is 90°
            // minus acos(pitch / length per revolution), which is the rise angle. With
            // circumference 4 and pitch 3, that is 5 per turn, acos(0.6) ≈ 53.13°, and a tilt of ≈
            // 36.87°, which is atan(3/4).
            return circleTangent.Rotate((Angle.QuarterRotation - (Angle)tangentAngle), delta, Direction);
        }

        /// <summary>
        /// Finds the point on this helix that is closest to the provided point.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>Point3D.</returns>
        private Point3D ClosestPointOnHelix(Point3D point, double tolerance)
        {
            // This throws ArgumentException when the point is not within tolerance of the helix,
            // so callers test IsPointOnHelix first.
            var lengthAlongElement = GetLengthAlongElement(point, tolerance);
            //just get the exact point at the given length along the element. Safe as it is on the helix
            return GetPointAtLengthAlongElement(lengthAlongElement);
        }

        /// <summary>
        /// Transforms the helix into the given coordinate system.
        /// </summary>
        /// <param name="coordinateSystem">Coordinate system.</param>
        /// <returns>The transformed helix.</returns>
        public Helix Transform(CoordinateSystem3D coordinateSystem)
        {
            return coordinateSystem.Transform(this);
        }
        #endregion

        #region Operators
        /// <summary>
        /// Invert the specified helix.
        /// </summary>
        /// <param name="helix">Helix.</param>
        public static Helix operator - (Helix helix)
        {
            // Unary minus reverses the helix's direction of travel; it does not negate
            // coordinates.
            return helix.Invert();
        }

        /// <summary>
        /// Moves the given Helix along a vector.
        /// </summary>
        /// <param name="helix">Helix.</param>
        /// <param name="vector">Vector.</param>
        public static Helix operator + (Helix helix, Vector3D vector)
        {
            return helix.Move(vector);
        }

        /// <summary>
        /// Inversly moves the given Helix along a vector.
        /// </summary>
        /// <param name="helix">Helix.</param>
        /// <param name="vector">Vector.</param>
        public static Helix operator - (Helix helix, Vector3D vector)
        {
            return helix.Move(-vector);
        }

        /// <summary>
        /// Scales the given Helix.
        /// </summary>
        /// <param name="scalar">Scalar value.</param>
        /// <param name="helix">Helix.</param>
        public static Helix operator * (double scalar, Helix helix)
        {
            return helix.Scale(scalar);
        }

        /// <summary>
        /// Scales the given helix.
        /// </summary>
        /// <param name="helix">The Helix.</param>
        /// <param name="scalar">The scalar value.</param>
        public static Helix operator * (Helix helix, double scalar)
        {
            return helix.Scale(scalar);
        }

        /// <summary>
        /// Scales the given helix.
        /// </summary>
        /// <param name="helix">The Helix.</param>
        /// <param name="scalar">The scalar value.</param>
        public static Helix operator / (Helix helix, double scalar)
        {
            // Division scales by the reciprocal: dividing by 2 halves the radius and the pitch.
            return helix.Scale(1.0 / scalar);
        }
        #endregion

        #region Intersections
        /// <summary>
        /// Performs a test to see if this element has an intersection with another.
        /// </summary>
        /// <returns>Whether an intersection occurs.</returns>
        /// <param name="line">Line.</param>
        /// <param name="infinite">Calculate the intersection regions using infinite lines.</param>
        public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = 1E-05)
        {
            return IntersectionWith(line, infinite, out _, tolerance, true);
        }

        /// <summary>
        /// Gets the points of intersection between a Line and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="line">Line.</param>
        /// <param name="infinite">Whether or not the helix is infinite.</param>
        /// <param name="intersectionPoints">Intersection Points</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance)
        {
            return IntersectionWith(line, infinite, out intersectionPoints, tolerance, false);
        }

        /// <summary>
        /// Gets the points of intersection between a Line and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="line">Line.</param>
        /// <param name="infinite">Whether or not the helix is infinite.</param>
        /// <param name="intersectionPoints">Intersection Points</param>
        /// <param name="returnOnFirstIntersection">Return on the first intersection that is found.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        private bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance, bool returnOnFirstIntersection)
        {
            intersectionPoints = new List<Point3D>();
            //convert to polyline
            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(line, infinite, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    // Polyline crossings are kept only if they lie on the finite helix. They are
                    // then snapped to the exact curve point at the same height.
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }

                if (returnOnFirstIntersection && intersectionPoints.Any())
                    return true;
            }


            return intersectionPoints.Any();
        }

        /// <summary>
        /// Gets the points of intersection between an Arc and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="arc">Arc.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(arc, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }

        /// <summary>
        /// Gets the points of intersection between a Circle and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="circle">Circle.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(circle, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }

        /// <summary>
        /// Gets the points of intersection between a Plane and a Helix.
        /// </summary>
        /// <param name="plane">Plane.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(plane, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }
        
        /// <summary>
        /// Gets the points of intersection between a Helix and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="helix">Helix.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(helix, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }

        /// <summary>
        /// Gets the points of intersection between a Polygon and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="polygon">Polyon.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(polygon, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }

        /// <summary>
        /// Gets the points of intersection between a PolyLine and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="polyLine">Polyline.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(polyLine, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }
        
        /// <summary>
        /// Gets the points of intersection between a ContinuousSketchLine and a Helix.
        /// </summary>
        /// <returns>Intersection points.</returns>
        /// <param name="continuousSketchLine">Continuous Sketch Line.</param>
        /// <param name="intersectionPoints">Intersection points.</param>
        /// <param name="tolerance">0 will guarantee exact results. Extremely small tolerances suggested (1E-10)</param>
        public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints, double tolerance)
        {
            intersectionPoints = new List<Point3D>();

            if (ToPolyLine3DWithinTolerance(tolerance).IntersectionWith(continuousSketchLine, out var polylineIntersectionPoints, 2.0 * tolerance))
            {
                //find the closest point on helix
                foreach (var pointOnPolyline in polylineIntersectionPoints)
                {
                    if (IsPointOnHelix(pointOnPolyline, false, tolerance))
                    {
                        var closestPointOnHelix = ClosestPointOnHelix(pointOnPolyline, tolerance);

                        intersectionPoints.Add(closestPointOnHelix);
                    }
                }
            }

            return intersectionPoints.Any();
        }
        #endregion

        #region Closests
        /// <summary>
        /// Gets the closest point on Continuous Element from the given 3D point.
        /// </summary>
        /// <returns>Closest point on element.</returns>
        /// <param name="point">Point.</param>
        public Point3D ClosestPointOnElement(Point3D point)
        {
            // The tolerance is tied to size: radius 4 gives 0.01. A zero radius gives a zero
            // tolerance, which ToPolyLine3DWithinTolerance rejects.
            var polylineTolerance = Radius / 400; //artificially smaller tolerance to improve accuracy.

            var closestPointOnPolyline = ToPolyLine3DWithinTolerance(polylineTolerance).ClosestPointOnElement(point);

            // The closest polyline point is snapped to the helix at its height. This throws if
            // that point is farther from the curve than polylineTolerance.
            return ClosestPointOnHelix(closestPointOnPolyline, polylineTolerance);
        }
        #endregion

        #region Factories
        /// <summary>
        /// Creates a Helix from the given normal and points.
        /// </summary>
        /// <returns>The Helix.</returns>
        /// <param name="normal">Normal of the helix.</param>
        /// <param name="orderedPoints">Ordered point on the helix. Must have at least 3 points.</param>
        public static Helix FromPointsAndNormal(Vector3D normal, IEnumerable<Point3D> orderedPoints)
        {
            return FromPointsAndNormal(normal, orderedPoints.ToArray());
        }

        /// <summary>
        /// Creates a Helix from the given normal and points.
        /// </summary>
        /// <returns>The Helix.</returns>
        /// <param name="normal">Normal of the helix.</param>
        /// <param name="orderedPoints">Ordered point on the helix. Must have at least 3 points.</param>
        public static Helix FromPointsAndNormal(Vector3D normal, params Point3D[] orderedPoints)
        {
            if (orderedPoints.Length < 3)
                throw new ArgumentException("There must be at least 3 points from which to calculate the arc.", "orderedPoints");

            //test circle, does it form a circle about the normal.
            //get the line, measure the distance along the normal plane, the rotation angle, then calculate the fraction and length along the normal
            //so get the distance along the normal to the line, and the rotation angle from p0 to p1
            //height per revolution is the change along the normal, divided by the fraction of a revolution
            
            //project onto the normal plane.
            var refPoint = orderedPoints[0];

            // The plane passes through the first point, which becomes the start, so all heights
            // are relative to it.
            var plane = new Plane(normal, refPoint);

            var secondPoint = orderedPoints[1];

            // firstPoint2D holds the projection of the first point, and secondPoint2D holds the
            // projection of the second.
            var firstPoint2D = plane.ProjectOntoPlaneAs2D(refPoint);
            var secondPoint2D = plane.ProjectOntoPlaneAs2D(secondPoint);
            var thirdPoint2D = plane.ProjectOntoPlaneAs2D(orderedPoints[2]);
            
            Circle2D circle;
            try
            {
                circle = Circle2D.FromPoints(firstPoint2D, secondPoint2D, thirdPoint2D);
            }
            catch (Exception)
            {
                // Failures from Circle2D.FromPoints, such as collinear projections, surface as
                // ArgumentException.
                throw new ArgumentException("The given points can not form a helix as they do not form a circle along the normal");
            }
            
            //now check all the other points, do they intersect with this circle (normal plane).
            for (int i = 3; i < orderedPoints.Length; i++)
            {
                var otherPoint = plane.ProjectOntoPlaneAs2D(orderedPoints[i]);
                // Every sample past the third must also project onto the same circle within 1E-05.
                if (!circle.IsPointOnCircle(otherPoint, 1E-05))
                {
                    throw new ArgumentException("The given points can not form a helix as they do not form a circle along the normal");
                }
            }

            // The 2D centre is lifted back onto the plane at the first point's height, so the
            // helix starts at the first point.
            var centerPoint = plane.GetOnPlane(circle.Center);
            
            //get the vectors from the circle center to the first two points
            var v0 = firstPoint2D - circle.Center;
            var v1 = secondPoint2D - circle.Center;

            // Pitch is the height gained between the first two samples, scaled up to a full turn.
            // Samples a quarter turn apart and 0.5 higher give a pitch of 2.
            var partialRevolution = v0.ShortestAngleTo(v1) / Angle.FullRotation;
            
            //distance along the normal to the second point, scaled up to one revolution
            var heightOfOneRevolution = plane.DistanceAlongNormalTo(secondPoint) / partialRevolution;
            
            // The counter-clockwise angle from the first sample to the second decides the sense:
            // under half a turn means counter-clockwise, otherwise clockwise.
            var rotationDirection = v0.SignedAngleTo(v1, RotationDirectionE.CounterClockwise) < Angle.HalfRotation
                ? RotationDirectionE.CounterClockwise 
                : RotationDirectionE.Clockwise;

            //now, get the total height, this is simply the normal distance of the last point from the plane
            var totalHeight = plane.DistanceAlongNormalTo(orderedPoints.Last());

            return new Helix(centerPoint, normal, refPoint, rotationDirection, heightOfOneRevolution, totalHeight);
        }
        #endregion

        #region Equality
        /// <inheritdoc />
        bool IEquatable<IElement>.Equals(IElement other)
        {
            return other is Helix helix && Equals(helix);
        }

        /// <inheritdoc />
        public bool Equals(Helix other)
        {
            // Equality is exact; use Is for tolerant matching.
            return Is(other, 0.0);
        }

        /// <inheritdoc />
        bool IElement.Is(IElement other, double tolerance)
        {
            return other is Helix helix && Is(helix, tolerance);
        }


        bool IContinuousSketchElement3D.Is(IContinuousSketchElement3D other, bool matchInverse, double tolerance)
        {
            return other is Helix helix && Is(helix, matchInverse, tolerance);
        }

        /// <summary>
        /// Performs an exact comparison. If a non-zero tolerance is given, then it will not guarentee an exact match.
        /// </summary>
        /// <param name="other">Other helix.</param>
        /// <param name="tolerance">Tolerance.</param>
        /// <returns>If they match.</returns>
        public bool Is(Helix other, double tolerance = 1E-05)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException("tolerance", tolerance, "Expected a tolerance greater than or equal to 0");

            //check the circle
            if (this.Circle.Is(other.Circle, tolerance))
                if (this.StartPoint.Is(other.StartPoint, tolerance) &&
                    Math.Abs(this.Pitch - other.Pitch) <= tolerance &&
                    Math.Abs(this.Revolutions - other.Revolutions) <= tolerance)
                {
                    // Direction is compared exactly. A helix and its inverse differ here unless
                    // matchInverse is used.
                    return this.Direction == other.Direction;
                }

            return false;
        }
        
        /// <summary>
        /// Performs a matching operation with the provided arguments.
        /// </summary>
        /// <param name="other">Other.</param>
        /// <param name="matchInverse">Match inversed values.</param>
        /// <param name="tolerance">Tolerance.</param>
        /// <returns>If is the point.</returns>
        public bool Is(Helix other, bool matchInverse, double tolerance = 1E-05)
        {
            if (Is(other, tolerance))
                return true;

            // Inverse matching compares against this helix inverted, which has the same path
            // traced from the other end.
            if (matchInverse)
                return this.Invert().Is(other, tolerance);

            return false;
        }

        /// <summary>
        /// Performs an equality test.
        /// </summary>
        /// <returns><c>true</c>, if both objects are equal, <c>false</c> otherwise.</returns>
        /// <param name="obj">To test.</param>
        public override bool Equals(object obj)
        {
            if(obj is Helix helix)
                return Equals(helix);

            return false;
        }
        
        /// <summary>
        /// Gets the hash code for this object.
        /// </summary>
        /// <returns>Hash Code.</returns>
        public override int GetHashCode()
        {
            // The hash uses the raw fields, matching Equals, which compares with zero tolerance.
            // Helices that match only through Is with a tolerance can hash differently.
            return unchecked(((((17 * 23 + Circle.GetHashCode()) * 23 + StartPoint.GetHashCode()) * 23 + Pitch.GetHashCode()) * 23 + Revolutions.GetHashCode()) * 23 + Direction.GetHashCode());
        }

        /// <summary>
        /// Compares two objects.
        /// </summary>
        /// <param name="firstHelix">First Helix.</param>
        /// <param name="secondHelix">Second Helix.</param>
        /// <returns><c>true</c>, if helices are equal, <c>false</c> otherwise.</returns>
        public static bool operator == (Helix firstHelix, Helix secondHelix)
        {
            return firstHelix.Equals(secondHelix);
        }

        /// <summary>
        /// Compares two objects.
        /// </summary>
        /// <param name="firstHelix">First object.</param>
        /// <param name="secondHelix">Second object.</param>
        /// <returns><c>true</c>, if helices are not equal, <c>false</c> otherwise.</returns>
        public static bool operator != (Helix firstHelix, Helix secondHelix)
        {
            return !(firstHelix == secondHelix);
        }
        #endregion

        #region To String
        /// <summary>
        /// Provides an output string from the current values.
        /// </summary>
        public override string ToString()
        {
            return $"Circle: {Circle}, StartPoint: {StartPoint}, Pitch: {Pitch}, Revolutions: {Revolutions}, Direction: {Direction}";
        }
        #endregion
        
        #region Interface

        ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis, Point3D origin, RotationDirectionE direction)
        {
            return Rotate(angle, rotationAxis, origin, direction);
        }

        ISketchElement3D ISketchElement3D.Move(Vector3D vector)
        {
            return Move(vector);
        }

        ISketchElement3D ISketchElement3D.Scale(double scalar)
        {
            return Scale(scalar);
        }

        ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }
        
        /// <summary>
        /// The tangent throws for points not on the finite helix.
        /// </summary>
        Vector3D ISketchElementWithLength3D.VectorAtPoint(Point3D point)
        {
            return TangentAtPoint(point);
        }
        
        /// <summary>
        /// The interface segment methods always work on the finite helix.
        /// </summary>
        IContinuousSketchElement3D ISketchElementWithLength3D.GetSegment(Point3D startPoint, Point3D endPoint, double tolerance)
        {
            return GetSegment(startPoint, endPoint, false, tolerance);
        }
        
        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(Point3D startPoint, double length)
        {
            return GetSegment(startPoint, length, false);
        }
        
        IContinuousSketchElement3D IContinuousSketchElement3D.GetSegment(double length, bool fromStart)
        {
            return GetSegment(length, fromStart, false);
        }
        
        bool ISketchElement3D.IsOnPlane(Plane plane, double tolerance)
        {
            // A positive pitch makes the path rise along its normal, so it is never reported as
            // lying on a plane.
            return false;
        }

        /// <inheritdoc />
        bool ISketchElementWithLength3D.IsPointOnElement(Point3D point, double tolerance)
        {
            return IsPointOnHelix(point, false, tolerance);
        }
        
        IContinuousSketchElement3D IContinuousSketchElement3D.Invert()
        {
            return Invert();
        }

        IContinuousSketchElement3D IContinuousSketchElement3D.Transform(CoordinateSystem3D coordinateSystem)
        {
            return Transform(coordinateSystem);
        }

        /// <summary>
        /// Converts the helix to a polyline with the given length between points.
        /// </summary>
        /// <param name="lengthBetweenPoints">Length between points.</param>
        /// <returns>The polyline.</returns>
        public PolyLine3D ToPolyLine3D(double lengthBetweenPoints)
        {
            if (lengthBetweenPoints <= 0.0)
            {
                throw new ArgumentOutOfRangeException("lengthBetweenPoints", "Length between points must be greater than 0.");
            }

            var list = new List<Point3D>{this.StartPoint}; //start
            var currentLength = 0.0;

            // Samples stop strictly before Length, and the end point is appended after the loop.
            // For example, length 10 with step 3 gives 0, 3, 6, 9 and then 10.
            while (currentLength + lengthBetweenPoints < Length)
            {
                currentLength += lengthBetweenPoints;

                if (currentLength > Length)
                {
                    currentLength = Length;
                }

                list.Add(GetPointAtLengthAlongElement(currentLength));
            }

            // The end is added only when the last sample is more than 1E-05 from it, so the end
            // point is never listed twice.
            if (!EndPoint.Is(list.Last(), 1E-05))
            {
                list.Add(EndPoint);
            }
            
            return new PolyLine3D(list);
        }

        public PolyLine3D ToPolyLine3DWithinTolerance(double tolerance)
        {
            // The midpoint of a chord is never exactly on the curve, so a zero tolerance would
            // keep the loop below from ever breaking.
            if (tolerance <= 0.0)
            {
                throw new ArgumentOutOfRangeException("tolerance", "Tolerance must be greater than 0");
            }
            var revolutionParts = 4.0 * Revolutions;
            //the initial guess uses four parts per revolution, and provides a base to work from
            var pitchStep = Circle.Circumference / revolutionParts;

            // Equal-length chords of a helix all sag by the same amount, so testing the midpoint
            // of the first chord stands for every chord. Parts grow by one per pass and the step
            // becomes Length / parts: with 2 revolutions, a first miss gives 9 parts and a step of
            // Length / 9.
            while (true)
            {
                //check that the midpoint of the first chord lies on the helix within tolerance.
                var line = new Line3D(StartPoint, GetPointAtLengthAlongElement(pitchStep));
                if (IsPointOnHelix(line.MidPoint(), false, tolerance))
                {
                    break;
                }

                revolutionParts++; //moves closer towards perfect match, although its a slow increase
                pitchStep = Length / revolutionParts;
            }

            return ToPolyLine3D(pitchStep);
        }
        
        PolyLine2D IContinuousSketchElement3D.ToPolyLine2D(double lengthBetweenPoints)
        {
            return ((IContinuousSketchElement3D)this).ToPolyLine3D(lengthBetweenPoints).ToPolyLine2D();
        }
        #endregion
    }
}
