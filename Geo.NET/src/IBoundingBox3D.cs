/*
 * The same contract in 3D: two Cuboid-returning methods and a cuboid fit test with an out
 * overload.
 */
using Geo.NET.Shapes;

namespace Geo.NET;

public interface IBoundingBox3D
{
    Cuboid AxisAlignedBoundingBox();

    Cuboid OrientatedBoundingBox();

    bool CanFitWithinCuboid(Cuboid maxCuboid);

    bool CanFitWithinCuboid(Cuboid maxCuboid, out Cuboid orientatedBoundingBox);
}
