using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Axes of Inertia (x,y,z order fixed) with 3d vector
    /// </summary>
    public class AxesOfInertia
    {
        /// <summary>
        /// Creates the axes of inertia from three 3d vectors
        /// </summary>
        /// <param name="xAxis">X - Axis of Inertia</param>
        /// <param name="yAxis">Y - Axis of Inertia</param>
        /// <param name="zAxis">Z - Axis of Inertia</param>
        internal AxesOfInertia(Vector3D xAxis, Vector3D yAxis, Vector3D zAxis)
        {
            // The vectors are stored as given and are neither normalised nor checked for being
            // orthogonal. The constructor is internal, so only this library creates instances.
            XAxis = xAxis;
            YAxis = yAxis;
            ZAxis = zAxis;
        }
        /// <summary>
        /// X - Axis of Inertia
        /// </summary>
        public Vector3D XAxis { get; }
        /// <summary>
        /// Y - Axis of Inertia
        /// </summary>
        public Vector3D YAxis { get; }
        /// <summary>
        /// Z - Axis of Inertia
        /// </summary>
        public Vector3D ZAxis { get; }
    }
}
