using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Geo.NET.Units
{
    /// <summary>
    /// Immutable angle stored in radians. Converts implicitly to and from a double of radians.
    /// </summary>
    [DataContract]
    public readonly struct Angle : IEquatable<Angle>, IComparable<Angle>
    {
        #region Constructors

        [JsonConstructor]
        private Angle(double radians)
        {
            _radians = radians;
        }

        #endregion

        #region Fields and Properties

        [DataMember(Name = "Radians")]
        private readonly double _radians;

        /// <summary>
        /// The angle in radians.
        /// </summary>
        public double Radians => _radians;

        /// <summary>
        /// The angle in degrees.
        /// </summary>
        [JsonIgnore]
        public double Degrees => _radians * 180.0 / Math.PI;

        public static Angle ZeroRotation => new Angle(0);
        public static Angle QuarterRotation => new Angle(Math.PI / 2);
        public static Angle HalfRotation => new Angle(Math.PI);
        public static Angle FullRotation => new Angle(2 * Math.PI);

        #endregion

        #region Methods

        public static Angle FromDegrees(double degrees) => new Angle(degrees * Math.PI / 180.0);

        public static Angle FromRadians(double radians) => new Angle(radians);

        /// <summary>
        /// Wraps the angle into [0, 2π), or into (-π, π] when negative angles are allowed.
        /// </summary>
        public Angle Normalise(bool allowNegative = false)
        {
            var full = 2 * Math.PI;
            var radians = _radians % full;
            if (radians < 0)
                radians += full;
            // Rounding can leave a value a hair below a full turn map onto it exactly.
            if (radians >= full)
                radians = 0;
            if (allowNegative && radians > Math.PI)
                radians -= full;
            return new Angle(radians);
        }

        /// <summary>
        /// Compares the raw radian values within the tolerance; a full turn is not equal to zero.
        /// </summary>
        public bool Is(Angle other, double tolerance = 1e-5)
        {
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");

            return Math.Abs(_radians - other._radians) <= tolerance;
        }

        public int CompareTo(Angle other) => _radians.CompareTo(other._radians);

        #endregion

        #region Equality

        public bool Equals(Angle other) => _radians.Equals(other._radians);

        public override bool Equals(object obj) => obj is Angle angle && Equals(angle);

        public override int GetHashCode() => _radians.GetHashCode();

        public static bool operator ==(Angle first, Angle second) => first.Equals(second);
        public static bool operator !=(Angle first, Angle second) => !first.Equals(second);
        public static bool operator <(Angle first, Angle second) => first._radians < second._radians;
        public static bool operator >(Angle first, Angle second) => first._radians > second._radians;
        public static bool operator <=(Angle first, Angle second) => first._radians <= second._radians;
        public static bool operator >=(Angle first, Angle second) => first._radians >= second._radians;

        #endregion

        #region Operators

        public static implicit operator double(Angle angle) => angle._radians;
        public static implicit operator Angle(double radians) => new Angle(radians);

        public static Angle operator -(Angle angle) => new Angle(-angle._radians);
        public static Angle operator +(Angle first, Angle second) => new Angle(first._radians + second._radians);
        public static Angle operator -(Angle first, Angle second) => new Angle(first._radians - second._radians);
        public static Angle operator *(Angle angle, double scalar) => new Angle(angle._radians * scalar);
        public static Angle operator *(double scalar, Angle angle) => new Angle(angle._radians * scalar);
        public static Angle operator /(Angle angle, double scalar) => new Angle(angle._radians / scalar);
        public static Angle operator /(Angle angle, int divisor) => new Angle(angle._radians / divisor);

        /// <summary>
        /// The ratio of two angles, e.g. the share of a full turn.
        /// </summary>
        public static double operator /(Angle first, Angle second) => first._radians / second._radians;

        #endregion

        public override string ToString() => $"{Degrees}°";
    }
}
