/*
 * Immutable record pairing an integer id with a 3D point; its internal constructor means only this
 * assembly can create one.
 */
using Geo.NET.Geometry;

namespace PrivaLor.SolidWorks.Simulation
{
    public record NodeData
    {
        internal NodeData(int id, Point3D location)
        {
            Id = id;
            Location = location;
        }

        public int Id { get; }
        public Point3D Location { get; }

    }
}
