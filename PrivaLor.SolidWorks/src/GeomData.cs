using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// SolidWorks internally stores spline and arc definitions in a special format.
    /// This class stores the translated definition in the format of "center, start, end and normal".
    /// </summary>
    public class GeomData
    {
        /// <summary>
        /// Only code inside this library can build one, so the four parts are set once here and
        /// read-only afterwards.
        /// </summary>
        internal GeomData(Point3D center, Point3D start, Point3D end, Vector3D normal)
        {
            Center = center;
            Start = start;
            End = end;
            Normal = normal;
        }
        /// <summary>
        /// For an arc, start and end lie on the circle around this center, and the normal gives the
        /// plane the arc turns in.
        /// </summary>
        public Point3D Center { get; }
        public Point3D Start { get; }
        public Point3D End { get; }
        public Vector3D Normal { get; }
    }
}
