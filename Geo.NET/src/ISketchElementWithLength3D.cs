/*
 * The 3D counterpart of the 2D length interface, using Point3D and Vector3D. Positions along the
 * element can be given as a fraction or as a distance, and a continuous segment can be taken
 * between two points.
 */
using Geo.NET.Geometry;

namespace Geo.NET;

public interface ISketchElementWithLength3D : ISketchElement3D, ISketchElementWithLength, IIntersectionWith3D
{
    Point3D MidPoint();
    Vector3D VectorAtPoint(Point3D point);
    bool IsPointOnElement(Point3D point, double tolerance = 1e-05);
    Point3D GetPointAtFractionAlongElement(double fraction);
    Point3D GetPointAtLengthAlongElement(double lengthAlongElement);
    bool GetFractionAlongElement(Point3D point, out double fraction, double tolerance = 1e-05);
    /// <summary>
    /// The bool-and-out form of the length lookup. Its double-returning sibling takes the same
    /// point and tolerance.
    /// </summary>
    bool GetLengthAlongElement(Point3D point, out double lengthAlongElement, double tolerance = 1e-05);
    double GetLengthAlongElement(Point3D point, double tolerance = 1e-05);
    double GetFractionAlongElement(Point3D point, double tolerance = 1e-05);
    /// <summary>
    /// The tolerance used when matching the start and end points to the element defaults to 1e-05.
    /// </summary>
    IContinuousSketchElement3D GetSegment(Point3D startPoint, Point3D endPoint, double tolerance = 1e-05);
}
