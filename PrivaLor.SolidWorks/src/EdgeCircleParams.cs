/*
 * Stores a circle's centre, axis and radius and turns them into a Circle3D, scaled by 1000 when
 * millimetres are requested.
 */
namespace PrivaLor.SolidWorks;

public class EdgeCircleParams
{
    internal EdgeCircleParams(Point3D center, Vector3D axis, double radius)
    {
        Center = center;
        Axis = axis;
        Radius = radius;
    }

    public Point3D Center { get; }

    public Vector3D Axis { get; }

    public double Radius { get; }

    public Circle3D GetCircle(bool inMillimeters)
    {
        var circle = new Circle3D(Center, Radius, Axis);
        if (!inMillimeters)
        {
            return circle;
        }

        return circle * 1000; // Convert to mm
    }
}
