/*
 * Containment and overlap tests of a point, a mesh body or a mesh against the implementing
 * element.
 */
using Geo.NET.Geometry;
using Geo.NET.Shapes;

namespace Geo.NET;

public interface IEncloses3D
{
    bool Encloses(Point3D point);
    bool Encloses(MeshBody meshBody);
    bool Encloses(Mesh mesh);
    bool Overlaps(Point3D point);
    bool Overlaps(MeshBody meshBody);
    bool Overlaps(Mesh mesh);
}
