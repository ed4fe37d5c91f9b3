/*
 * Unpacks a flat array of mass results into named read-only values, fixed once at construction.
 * Entries 0 to 2 become the center of mass and entries 3 to 11 fill volume, surface area, mass and
 * six inertia terms.
 */
using Geo.NET.Geometry;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    public class MassProperties
    {
        /// <summary>
        /// The array needs at least twelve entries; a shorter one throws IndexOutOfRangeException
        /// on the first index it lacks.
        /// </summary>
        public MassProperties( double[] properties )
        {
            CenterOfMass = Point3D.FromArray(properties.Take(3).ToArray() );
            Volume = properties[3];
            SurfaceArea = properties[4];
            Mass = properties[5];
            MomentOfInertiaXX = properties[6];
            MomentOfInertiaYY = properties[7];
            MomentOfInertiaZZ = properties[8];
            // Entries 9 to 11 are read as XY, then ZX, then YZ, so callers must supply the
            // products of inertia in that order.
            MomentOfInertiaXY = properties[9];
            MomentOfInertiaZX = properties[10];
            MomentOfInertiaYZ = properties[11];
        }
        public Point3D CenterOfMass { get; }
        public double Volume { get; }
        public double SurfaceArea { get; }
        public double Mass { get; }
        public double MomentOfInertiaXX { get; }
        public double MomentOfInertiaYY { get; }
        public double MomentOfInertiaZZ { get; }
        public double MomentOfInertiaXY { get; }
        public double MomentOfInertiaZX { get; }
        public double MomentOfInertiaYZ { get; }

        public override string ToString()
        {
            // The unit labels are fixed text; the numbers are printed as stored, with no
            // conversion.
            return $"Mass: {Mass}kg, Volume: {Volume}m3, Surface Area: {SurfaceArea}m2";
        }

    }
}
