using Geo.NET.Geometry;

namespace Geo.NET;

/// <summary>
/// A 2D element with a start and an end that can be chained into a continuous sketch line.
/// </summary>
public interface IContinuousSketchElement2D : ISketchElementWithLength2D
{
    Point2D StartPoint { get; }
    Point2D EndPoint { get; }

    /// <summary>
    /// The same points traced from the end to the start.
    /// </summary>
    IContinuousSketchElement2D Invert();

    new IContinuousSketchElement2D Transform(CoordinateSystem2D coordinateSystem);

    IContinuousSketchElement2D GetSegment(Point2D startPoint, double length);

    IContinuousSketchElement2D GetSegment(double length, bool fromStart);

    bool Is(IContinuousSketchElement2D other, bool matchInverse, double tolerance = 1e-5);
}
