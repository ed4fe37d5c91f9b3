/*
 * Immutable result of a configuration's mass query: centre of mass, mass, six inertia values,
 * surface area, volume and a flag, all set once through the internal constructor.
 */
using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks.DocumentManager
{
    public class DMMassProperties
    {
        /// <summary>
        /// The caller passes its XZ value into momentOfInertiaZX; products of inertia are
        /// symmetric, so XZ and ZX are the same quantity.
        /// </summary>
        internal DMMassProperties(
            Point3D centreOfMass,
            double mass,
            double momentOfInertiaXX, double momentOfInertiaYY, double momentOfInertiaZZ,
            double momentOfInertiaXY, double momentOfInertiaZX, double momentOfInertiaYZ,
            double surfaceArea, double volume,
            bool includesHiddenBodiesComponents)
        {
            CenterOfMass = centreOfMass;
            Mass = mass;
            MomentOfInertiaXX = momentOfInertiaXX;
            MomentOfInertiaYY = momentOfInertiaYY;
            MomentOfInertiaZZ = momentOfInertiaZZ;
            MomentOfInertiaXY = momentOfInertiaXY;
            MomentOfInertiaZX = momentOfInertiaZX;
            MomentOfInertiaYZ = momentOfInertiaYZ;
            SurfaceArea = surfaceArea;
            Volume = volume;
            IncludesHiddenBodiesComponents = includesHiddenBodiesComponents;
        }

        public Point3D CenterOfMass { get;  }

        public double Mass { get; }

        public double MomentOfInertiaXX { get; }
        public double MomentOfInertiaYY { get; }
        public double MomentOfInertiaZZ { get; }
        public double MomentOfInertiaXY { get; }
        public double MomentOfInertiaZX { get; }
        public double MomentOfInertiaYZ { get; }

        public double SurfaceArea { get; }

        public double Volume { get; }

        /// <summary>
        /// As filled by DMConfiguration, this is true only when the raw flag equalled exactly 1.
        /// </summary>
        public bool IncludesHiddenBodiesComponents { get; }
    }
}
