using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Immutable 2D direction and magnitude with components I and J.
    /// </summary>
    [DataContract]
    public readonly struct Vector2D : IEquatable<Vector2D>
    {
        #region Constructors

        [JsonConstructor]
        public Vector2D(double i, double j)
        {
            _i = i;
            _j = j;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "I")]
        private readonly double _i;
        public double I => _i;

        [DataMember(Name = "J")]
        private readonly double _j;
        public double J => _j;

        [JsonIgnore]
        public double Length => Math.Sqrt(I * I + J * J);

        /// <summary>
        /// The vector scaled to length 1; the zero vector stays zero.
        /// </summary>
        [JsonIgnore]
        public Vector2D UnitVector
        {
            get
            {
                var length = Length;
                return length == 0 ? this : new Vector2D(I / length, J / length);
            }
        }

        public static Vector2D XAxis => new Vector2D(1, 0);
        public static Vector2D YAxis => new Vector2D(0, 1);

        #endregion

        #region Methods

        public static Vector2D FromArray(double[] values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (values.Length != 2)
                throw new ArgumentException("Expected an array of 2 values", nameof(values));
            return new Vector2D(values[0], values[1]);
        }

        /// <summary>
        /// The vector of the given length at the given angle counter-clockwise from +X.
        /// </summary>
        public static Vector2D FromPolar(double length, Angle angle)
        {
            return new Vector2D(length * Math.Cos(angle), length * Math.Sin(angle));
        }

        public double DotProduct(Vector2D other) => I * other.I + J * other.J;

        /// <summary>
        /// The z component of the 3D cross product; positive when other lies counter-clockwise.
        /// </summary>
        public double CrossProduct(Vector2D other) => I * other.J - J * other.I;

        /// <summary>
        /// The angle from +X to this vector: in [0, 2π) counter-clockwise, or, when negative angles are
        /// allowed, in (-π, π] measured in the given direction.
        /// </summary>
        public Angle SignedAngle(RotationDirectionE direction = RotationDirectionE.CounterClockwise, bool allowNegative = false)
        {
            var angle = (Angle)Math.Atan2(J, I);
            if (!allowNegative)
                return angle.Normalise();
            return direction == RotationDirectionE.CounterClockwise ? angle.Normalise(true) : (-angle).Normalise(true);
        }

        /// <summary>
        /// The sweep from this vector to the other turning in the given direction, in [0, 2π).
        /// </summary>
        public Angle SignedAngleTo(Vector2D other, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            var sweep = (Angle)(Math.Atan2(other.J, other.I) - Math.Atan2(J, I));
            return direction == RotationDirectionE.CounterClockwise ? sweep.Normalise() : (-sweep).Normalise();
        }

        /// <summary>
        /// The unsigned angle between the vectors, in [0, π].
        /// </summary>
        public Angle ShortestAngleTo(Vector2D other)
        {
            var lengths = Length * other.Length;
            if (lengths == 0)
                return Angle.ZeroRotation;
            return (Angle)Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(other) / lengths)));
        }

        public Vector2D Invert() => new Vector2D(-I, -J);

        public Vector2D Rotate(Angle angle, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            double radians = direction == RotationDirectionE.CounterClockwise ? angle : -angle;
            var cos = Math.Cos(radians);
            var sin = Math.Sin(radians);
            return new Vector2D(I * cos - J * sin, I * sin + J * cos);
        }

        public Vector3D ToVector3D() => new Vector3D(I, J, 0);

        public Point2D ToPoint() => new Point2D(I, J);

        /// <summary>
        /// The vector expressed in the plane's own axes.
        /// </summary>
        public Vector3D GetOnPlane(Plane plane) => plane.GetOnPlane(this);

        public double[] ToArray() => new[] { I, J };

        public bool Is(Vector2D other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            return Math.Abs(I - other.I) <= tolerance && Math.Abs(J - other.J) <= tolerance;
        }

        #endregion

        #region Equality and Operators

        public bool Equals(Vector2D other) => I.Equals(other.I) && J.Equals(other.J);
        public override bool Equals(object obj) => obj is Vector2D vector && Equals(vector);
        public override int GetHashCode() => HashCode.Combine(I, J);

        public static bool operator ==(Vector2D first, Vector2D second) => first.Equals(second);
        public static bool operator !=(Vector2D first, Vector2D second) => !first.Equals(second);
        public static Vector2D operator -(Vector2D vector) => vector.Invert();
        public static Vector2D operator +(Vector2D first, Vector2D second) => new Vector2D(first.I + second.I, first.J + second.J);
        public static Vector2D operator -(Vector2D first, Vector2D second) => new Vector2D(first.I - second.I, first.J - second.J);
        public static Vector2D operator *(Vector2D vector, double scalar) => new Vector2D(vector.I * scalar, vector.J * scalar);
        public static Vector2D operator *(double scalar, Vector2D vector) => vector * scalar;
        public static Vector2D operator /(Vector2D vector, double scalar) => new Vector2D(vector.I / scalar, vector.J / scalar);

        #endregion

        public override string ToString() => $"I: {I}, J: {J}";
    }
}
