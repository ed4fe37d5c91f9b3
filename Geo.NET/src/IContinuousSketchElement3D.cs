using Geo.NET.Geometry;

namespace Geo.NET;

/// <summary>
/// A 3D element with a start and an end that can be chained into a continuous sketch line.
/// </summary>
public interface IContinuousSketchElement3D : ISketchElementWithLength3D
{
    Point3D StartPoint { get; }
    Point3D EndPoint { get; }

    /// <summary>
    /// The same points traced from the end to the start.
    /// </summary>
    IContinuousSketchElement3D Invert();

    new IContinuousSketchElement3D Transform(CoordinateSystem3D coordinateSystem);

    IContinuousSketchElement3D GetSegment(Point3D startPoint, double length);

    IContinuousSketchElement3D GetSegment(double length, bool fromStart);

    bool Is(IContinuousSketchElement3D other, bool matchInverse, double tolerance = 1e-5);

    PolyLine2D ToPolyLine2D(double lengthBetweenPoints);

    PolyLine3D ToPolyLine3D(double lengthBetweenPoints);

    PolyLine3D ToPolyLine3DWithinTolerance(double tolerance);
}
