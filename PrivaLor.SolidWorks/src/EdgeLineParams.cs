/*
 * Holds the immutable root point and direction read from a straight curve's line parameters.
 */
namespace PrivaLor.SolidWorks;

public class EdgeLineParams
{
    internal EdgeLineParams(Point3D rootPoint, Vector3D direction)
    {
        RootPoint = rootPoint;
        Direction = direction;
    }

    public Point3D RootPoint { get; }

    public Vector3D Direction { get; }
}
