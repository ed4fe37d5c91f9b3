/*
 * The 2D sketch element that has a length and can be intersected. It maps between points and
 * positions along itself, given either as a fraction or as a distance, and cuts out a continuous
 * segment between two points.
 */
using Geo.NET.Geometry;

namespace Geo.NET;

public interface ISketchElementWithLength2D : ISketchElement2D, ISketchElementWithLength, IIntersectionWith2D
{
    Point2D MidPoint();
    Vector2D VectorAtPoint(Point2D point);
    bool IsPointOnElement(Point2D point, double tolerance = 1e-05);
    Point2D GetPointAtFractionAlongElement(double fraction);
    Point2D GetPointAtLengthAlongElement(double lengthAlongElement);
    /// <summary>
    /// This overload reports success through its bool result and returns the value in its out
    /// parameter. It sits beside the double-returning overload of the same name.
    /// </summary>
    bool GetFractionAlongElement(Point2D point, out double fraction, double tolerance = 1e-05);
    bool GetLengthAlongElement(Point2D point, out double lengthAlongElement, double tolerance = 1e-05);
    double GetLengthAlongElement(Point2D point, double tolerance = 1e-05);
    double GetFractionAlongElement(Point2D point, double tolerance = 1e-05);
    /// <summary>
    /// Point comparisons here default to a tolerance of 1e-05.
    /// </summary>
    IContinuousSketchElement2D GetSegment(Point2D startPoint, Point2D endPoint, double tolerance = 1e-05);
}
