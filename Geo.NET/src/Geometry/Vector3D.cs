/*
 * Immutable 3D vector value type whose three components sit in private fields behind read-only
 * properties, serialized by DataContract through the fields and by System.Text.Json through the
 * constructor and the I, J, K properties. Every operator and method returns a new vector. The
 * parallel and perpendicular tests build on ShortestAngleTo, and their short overloads take the
 * shared default from Tolerance. Rotate relies on ToArray and FromArray using the same I, J, K
 * order to pass the vector through a one-column matrix. Equality is exact, while Is allows a
 * per-component tolerance.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Units;

namespace Geo.NET.Geometry
{
    /// <summary>
    /// Immutable 3D direction and magnitude with components I, J and K.
    /// </summary>
    [DataContract]
    public readonly struct Vector3D : IEquatable<Vector3D>
    {
        #region Constructors

        /// <summary>
        /// System.Text.Json matches the parameters i, j, k to the JSON properties I, J, K by name;
        /// Length and UnitVector are ignored, so they are always recomputed.
        /// </summary>
        [JsonConstructor]
        public Vector3D(double i, double j, double k)
        {
            _i = i;
            _j = j;
            _k = k;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "I")]
        private readonly double _i;
        public double I => _i;

        [DataMember(Name = "J")]
        private readonly double _j;
        public double J => _j;

        [DataMember(Name = "K")]
        private readonly double _k;
        public double K => _k;

        /// <summary>
        /// Example: (3, 4, 12) gives sqrt(9 + 16 + 144) = 13.
        /// </summary>
        [JsonIgnore]
        public double Length => Math.Sqrt(I * I + J * J + K * K);

        /// <summary>
        /// The vector scaled to length 1; the zero vector stays zero.
        /// </summary>
        [JsonIgnore]
        public Vector3D UnitVector
        {
            get
            {
                var length = Length;
                // Only an exactly zero length is kept as is; a tiny non-zero vector is still
                // divided and scaled up to length 1.
                return length == 0 ? this : new Vector3D(I / length, J / length, K / length);
            }
        }

        public static Vector3D XAxis => new Vector3D(1, 0, 0);
        public static Vector3D YAxis => new Vector3D(0, 1, 0);
        public static Vector3D ZAxis => new Vector3D(0, 0, 1);

        #endregion

        #region Methods

        public static Vector3D FromArray(double[] values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            // Any count other than 3 is rejected, so FromArray(ToArray()) always returns an equal
            // vector.
            if (values.Length != 3)
                throw new ArgumentException("Expected an array of 3 values", nameof(values));
            return new Vector3D(values[0], values[1], values[2]);
        }

        public double[] ToArray() => new[] { I, J, K };

        public double DotProduct(Vector3D other) => I * other.I + J * other.J + K * other.K;

        /// <summary>
        /// Right-handed: XAxis.CrossProduct(YAxis) gives (0, 0, 1), and swapping the operands flips
        /// the sign.
        /// </summary>
        public Vector3D CrossProduct(Vector3D other) =>
            new Vector3D(J * other.K - K * other.J, K * other.I - I * other.K, I * other.J - J * other.I);

        public Vector3D Invert() => new Vector3D(-I, -J, -K);

        public bool Is(Vector3D other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
            // Each component is checked on its own, so vectors that differ by 1e-5 in all three
            // components still match, although they lie about 1.7e-5 apart.
            return Math.Abs(I - other.I) <= tolerance && Math.Abs(J - other.J) <= tolerance && Math.Abs(K - other.K) <= tolerance;
        }

        /// <summary>
        /// The unsigned angle between the vectors, in [0, π]; zero when either vector has no length.
        /// </summary>
        public Angle ShortestAngleTo(Vector3D other)
        {
            // atan2 of the cross and dot products stays accurate for nearly parallel vectors.
            return (Angle)Math.Atan2(CrossProduct(other).Length, DotProduct(other));
        }

        /// <summary>
        /// True when the vectors point the same or opposite way, within the angle tolerance.
        /// </summary>
        public bool IsParallelTo(Vector3D other) => IsParallelTo(other, Tolerance.AngleTolerance);

        public bool IsParallelTo(Vector3D other, Angle angleTolerance)
        {
            var angle = ShortestAngleTo(other);
            // Both ends of [0, π] count, so opposite vectors are parallel; a zero vector gives an
            // angle of 0 and so is parallel to every vector.
            return angle <= angleTolerance || angle >= Angle.HalfRotation - angleTolerance;
        }

        public bool IsPerpendicularTo(Vector3D other) => IsPerpendicularTo(other, Tolerance.AngleTolerance);

        public bool IsPerpendicularTo(Vector3D other, Angle angleTolerance)
        {
            // A zero vector yields 0 here, so it is not perpendicular to anything unless the
            // tolerance reaches a quarter turn.
            return Math.Abs(ShortestAngleTo(other) - Angle.QuarterRotation) <= angleTolerance;
        }

        /// <summary>
        /// Rotates about an axis through the origin, counter-clockwise when looking down the axis.
        /// </summary>
        public Vector3D Rotate(Angle angle, Vector3D rotationAxis, RotationDirectionE direction = RotationDirectionE.CounterClockwise)
        {
            var matrix = Matrix.CreateRotationMatrix(angle, rotationAxis, direction);
            // The vector becomes a single column, is multiplied on the left by the rotation
            // matrix, and column 0 of the result is read back.
            return FromArray(matrix.Multiply(Matrix.CreateFromColumnData(ToArray())).GetColumnValues(0));
        }

        /// <summary>
        /// Expresses a vector given in the coordinate system's local axes in global axes; the origin
        /// plays no part.
        /// </summary>
        public Vector3D Transform(CoordinateSystem3D coordinateSystem) => coordinateSystem.Transform(this);

        #endregion

        #region Equality and Operators

        /// <summary>
        /// Exact comparison with no tolerance; double.Equals treats NaN as equal to NaN, so a
        /// vector holding NaN still equals itself.
        /// </summary>
        public bool Equals(Vector3D other) => I.Equals(other.I) && J.Equals(other.J) && K.Equals(other.K);
        public override bool Equals(object obj) => obj is Vector3D vector && Equals(vector);
        public override int GetHashCode() => HashCode.Combine(I, J, K);

        public static bool operator ==(Vector3D first, Vector3D second) => first.Equals(second);
        public static bool operator !=(Vector3D first, Vector3D second) => !first.Equals(second);
        public static Vector3D operator -(Vector3D vector) => vector.Invert();
        public static Vector3D operator +(Vector3D first, Vector3D second) => new Vector3D(first.I + second.I, first.J + second.J, first.K + second.K);
        public static Vector3D operator -(Vector3D first, Vector3D second) => new Vector3D(first.I - second.I, first.J - second.J, first.K - second.K);
        public static Vector3D operator *(Vector3D vector, double scalar) => new Vector3D(vector.I * scalar, vector.J * scalar, vector.K * scalar);
        public static Vector3D operator *(double scalar, Vector3D vector) => vector * scalar;
        /// <summary>
        /// Dividing by zero raises no exception; the components become infinities or NaN.
        /// </summary>
        public static Vector3D operator /(Vector3D vector, double scalar) => new Vector3D(vector.I / scalar, vector.J / scalar, vector.K / scalar);

        #endregion

        public override string ToString() => $"I: {I}, J: {J}, K: {K}";
    }
}
