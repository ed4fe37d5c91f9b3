/*
 * Immutable 3D point with vector arithmetic, plane queries, transformations and tolerance
 * equality, plus static bounding-box builders over point sets. AxisAlignedBoundingBox takes the
 * minimum and maximum of each coordinate. OrientatedBoundingBox and CanFitWithinCuboid first pass
 * the input through CheckPoints, which materialises it once. They then use CandidateBoxes, which
 * tries the three global axes and the three principal axes from PrincipalAxes: it flattens the
 * points onto a plane normal to each axis, asks Point2D.CandidateBoxes for rectangles there, and
 * lifts each rectangle back as a Cuboid. Equals compares coordinates exactly, while Is allows a
 * tolerance on each coordinate.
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
    /// Immutable 3D point. default(Point3D) is the origin.
    /// </summary>
    [DataContract]
    public struct Point3D : IElement3D<Point3D>, ISketchElement3D, IEquatable<Point3D>
    {
        #region Constructors

        /// <summary>
        /// System.Text.Json matches these parameters to the X, Y and Z properties by name, while
        /// DataContract serialization writes the private fields under those same three names.
        /// </summary>
        [JsonConstructor]
        public Point3D(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// Each coordinate is a readonly field behind a getter-only property, which keeps the
        /// struct immutable; the DataMember names keep the leading underscore out of the serialized
        /// form.
        /// </summary>
        [DataMember(Name = "X")]
        private readonly double _x;
        public double X => _x;

        [DataMember(Name = "Y")]
        private readonly double _y;
        public double Y => _y;

        [DataMember(Name = "Z")]
        private readonly double _z;
        public double Z => _z;

        /// <summary>
        /// Same value as default(Point3D), which is also what Rotate takes as its origin when none
        /// is given.
        /// </summary>
        public static Point3D Origin => new Point3D(0, 0, 0);

        #endregion

        #region Methods

        /// <summary>
        /// Requires exactly three values in X, Y, Z order, the same layout ToArray produces, so the
        /// two round-trip.
        /// </summary>
        public static Point3D FromArray(double[] values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (values.Length != 3)
                throw new ArgumentException("Expected an array of 3 values", nameof(values));
            return new Point3D(values[0], values[1], values[2]);
        }

        /// <summary>
        /// Averages each coordinate on its own, so (0,0,0) and (2,4,6) give (1,2,3); PrincipalAxes
        /// uses this to centre the points.
        /// </summary>
        public static Point3D Centroid(params Point3D[] points)
        {
            if (points == null || points.Length == 0)
                throw new ArgumentException("At least one point is needed", nameof(points));
            return new Point3D(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
        }

        /// <summary>
        /// The distance is the Length of the vector from this point to the argument.
        /// </summary>
        public double DistanceTo(Point3D point) => VectorTo(point).Length;

        /// <summary>
        /// Subtracts this point from the target, so the vector runs from this point towards the
        /// argument: (1,1,1).VectorTo((4,5,1)) is (3,4,0).
        /// </summary>
        public Vector3D VectorTo(Point3D point) => point - this;

        /// <summary>
        /// The position vector of the point.
        /// </summary>
        public Vector3D ToVector() => new Vector3D(X, Y, Z);

        /// <summary>
        /// The candidate nearest to this point; the first one wins a tie.
        /// </summary>
        public Point3D ClosestPoint(params Point3D[] points)
        {
            if (points == null || points.Length == 0)
                throw new ArgumentException("At least one point is needed", nameof(points));
            // A lambda inside a struct cannot capture this, so the point is copied into a local
            // first; OrderBy is a stable sort, which is how the earliest of equally distant
            // candidates comes out first.
            var point = this;
            return points.OrderBy(p => p.DistanceTo(point)).First();
        }

        public Point2D ProjectOntoPlaneAs2D(Plane plane) => plane.ProjectOntoPlaneAs2D(this);

        public bool TryGetInPlaneContext(Plane plane, out Point2D point, double tolerance = Tolerance.MinValue)
        {
            return plane.TryGetInPlaneContext(this, out point, tolerance);
        }

        /// <summary>
        /// Takes the absolute signed distance along the plane normal, so points within the
        /// tolerance on either side of the plane both count as on it.
        /// </summary>
        public bool IsOnPlane(Plane plane, double tolerance = 1e-5) => Math.Abs(plane.DistanceAlongNormalTo(this)) <= tolerance;

        /// <summary>
        /// Drops Z.
        /// </summary>
        public Point2D ToPoint2D() => new Point2D(X, Y);

        public double[] ToArray() => new[] { X, Y, Z };

        /// <summary>
        /// NewX, NewY and NewZ return a copy with one coordinate replaced, since the struct cannot
        /// be changed in place.
        /// </summary>
        public Point3D NewX(double x) => new Point3D(x, Y, Z);

        public Point3D NewY(double y) => new Point3D(X, y, Z);

        public Point3D NewZ(double z) => new Point3D(X, Y, z);

        public Point3D Move(Vector3D vector) => this + vector;

        /// <summary>
        /// The offset from origin is rotated as a vector and added back, so the axis passes through
        /// origin, which is (0,0,0) by default.
        /// </summary>
        public Point3D Rotate(Angle angle, Vector3D rotationAxis, Point3D origin = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            return origin + (this - origin).Rotate(angle, rotationAxis, direction);
        }

        /// <summary>
        /// Scales about the world origin.
        /// </summary>
        public Point3D Scale(double scalar) => new Point3D(X * scalar, Y * scalar, Z * scalar);

        /// <summary>
        /// Reads this point as local coordinates of the coordinate system and returns it in global
        /// coordinates.
        /// </summary>
        public Point3D Transform(CoordinateSystem3D coordinateSystem) => coordinateSystem.Transform(this);

        #endregion

        #region Bounding boxes

        /// <summary>
        /// Minimum and maximum are taken per coordinate: for (1,2,3) and (4,0,5) the min is (1,0,3)
        /// and the max is (4,2,5). The box gets the global coordinate system moved to the min
        /// corner, with extents (3,2,2).
        /// </summary>
        public static Cuboid AxisAlignedBoundingBox(IEnumerable<Point3D> points)
        {
            var list = CheckPoints(points);
            var min = new Point3D(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z));
            var max = new Point3D(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z));
            return new Cuboid(CoordinateSystem3D.Global.Move(min.ToVector()), new Point3D(max.X - min.X, max.Y - min.Y, max.Z - min.Z));
        }

        /// <summary>
        /// The smallest-volume box among those standing on a global or principal axis, each turned to
        /// its tightest rectangle about that axis.
        /// </summary>
        public static Cuboid OrientatedBoundingBox(IEnumerable<Point3D> points)
        {
            // Ordering by volume and taking First picks the smallest candidate; when volumes are
            // equal, the box from the earlier axis in CandidateBoxes wins because OrderBy is
            // stable.
            return CandidateBoxes(CheckPoints(points)).OrderBy(c => c.Volume).First();
        }

        public static bool CanFitWithinCuboid(Cuboid maxCuboid, IEnumerable<Point3D> points)
        {
            return CanFitWithinCuboid(maxCuboid, out _, points);
        }

        /// <summary>
        /// True when one of the candidate boxes has sides no larger than maxCuboid's, largest
        /// against largest. The box handed back is the fitting one, or the tightest one when none
        /// fits.
        /// </summary>
        public static bool CanFitWithinCuboid(Cuboid maxCuboid, out Cuboid orientatedBoundingBox, IEnumerable<Point3D> points)
        {
            if (maxCuboid == null)
                throw new ArgumentNullException(nameof(maxCuboid));

            // Candidates are materialised once in volume order, so the first fitting box is also
            // the smallest-volume box that fits; each side gets Tolerance.MinValue of slack over
            // the matching side of maxCuboid.
            var boxes = CandidateBoxes(CheckPoints(points)).OrderBy(c => c.Volume).ToList();
            var fitting = boxes.Where(b => b.Length <= maxCuboid.Length + Tolerance.MinValue &&
                                           b.Width <= maxCuboid.Width + Tolerance.MinValue &&
                                           b.Depth <= maxCuboid.Depth + Tolerance.MinValue).ToList();
            orientatedBoundingBox = fitting.Any() ? fitting.First() : boxes.First();
            return fitting.Any();
        }

        /// <summary>
        /// Enumerates the input once into a list, so the repeated Min, Max and Select passes never
        /// re-run a lazy sequence; null throws ArgumentNullException and an empty sequence throws
        /// ArgumentException.
        /// </summary>
        private static List<Point3D> CheckPoints(IEnumerable<Point3D> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            var list = points.ToList();
            if (!list.Any())
                throw new ArgumentException("At least one point is needed", nameof(points));
            return list;
        }

        /// <summary>
        /// Lazy iterator that yields, for each of the six axes, every rectangle
        /// Point2D.CandidateBoxes returns in that axis's plane, so there can be several boxes per
        /// axis.
        /// </summary>
        private static IEnumerable<Cuboid> CandidateBoxes(List<Point3D> points)
        {
            var axes = new List<Vector3D> { Vector3D.XAxis, Vector3D.YAxis, Vector3D.ZAxis };
            axes.AddRange(PrincipalAxes(points));

            foreach (var axis in axes)
            {
                // The points are flattened onto the plane normal to the axis, boxed in 2D there and
                // the rectangle is lifted back with the height along the axis.
                var plane = new Plane(axis, Origin);
                // Signed heights along the normal give the box's extent along the axis; their
                // spread, max minus min, becomes the third size.
                var heights = points.Select(p => plane.DistanceAlongNormalTo(p)).ToList();
                var points2D = points.Select(p => plane.ProjectOntoPlaneAs2D(p)).ToList();
                foreach (var rectangle in Point2D.CandidateBoxes(points2D))
                {
                    // The rectangle's corner is placed back in space on the plane, then shifted
                    // along the normal by the smallest height. The box therefore starts at the
                    // lowest point along the axis and rises by the height spread.
                    var origin = plane.GetOnPlane(rectangle.CoordinateSystem.Origin) + plane.Normal * heights.Min();
                    var xAxis = plane.GetOnPlane(rectangle.CoordinateSystem.XAxis);
                    var yAxis = plane.GetOnPlane(rectangle.CoordinateSystem.YAxis);
                    // The rectangle's in-plane axes become the box's X and Y axes, and the third
                    // direction follows from those two.
                    var coordinateSystem = CoordinateSystem3D.CreateFromXY(origin, xAxis, yAxis);
                    yield return new Cuboid(coordinateSystem, new Point3D(rectangle.DeltaX, rectangle.DeltaY, heights.Max() - heights.Min()));
                }
            }
        }

        /// <summary>
        /// Eigenvectors of the covariance of the points, by Jacobi rotations.
        /// </summary>
        private static IEnumerable<Vector3D> PrincipalAxes(List<Point3D> points)
        {
            // Builds the 3x3 scatter matrix as the sum of outer products of each point's offset
            // from the centroid. It is not divided by the point count, which scales every
            // eigenvalue equally and leaves the eigenvectors unchanged.
            var centroid = Centroid(points.ToArray());
            var a = new double[3, 3];
            foreach (var p in points)
            {
                var d = (p - centroid).ToArray();
                for (var i = 0; i < 3; i++)
                for (var j = 0; j < 3; j++)
                    a[i, j] += d[i] * d[j];
            }

            // v starts as the identity and takes on every rotation, so its columns end up as the
            // eigenvectors. If the matrix is already diagonal, as it is for a single point, the
            // loop stops at once and the three global axes come back.
            var v = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            // At most 50 sweeps; each sweep first stops the loop if the summed absolute
            // off-diagonal entries are below 1e-12.
            for (var sweep = 0; sweep < 50; sweep++)
            {
                var off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                if (off < 1e-12)
                    break;
                for (var p = 0; p < 2; p++)
                for (var q = p + 1; q < 3; q++)
                {
                    if (Math.Abs(a[p, q]) < 1e-15)
                        continue;
                    // This angle makes the rotation zero a[p,q]. The new entry is
                    // 0.5·sin2θ·(a[p,p] − a[q,q]) + cos2θ·a[p,q], which vanishes when tan2θ =
                    // 2a[p,q] / (a[q,q] − a[p,p]). Atan2 copes with equal diagonal entries without
                    // a division by zero.
                    var theta = 0.5 * Math.Atan2(2 * a[p, q], a[q, q] - a[p, p]);
                    var c = Math.Cos(theta);
                    var s = Math.Sin(theta);
                    // Columns p and q are rotated here and rows p and q below, giving J^T·A·J. The
                    // old pair is read into locals before writing, so both new values come from
                    // the old entries.
                    for (var k = 0; k < 3; k++)
                    {
                        var akp = a[k, p];
                        var akq = a[k, q];
                        a[k, p] = c * akp - s * akq;
                        a[k, q] = s * akp + c * akq;
                    }

                    for (var k = 0; k < 3; k++)
                    {
                        var apk = a[p, k];
                        var aqk = a[q, k];
                        a[p, k] = c * apk - s * aqk;
                        a[q, k] = s * apk + c * aqk;
                    }

                    // The same column rotation applied to v builds up the product of all rotations
                    // so far.
                    for (var k = 0; k < 3; k++)
                    {
                        var vkp = v[k, p];
                        var vkq = v[k, q];
                        v[k, p] = c * vkp - s * vkq;
                        v[k, q] = s * vkp + c * vkq;
                    }
                }
            }

            // Each column of v is one principal axis, turned into a unit vector before it is
            // yielded.
            for (var k = 0; k < 3; k++)
                yield return new Vector3D(v[0, k], v[1, k], v[2, k]).UnitVector;
        }

        #endregion

        #region Explicit implementations

        /// <summary>
        /// These interface members forward to the public methods; the Point3D result is boxed into
        /// the interface type.
        /// </summary>
        ISketchElement3D ISketchElement3D.Rotate(Angle angle, Vector3D rotationAxis, Point3D origin, RotationDirectionE direction) =>
            Rotate(angle, rotationAxis, origin, direction);
        ISketchElement3D ISketchElement3D.Move(Vector3D vector) => Move(vector);
        ISketchElement3D ISketchElement3D.Scale(double scalar) => Scale(scalar);
        ISketchElement3D ISketchElement3D.Transform(CoordinateSystem3D coordinateSystem) => Transform(coordinateSystem);

        #endregion

        #region Equality

        /// <summary>
        /// Interface equality goes through the exact Equals; an element of any other type is never
        /// equal to a point.
        /// </summary>
        bool IEquatable<IElement>.Equals(IElement other) => other is Point3D point && Equals(point);
        bool IElement.Is(IElement other, double tolerance) => other is Point3D point && Is(point, tolerance);

        /// <summary>
        /// Equal when every coordinate differs by no more than the tolerance.
        /// </summary>
        public bool Is(Point3D other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            // The test is per coordinate, a box rather than a sphere: (0,0,0) and (1e-5,1e-5,1e-5)
            // pass at the default tolerance even though their distance is about 1.7e-5.
            return Math.Abs(X - other.X) <= tolerance && Math.Abs(Y - other.Y) <= tolerance && Math.Abs(Z - other.Z) <= tolerance;
        }

        /// <summary>
        /// double.Equals is used on each coordinate, so a NaN coordinate matches NaN here, whereas
        /// in Is every comparison with NaN fails.
        /// </summary>
        public bool Equals(Point3D other) => X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
        public override bool Equals(object obj) => obj is Point3D point && Equals(point);
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);

        #endregion

        #region Operators

        /// <summary>
        /// == and != use the exact Equals, so two points that pass Is at some tolerance can still
        /// compare unequal.
        /// </summary>
        public static bool operator ==(Point3D first, Point3D second) => first.Equals(second);
        public static bool operator !=(Point3D first, Point3D second) => !first.Equals(second);
        /// <summary>
        /// Point minus point is the Vector3D from second to first, while point plus or minus a
        /// vector stays a Point3D.
        /// </summary>
        public static Vector3D operator -(Point3D first, Point3D second) => new Vector3D(first.X - second.X, first.Y - second.Y, first.Z - second.Z);
        public static Point3D operator +(Point3D point, Vector3D vector) => new Point3D(point.X + vector.I, point.Y + vector.J, point.Z + vector.K);
        public static Point3D operator -(Point3D point, Vector3D vector) => new Point3D(point.X - vector.I, point.Y - vector.J, point.Z - vector.K);
        public static Point3D operator *(Point3D point, double scalar) => point.Scale(scalar);
        public static Point3D operator *(double scalar, Point3D point) => point.Scale(scalar);
        /// <summary>
        /// Division scales by the reciprocal, so a zero divisor gives infinite or NaN coordinates
        /// instead of throwing.
        /// </summary>
        public static Point3D operator /(Point3D point, double scalar) => point.Scale(1 / scalar);

        #endregion

        public override string ToString() => $"X: {X}, Y: {Y}, Z: {Z}";
    }
}
