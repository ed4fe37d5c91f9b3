using System.Collections.Generic;
using Geo.NET.Geometry;

namespace Geo.NET;

/// <summary>
/// Represents a 3D object which can intersect with other 3D elements.
/// </summary>
public interface IIntersectionWith3D
{
    /// <summary>
    /// Determines whether this object has an intersection point with the specified 3D line.
    /// </summary>
    /// <param name="line">The line to check for intersection.</param>
    /// <param name="infinite">If true, the line is considered infinite. If false, the line is considered with its end point.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool HasIntersectionWith(Line3D line, bool infinite, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D line.
    /// </summary>
    /// <param name="line">The line to check for intersection.</param>
    /// <param name="infinite">If true, the line is considered infinite. If false, the line is considered with its end point.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Line3D line, bool infinite, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D arc.
    /// </summary>
    /// <param name="arc">The arc to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Arc3D arc, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D circle.
    /// </summary>
    /// <param name="circle">The circle to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Circle3D circle, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D plane.
    /// </summary>
    /// <param name="plane">The plane to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Plane plane, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D helix.
    /// </summary>
    /// <param name="helix">The helix to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Helix helix, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D polygon.
    /// </summary>
    /// <param name="polygon">The polygon to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(Polygon3D polygon, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D polyline.
    /// </summary>
    /// <param name="polyLine">The polyline to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(PolyLine3D polyLine, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Finds the intersection point(s) with the specified 3D continuous sketch line.
    /// </summary>
    /// <param name="continuousSketchLine">The continuous sketch line to check for intersection.</param>
    /// <param name="intersectionPoints">The list of intersection points.</param>
    /// <param name="tolerance">The tolerance for the intersection check.</param>
    /// <returns>True if an intersection point exists; otherwise, false.</returns>
    public bool IntersectionWith(ContinuousSketchLine3D continuousSketchLine, out List<Point3D> intersectionPoints, double tolerance = 1e-05);

    /// <summary>
    /// Returns the closest point on the 3D element to the specified 3D point.
    /// </summary>
    /// <param name="point">The point to calculate the closest point on the element.</param>
    /// <returns>The closest point on the element.</returns>
    public Point3D ClosestPointOnElement(Point3D point);
}
