/*
 * Immutable 2D point value with arithmetic, transforms and point-set bounding boxes. The operators
 * combine it with Vector2D: point minus point gives a vector, and point plus or minus vector gives
 * a point. Move, Rotate and Scale are built on those operators. Bounding-box requests pass through
 * CheckPoints, which validates the input and materialises it once. The oriented boxes come from
 * ConvexHull feeding CandidateBoxes, and the callers pick among the candidates by area. Equals and
 * the == operator compare coordinates exactly, while Is compares them within a tolerance.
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
    /// Immutable 2D point. default(Point2D) is the origin.
    /// </summary>
    [DataContract]
    public struct Point2D : IElement2D<Point2D, Point3D>, ISketchElement2D, IEquatable<Point2D>
    {
        #region Constructors

        /// <summary>
        /// System.Text.Json builds points through this constructor, matching the parameters x and y
        /// to the properties X and Y by name.
        /// </summary>
        [JsonConstructor]
        public Point2D(double x, double y)
        {
            _x = x;
            _y = y;
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// DataContract serialisation writes and reads the private fields under the names X and Y,
        /// not the read-only properties.
        /// </summary>
        [DataMember(Name = "X")]
        private readonly double _x;
        public double X => _x;

        [DataMember(Name = "Y")]
        private readonly double _y;
        public double Y => _y;

        public static Point2D Origin => new Point2D(0, 0);

        #endregion

        #region Methods

        /// <summary>
        /// Expects exactly two values in the order X then Y, the same layout ToArray produces.
        /// </summary>
        public static Point2D FromArray(double[] values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (values.Length != 2)
                throw new ArgumentException("Expected an array of 2 values", nameof(values));
            return new Point2D(values[0], values[1]);
        }

        /// <summary>
        /// Takes the arithmetic mean of each coordinate, so (0,0), (2,0) and (2,4) give (4/3, 4/3).
        /// A null or empty input throws ArgumentException in both cases.
        /// </summary>
        public static Point2D Centroid(params Point2D[] points)
        {
            if (points == null || points.Length == 0)
                throw new ArgumentException("At least one point is needed", nameof(points));
            return new Point2D(points.Average(p => p.X), points.Average(p => p.Y));
        }

        public double DistanceTo(Point2D point) => VectorTo(point).Length;

        public Vector2D VectorTo(Point2D point) => point - this;

        /// <summary>
        /// The candidate nearest to this point; the first one wins a tie.
        /// </summary>
        public Point2D ClosestPoint(params Point2D[] points)
        {
            if (points == null || points.Length == 0)
                throw new ArgumentException("At least one point is needed", nameof(points));
            // A lambda inside a struct member cannot capture this, so the point is copied into a
            // local first.
            var point = this;
            // OrderBy is a stable sort, so among equally distant candidates the earliest one stays
            // first.
            return points.OrderBy(p => p.DistanceTo(point)).First();
        }

        /// <summary>
        /// The angle of the position vector, see <see cref="Vector2D.SignedAngle"/>.
        /// </summary>
        public Angle SignedAngle(RotationDirectionE direction = RotationDirectionE.CounterClockwise, bool allowNegative = false)
        {
            return new Vector2D(X, Y).SignedAngle(direction, allowNegative);
        }

        public Point2D Move(Vector2D vector) => this + vector;

        public Point2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            // Shifts the point so the centre becomes the origin, rotates the offset vector, then
            // shifts it back. The default centre is the origin.
            return rotationCenter + (this - rotationCenter).Rotate(angle, direction);
        }

        public Point2D Scale(double scalar, Point2D scaleCenter = default)
        {
            // Scales the offset from the centre, so (3,1) scaled by 2 about (1,1) becomes (1,1) +
            // (2,0)·2 = (5,1).
            return scaleCenter + (this - scaleCenter) * scalar;
        }

        /// <summary>
        /// Reads this point as local coordinates of the coordinate system and returns it in global
        /// coordinates.
        /// </summary>
        public Point2D Transform(CoordinateSystem2D coordinateSystem) => coordinateSystem.Transform(this);

        public Point2D NewX(double x) => new Point2D(x, Y);

        public Point2D NewY(double y) => new Point2D(X, y);

        public Point3D ToPoint3D(double z = 0) => new Point3D(X, Y, z);

        public Point3D GetOnPlane(Plane plane) => plane.GetOnPlane(this);

        public double[] ToArray() => new[] { X, Y };

        public List<Point2D> GetVertices() => new List<Point2D> { this };

        #endregion

        #region Bounding boxes

        /// <summary>
        /// The rectangle is anchored at the minimum corner, and its extremity holds the width and
        /// height. For (1,5) and (4,2) the anchor is (1,2) and the size is (3,3). A single point
        /// gives a zero-size box.
        /// </summary>
        public static Rectangle2D AxisAlignedBoundingBox(IEnumerable<Point2D> points)
        {
            var list = CheckPoints(points);
            var min = new Point2D(list.Min(p => p.X), list.Min(p => p.Y));
            var max = new Point2D(list.Max(p => p.X), list.Max(p => p.Y));
            return new Rectangle2D(new CoordinateSystem2D(min), new Point2D(max.X - min.X, max.Y - min.Y));
        }

        /// <summary>
        /// The smallest-area rectangle around the points, found by aligning a side with each edge of
        /// the convex hull in turn.
        /// </summary>
        public static Rectangle2D OrientatedBoundingBox(IEnumerable<Point2D> points)
        {
            // World X is the first candidate direction and the sort is stable, so the axis-aligned
            // box wins any tie on area.
            return CandidateBoxes(CheckPoints(points)).OrderBy(r => r.Area).First();
        }

        public static bool CanFitWithinRectangle(Rectangle2D maxRectangle, IEnumerable<Point2D> points)
        {
            return CanFitWithinRectangle(maxRectangle, out _, points);
        }

        /// <summary>
        /// True when the points fit inside a rectangle of the size of maxRectangle at some rotation.
        /// The box handed back is the fitting one, or the tightest one when none fits.
        /// </summary>
        public static bool CanFitWithinRectangle(Rectangle2D maxRectangle, out Rectangle2D orientatedBoundingBox, IEnumerable<Point2D> points)
        {
            if (maxRectangle == null)
                throw new ArgumentNullException(nameof(maxRectangle));

            // Sorting by area first means the box taken from the fitting ones is the smallest
            // fitting box. Each dimension gets Tolerance.MinValue of slack.
            var boxes = CandidateBoxes(CheckPoints(points)).OrderBy(r => r.Area).ToList();
            var fitting = boxes.Where(b => b.Length <= maxRectangle.Length + Tolerance.MinValue && b.Width <= maxRectangle.Width + Tolerance.MinValue).ToList();
            orientatedBoundingBox = fitting.Any() ? fitting.First() : boxes.First();
            return fitting.Any();
        }

        /// <summary>
        /// Materialising the input once keeps later Min, Max and hull passes from re-enumerating
        /// the source. A null input throws ArgumentNullException, and an empty one throws
        /// ArgumentException.
        /// </summary>
        private static List<Point2D> CheckPoints(IEnumerable<Point2D> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            var list = points.ToList();
            if (!list.Any())
                throw new ArgumentException("At least one point is needed", nameof(points));
            return list;
        }

        /// <summary>
        /// Convex hull by the monotone chain, counter-clockwise, without repeated or collinear points.
        /// </summary>
        internal static List<Point2D> ConvexHull(IEnumerable<Point2D> points)
        {
            // Distinct uses the exact Equals, so near-duplicates survive. With fewer than three
            // distinct points the sorted list is returned as is.
            var sorted = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            if (sorted.Count < 3)
                return sorted;

            var hull = new List<Point2D>();
            // The first pass builds the lower chain from left to right. After the list is
            // reversed, the second pass builds the upper chain from right to left. start marks
            // where the current chain begins, so popping never removes points of the earlier
            // chain.
            for (var pass = 0; pass < 2; pass++)
            {
                var start = hull.Count;
                foreach (var point in sorted)
                {
                    // A non-positive cross product means the last two hull points and the new
                    // point turn clockwise or lie on a line. The middle point is popped, which
                    // also drops collinear points.
                    while (hull.Count >= start + 2 && (hull[hull.Count - 1] - hull[hull.Count - 2]).CrossProduct(point - hull[hull.Count - 2]) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(point);
                }

                // Each chain ends on the point where the next chain begins, so that point is
                // dropped to avoid listing it twice.
                hull.RemoveAt(hull.Count - 1);
                sorted.Reverse();
            }

            return hull;
        }

        /// <summary>
        /// One rectangle per hull edge direction, each with its X axis along that edge.
        /// </summary>
        internal static IEnumerable<Rectangle2D> CandidateBoxes(List<Point2D> points)
        {
            var hull = ConvexHull(points);
            // Starting with world X guarantees an axis-aligned candidate. Hull edges then add one
            // direction each. A single-point hull yields only a zero-length edge, which is
            // skipped.
            var directions = new List<Vector2D> { Vector2D.XAxis };
            for (var i = 0; i < hull.Count; i++)
            {
                var edge = hull[(i + 1) % hull.Count] - hull[i];
                if (edge.Length > 0)
                    directions.Add(edge.UnitVector);
            }

            foreach (var xAxis in directions)
            {
                // The Y axis is the X axis turned a quarter turn counter-clockwise.
                var yAxis = new Vector2D(-xAxis.J, xAxis.I);
                // Projecting the hull points on both axes gives their extents. With the axis (1,0)
                // and the points (1,2), (4,2) and (4,5), us spans 1 to 4 and vs spans 2 to 5. That
                // gives an origin of (1,2) and a size of (3,3).
                var us = hull.Select(p => new Vector2D(p.X, p.Y).DotProduct(xAxis)).ToList();
                var vs = hull.Select(p => new Vector2D(p.X, p.Y).DotProduct(yAxis)).ToList();
                var origin = Origin + xAxis * us.Min() + yAxis * vs.Min();
                // Projecting only the hull is enough, because interior points never exceed its
                // extents. yield makes the candidates lazy, computed only when they are
                // enumerated.
                yield return new Rectangle2D(new CoordinateSystem2D(origin, xAxis), new Point2D(us.Max() - us.Min(), vs.Max() - vs.Min()));
            }
        }

        #endregion

        #region Explicit implementations

        /// <summary>
        /// These explicit members return the struct results as the interface types that sketch code
        /// works with.
        /// </summary>
        ISketchElement2D ISketchElement2D.Rotate(Angle angle, Point2D rotationCenter, RotationDirectionE direction) => Rotate(angle, rotationCenter, direction);
        ISketchElement2D ISketchElement2D.Move(Vector2D vector) => Move(vector);
        ISketchElement2D ISketchElement2D.Scale(double scalar, Point2D scaleCenter) => Scale(scalar, scaleCenter);
        ISketchElement3D ISketchElement2D.GetOnPlane(Plane plane) => GetOnPlane(plane);
        ISketchElement2D ISketchElement2D.Transform(CoordinateSystem2D coordinateSystem) => Transform(coordinateSystem);

        #endregion

        #region Equality

        bool IEquatable<IElement>.Equals(IElement other) => other is Point2D point && Equals(point);
        bool IElement.Is(IElement other, double tolerance) => other is Point2D point && Is(point, tolerance);

        /// <summary>
        /// Equal when both coordinates differ by no more than the tolerance.
        /// </summary>
        public bool Is(Point2D other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            // Each coordinate is compared separately, not by Euclidean distance. So (0,0) and
            // (1e-5,1e-5) count as the same although they are about 1.41e-5 apart.
            return Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance;
        }

        /// <summary>
        /// double.Equals treats NaN as equal to NaN, unlike the double == operator. GetHashCode
        /// hashes the same two values, so it stays consistent with Equals.
        /// </summary>
        public bool Equals(Point2D other) => X.Equals(other.X) && Y.Equals(other.Y);
        public override bool Equals(object obj) => obj is Point2D point && Equals(point);
        public override int GetHashCode() => HashCode.Combine(X, Y);

        #endregion

        #region Operators

        public static bool operator ==(Point2D first, Point2D second) => first.Equals(second);
        public static bool operator !=(Point2D first, Point2D second) => !first.Equals(second);
        public static Vector2D operator -(Point2D first, Point2D second) => new Vector2D(first.X - second.X, first.Y - second.Y);
        public static Point2D operator +(Point2D point, Vector2D vector) => new Point2D(point.X + vector.I, point.Y + vector.J);
        public static Point2D operator -(Point2D point, Vector2D vector) => new Point2D(point.X - vector.I, point.Y - vector.J);
        /// <summary>
        /// Multiplying scales about the origin, and dividing multiplies by the reciprocal. Division
        /// by zero follows double arithmetic and does not throw.
        /// </summary>
        public static Point2D operator *(Point2D point, double scalar) => point.Scale(scalar);
        public static Point2D operator *(double scalar, Point2D point) => point.Scale(scalar);
        public static Point2D operator /(Point2D point, double scalar) => point.Scale(1 / scalar);

        #endregion

        public override string ToString() => $"X: {X}, Y: {Y}";
    }
}
