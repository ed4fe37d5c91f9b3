using Geo.NET.Geometry;
using Geo.NET.Shapes;

namespace Geo.NET;

/// <summary>
/// Represents a 2D object which can enclose other 2D elements.
/// </summary>
public interface IEncloses2D
{
    /// <summary>
    /// Determines whether this object encloses the specified 2D point.
    /// </summary>
    /// <param name="point">The point to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the point; otherwise, false.</returns>
    public bool Encloses(Point2D point, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object encloses the specified 2D line.
    /// </summary>
    /// <param name="line">The line to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the line; otherwise, false.</returns>
    public bool Encloses(Line2D line, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object encloses the specified 2D circle.
    /// </summary>
    /// <param name="circle">The circle to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the circle; otherwise, false.</returns>
    public bool Encloses(Circle2D circle, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object encloses the specified 2D arc.
    /// </summary>
    /// <param name="arc">The arc to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the arc; otherwise, false.</returns>
    public bool Encloses(Arc2D arc, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object encloses the specified 2D polyline.
    /// </summary>
    /// <param name="polyline">The polyline to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the polyline; otherwise, false.</returns>
    public bool Encloses(PolyLine2D polyline, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object encloses the specified 2D polygon.
    /// </summary>
    /// <param name="polygon">The polygon to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the polygon; otherwise, false.</returns>
    public bool Encloses(Polygon2D polygon, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object encloses the specified 2D rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle to check for enclosure.</param>
    /// <param name="includeEdges">If true, points on the edge of this object are considered to be enclosed. If false, only points strictly inside this object are considered enclosed.</param>
    /// <param name="tolerance">The tolerance for the enclosure check.</param>
    /// <returns>True if this object encloses the rectangle; otherwise, false.</returns>
    public bool Encloses(Rectangle2D rectangle, bool includeEdges = false, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object overlaps with the specified 2D line.
    /// </summary>
    /// <param name="line">The line to check for overlap.</param>
    /// <param name="includeEdges">If true, edge points of both objects are considered in the overlap. If false, only interior points are considered.</param>
    /// <param name="tolerance">The tolerance for the overlap check.</param>
    /// <returns>True if this object overlaps with the line; otherwise, false.</returns>
    public bool Overlaps(Line2D line, bool includeEdges = true, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object overlaps with the specified 2D circle.
    /// </summary>
    /// <param name="circle">The circle to check for overlap.</param>
    /// <param name="includeEdges">If true, edge points of both objects are considered in the overlap. If false, only interior points are considered.</param>
    /// <param name="tolerance">The tolerance for the overlap check.</param>
    /// <returns>True if this object overlaps with the circle; otherwise, false.</returns>
    public bool Overlaps(Circle2D circle, bool includeEdges = true, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object overlaps with the specified 2D arc.
    /// </summary>
    /// <param name="arc">The arc to check for overlap.</param>
    /// <param name="includeEdges">If true, edge points of both objects are considered in the overlap. If false, only interior points are considered.</param>
    /// <param name="tolerance">The tolerance for the overlap check.</param>
    /// <returns>True if this object overlaps with the arc; otherwise, false.</returns>
    public bool Overlaps(Arc2D arc, bool includeEdges = true, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object overlaps with the specified 2D polyline.
    /// </summary>
    /// <param name="polyline">The polyline to check for overlap.</param>
    /// <param name="includeEdges">If true, edge points of both objects are considered in the overlap. If false, only interior points are considered.</param>
    /// <param name="tolerance">The tolerance for the overlap check.</param>
    /// <returns>True if this object overlaps with the polyline; otherwise, false.</returns>
    public bool Overlaps(PolyLine2D polyline, bool includeEdges = true, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object overlaps with the specified 2D polygon.
    /// </summary>
    /// <param name="polygon">The polygon to check for overlap.</param>
    /// <param name="includeEdges">If true, edge points of both objects are considered in the overlap. If false, only interior points are considered.</param>
    /// <param name="tolerance">The tolerance for the overlap check.</param>
    /// <returns>True if this object overlaps with the polygon; otherwise, false.</returns>
    public bool Overlaps(Polygon2D polygon, bool includeEdges = true, double tolerance = 1e-05);

    /// <summary>
    /// Determines whether this object overlaps with the specified 2D rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle to check for overlap.</param>
    /// <param name="includeEdges">If true, edge points of both objects are considered in the overlap. If false, only interior points are considered.</param>
    /// <param name="tolerance">The tolerance for the overlap check.</param>
    /// <returns>True if this object overlaps with the rectangle; otherwise, false.</returns>
    public bool Overlaps(Rectangle2D rectangle, bool includeEdges = true, double tolerance = 1e-05);
}
