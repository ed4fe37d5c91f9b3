using System.Collections.Generic;
using Geo.NET.Geometry;
using Geo.NET.Shapes;

namespace Geo.NET;

/// <summary>
/// Represents a 2D object which can intersect with other 2D elements.
/// </summary>
public interface IIntersectionWith2D
{
    /// <summary>
    /// Determines whether this object has an intersection point with the specified 2D line.
    /// </summary>
    /// <param name="line">The line to check for intersection.</param>
    /// <param name="infinite">If true, the line should be considered infinite. If false, the line is considered with its end point.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 2D line.
    /// </summary>
    /// <param name="line">The line to check for intersection.</param>
    /// <param name="infinite">If true, the line should be considered infinite. If false, the line is considered with its end point.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 2D arc.
    /// </summary>
    /// <param name="arc">The arc to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 2D circle.
    /// </summary>
    /// <param name="circle">The circle to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 2D polygon.
    /// </summary>
    /// <param name="polygon">The polygon to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 2D polyline.
    /// </summary>
    /// <param name="polyLine">The polyline to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 2D continuous sketch line.
    /// </summary>
    /// <param name="continuousSketchLine">The continuous sketch line to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Returns the closest point on the 2D element to the specified 2D point.
    /// </summary>
    /// <param name="point">The point to calculate the closest point on the element.</param>
    /// <returns>The closest point on the element.</returns>
    public Point2D ClosestPointOnElement(Point2D point);
}
