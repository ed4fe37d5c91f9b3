using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Shapes;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// A 3D frame: an origin and three axes. Transform reads elements as local coordinates and
    /// returns them in global coordinates. As a 4×4 matrix the axes are the columns of the rotation
    /// block, the origin is column 3 and [3][3] holds the scale.
    /// </summary>
    [DataContract]
    public class CoordinateSystem3D
    {
        #region Constructors

        private CoordinateSystem3D() { }

        private CoordinateSystem3D(Point3D origin, Vector3D xAxis, Vector3D yAxis, Vector3D zAxis, double scale = 1)
        {
            _origin = origin;
            _xAxis = xAxis;
            _yAxis = yAxis;
            _zAxis = zAxis;
            _scale = scale;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "Origin")]
        private readonly Point3D _origin;
        public Point3D Origin => _origin;

        [DataMember(Name = "XAxis")]
        private readonly Vector3D _xAxis;
        public Vector3D XAxis => _xAxis;

        [DataMember(Name = "YAxis")]
        private readonly Vector3D _yAxis;
        public Vector3D YAxis => _yAxis;

        [DataMember(Name = "ZAxis")]
        private readonly Vector3D _zAxis;
        public Vector3D ZAxis => _zAxis;

        [DataMember(Name = "Scale")]
        private readonly double _scale = 1;

        public static CoordinateSystem3D Global => new CoordinateSystem3D(Point3D.Origin, Vector3D.XAxis, Vector3D.YAxis, Vector3D.ZAxis);

        /// <summary>
        /// The local XY plane.
        /// </summary>
        [JsonIgnore]
        public Plane FrontPlane => new Plane(Origin, ZAxis, XAxis);

        /// <summary>
        /// The local XZ plane, normal along the local Y axis.
        /// </summary>
        [JsonIgnore]
        public Plane TopPlane => new Plane(Origin, YAxis, XAxis);

        /// <summary>
        /// The local YZ plane, normal along the local X axis.
        /// </summary>
        [JsonIgnore]
        public Plane RightPlane => new Plane(Origin, XAxis, -ZAxis);

        #endregion

        #region Factories

        /// <summary>
        /// Z = X × Y; Y is then made exactly perpendicular to X.
        /// </summary>
        public static CoordinateSystem3D CreateFromXY(Point3D origin, Vector3D xAxis, Vector3D yAxis)
        {
            var x = xAxis.UnitVector;
            var z = CheckedCross(x, yAxis);
            return new CoordinateSystem3D(origin, x, z.CrossProduct(x), z);
        }

        /// <summary>
        /// Y = Z × X; Z is then made exactly perpendicular to X.
        /// </summary>
        public static CoordinateSystem3D CreateFromXZ(Point3D origin, Vector3D xAxis, Vector3D zAxis)
        {
            var x = xAxis.UnitVector;
            var y = CheckedCross(zAxis, x);
            return new CoordinateSystem3D(origin, x, y, x.CrossProduct(y));
        }

        /// <summary>
        /// X = Y × Z; Z is then made exactly perpendicular to Y.
        /// </summary>
        public static CoordinateSystem3D CreateFromYZ(Point3D origin, Vector3D yAxis, Vector3D zAxis)
        {
            var y = yAxis.UnitVector;
            var x = CheckedCross(y, zAxis);
            return new CoordinateSystem3D(origin, x, y, x.CrossProduct(y));
        }

        private static Vector3D CheckedCross(Vector3D first, Vector3D second)
        {
            var cross = first.UnitVector.CrossProduct(second.UnitVector);
            if (cross.Length < 1e-9)
                throw new ArgumentException("The axes must have a length and must not be parallel");
            return cross.UnitVector;
        }

        /// <summary>
        /// The axes are the columns of the 3×3 rotation matrix.
        /// </summary>
        public static CoordinateSystem3D CreateFromRotationMatrixAndOrigin(Matrix rotationMatrix, Point3D origin)
        {
            if (rotationMatrix == null)
                throw new ArgumentNullException(nameof(rotationMatrix));
            if (rotationMatrix.Rows != 3 || rotationMatrix.Columns != 3)
                throw new ArgumentException("Expected a 3×3 matrix", nameof(rotationMatrix));
            return new CoordinateSystem3D(origin, Vector3D.FromArray(rotationMatrix.GetColumnValues(0)),
                Vector3D.FromArray(rotationMatrix.GetColumnValues(1)), Vector3D.FromArray(rotationMatrix.GetColumnValues(2)));
        }

        /// <summary>
        /// Reads a 4×4 matrix laid out as the explicit Matrix conversion writes it.
        /// </summary>
        public static CoordinateSystem3D CreateFromTransformationMatrix(Matrix transformationMatrix)
        {
            if (transformationMatrix == null)
                throw new ArgumentNullException(nameof(transformationMatrix));
            if (transformationMatrix.Rows != 4 || transformationMatrix.Columns != 4)
                throw new ArgumentException("Expected a 4×4 matrix", nameof(transformationMatrix));
            var columns = Enumerable.Range(0, 4).Select(c => transformationMatrix.GetColumnValues(c).Take(3).ToArray()).ToList();
            return new CoordinateSystem3D(Point3D.FromArray(columns[3]), Vector3D.FromArray(columns[0]),
                Vector3D.FromArray(columns[1]), Vector3D.FromArray(columns[2]), transformationMatrix.At(3, 3));
        }

        public static explicit operator Matrix(CoordinateSystem3D coordinateSystem)
        {
            var c = coordinateSystem;
            return Matrix.CreateFromData(new[,]
            {
                { c.XAxis.I, c.YAxis.I, c.ZAxis.I, c.Origin.X },
                { c.XAxis.J, c.YAxis.J, c.ZAxis.J, c.Origin.Y },
                { c.XAxis.K, c.YAxis.K, c.ZAxis.K, c.Origin.Z },
                { 0, 0, 0, c._scale },
            });
        }

        #endregion

        #region Methods

        public bool Is(CoordinateSystem3D other, double tolerance = 1e-5)
        {
            if (other is null)
                return false;
            return Origin.Is(other.Origin, tolerance) && XAxis.Is(other.XAxis, tolerance) &&
                   YAxis.Is(other.YAxis, tolerance) && ZAxis.Is(other.ZAxis, tolerance);
        }

        public CoordinateSystem3D Move(Vector3D vector) => new CoordinateSystem3D(Origin + vector, XAxis, YAxis, ZAxis, _scale);

        /// <summary>
        /// Scales the origin's position about the world origin; the axes are kept.
        /// </summary>
        public CoordinateSystem3D Scale(double scalar) => new CoordinateSystem3D(Origin.Scale(scalar), XAxis, YAxis, ZAxis, _scale);

        /// <summary>
        /// The coordinate system whose Transform takes global coordinates back to this one's local
        /// coordinates.
        /// </summary>
        public CoordinateSystem3D Invert()
        {
            var inverse = ((Matrix)this).GetSubMatrix(0, 3, 0, 3).Invert()
                          ?? throw new InvalidOperationException("The axes do not span 3D space");
            var origin = Vector3D.FromArray(inverse.Multiply(Matrix.CreateFromColumnData(Origin.ToArray())).GetColumnValues(0));
            return CreateFromRotationMatrixAndOrigin(inverse, Point3D.Origin - origin);
        }

        /// <summary>
        /// True when the axes form a left-handed (mirroring) frame.
        /// </summary>
        private bool IsMirrored => XAxis.CrossProduct(YAxis).DotProduct(ZAxis) < 0;

        #endregion

        #region Transforms (local to global)

        public Point3D Transform(Point3D point) => Origin + Transform(point.ToVector());

        /// <summary>
        /// Rotation only: the origin plays no part.
        /// </summary>
        public Vector3D Transform(Vector3D vector) => XAxis * vector.I + YAxis * vector.J + ZAxis * vector.K;

        public Circle3D Transform(Circle3D circle) => new Circle3D(Transform(circle.Center), circle.Radius, Transform(circle.Axis));

        public Arc3D Transform(Arc3D arc) =>
            new Arc3D(Transform(arc.Circle), Transform(arc.StartPoint), Transform(arc.EndPoint), Turn(arc.Direction));

        public Helix Transform(Helix helix) =>
            new Helix(Transform(helix.Circle), Transform(helix.StartPoint), helix.Pitch, helix.Revolutions, Turn(helix.Direction));

        public Line3D Transform(Line3D line) => new Line3D(Transform(line.StartPoint), Transform(line.EndPoint));

        public PolyLine3D Transform(PolyLine3D polyLine) => new PolyLine3D(polyLine.Vertices.Select(Transform));

        public Polygon3D Transform(Polygon3D polygon) => new Polygon3D(polygon.Vertices.Select(Transform));

        /// <summary>
        /// The cuboid's own coordinate system is placed inside this one; the extremity stays local.
        /// </summary>
        public Cuboid Transform(Cuboid cuboid)
        {
            var c = cuboid.CoordinateSystem;
            return new Cuboid(new CoordinateSystem3D(Transform(c.Origin), Transform(c.XAxis), Transform(c.YAxis), Transform(c.ZAxis), c._scale), cuboid.Extremity);
        }

        public Mesh Transform(Mesh mesh) => new Mesh(mesh.MeshBodies.Select(b => b.Transform(this)));

        public MeshTriangle Transform(MeshTriangle meshTriangle) =>
            new MeshTriangle(Transform(meshTriangle.Triangle), meshTriangle.PointNormals.Select(Transform));

        private RotationDirectionE Turn(RotationDirectionE direction) => IsMirrored ? (RotationDirectionE)(-(int)direction) : direction;

        #endregion

        #region Operators and Equality

        public static CoordinateSystem3D operator *(CoordinateSystem3D coordinateSystem, double scalar) => coordinateSystem.Scale(scalar);

        public static CoordinateSystem3D operator /(CoordinateSystem3D coordinateSystem, double scalar) => coordinateSystem.Scale(1 / scalar);

        public override bool Equals(object obj) => obj is CoordinateSystem3D other && Is(other, 0);

        public override int GetHashCode() => HashCode.Combine(Origin, XAxis, YAxis, ZAxis);

        #endregion

        public override string ToString() => $"Origin: {Origin}, XAxis: {XAxis}, YAxis: {YAxis}, ZAxis: {ZAxis}";
    }
}
