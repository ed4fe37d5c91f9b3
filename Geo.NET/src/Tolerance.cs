using Geo.NET.Units;

namespace Geo.NET
{
    /// <summary>
    /// Default tolerances shared by the geometry types.
    /// </summary>
    public static class Tolerance
    {
        /// <summary>
        /// Default distance tolerance.
        /// </summary>
        public const double MinValue = 1e-5;

        /// <summary>
        /// Default angular tolerance for parallel and perpendicular tests.
        /// </summary>
        public static Angle AngleTolerance => Angle.FromRadians(1e-5);
    }

    /// <summary>
    /// Constants used as default parameter values.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Distance within which two points are the same point (finer than the 0.001 join tolerance
        /// of continuous sketch lines).
        /// </summary>
        public const double PointTolerance = 1e-5;
    }
}
