using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Shapes;

namespace Geo.NET.Geometry;

/// <summary>
///     Provides extension methods for working with 2D geometric primitives, including conversion, collection, and
///     continuity utilities.
/// </summary>
/// <remarks>
///     Extension methods in this class allow for easier manipulation and analysis of 2D geometry collections, such
///     as converting collections of doubles to geometric primitives and processing sketch elements for continuity.
///     All methods are static and intended for use as standard LINQ-style extensions on relevant collection types.
/// </remarks>
public static class Geometry2DExtensions
{
    /// <summary>
    ///     Converts a collection of double values into a 2D point.
    /// </summary>
    /// <param name="collection">An enumerable collection of double values to convert. Must contain at least two values.</param>
    /// <returns>
    ///     A Point2D instance constructed from the provided collection values.
    /// </returns>
    public static Point2D ToPoint2D(this IEnumerable<double> collection)
    {
        // The whole sequence is copied to an array once, so a lazy query is enumerated a single
        // time here.
        return Point2D.FromArray(collection.ToArray());
    }

    /// <summary>
    ///     Converts a collection of double values to a Vector2D instance.
    /// </summary>
    /// <param name="collection">An enumerable collection of double values representing the vector components. Must contain at least two elements.</param>
    /// <returns>
    ///     A Vector2D instance created from the provided collection.
    /// </returns>
    public static Vector2D ToVector2D(this IEnumerable<double> collection)
    {
        return Vector2D.FromArray(collection.ToArray());
    }

    /// <summary>
    ///     Calculates the centroid of a collection of two-dimensional points.
    /// </summary>
    /// <param name="points">A sequence of Point2D instances representing the points for which to compute the centroid.</param>
    /// <returns>
    ///     A Point2D instance representing the centroid of the specified points.
    /// </returns>
    public static Point2D Centroid(this IEnumerable<Point2D> points)
    {
        return Point2D.Centroid(points.ToArray());
    }

    /// <summary>
    ///     Attempts to process a sequence of 2D continuous sketch elements to ensure continuity between consecutive
    ///     elements.
    /// </summary>
    /// <remarks>
    ///     If a discontinuity is detected between elements, the method returns false and the output list holds only the
    ///     elements processed before the discontinuity. The method may invert elements to achieve continuity, depending
    ///     on their positions relative to each other.
    /// </remarks>
    /// <param name="elements">
    ///     The collection of 2D continuous sketch elements to analyze for continuity. Must not be null and should contain
    ///     at least one element.
    /// </param>
    /// <param name="processedElements">
    ///     When the method returns true, contains the list of processed 2D continuous sketch elements with
    ///     continuity ensured. If the method returns false, this list holds the elements processed so far.
    /// </param>
    /// <returns>
    ///     true if the input elements were processed successfully and are continuous; otherwise, false.
    /// </returns>
    public static bool TryGetContinuousSketchElements(this IEnumerable<IContinuousSketchElement2D> elements,
        out List<IContinuousSketchElement2D> processedElements)
    {
        if (elements == null)
        {
            throw new ArgumentNullException(nameof(elements));
        }

        // Copied to a list so elements can be read by index and so each pair check reads the same
        // snapshot.
        var sketchElements = elements.ToList();

        if (sketchElements.Count < 1)
        {
            throw new
                ArgumentException("A continuous sketch line must have at least one sketch element",
                    nameof(elements));
        }

        // A single element is continuous by definition and is returned unchanged, without any
        // endpoint checks or inversion.
        if (sketchElements.Count == 1)
        {
            processedElements = elements.ToList();
            return true;
        }

        // Assigned before the loop so that an early false return still hands back the elements
        // accepted so far.
        processedElements =
            new List<IContinuousSketchElement2D>();

        for (var i = 0; i < sketchElements.Count - 1; i++)
        {
            // currentEnd and currentStart are the end and start of element i; nextEnd and nextStart
            // are the end and start of element i + 1.
            var currentEnd = sketchElements[i].EndPoint;
            var currentStart = sketchElements[i].StartPoint;
            var nextEnd = sketchElements[i + 1].EndPoint;
            var nextStart = sketchElements[i + 1].StartPoint;

            // Endpoint matching here uses a fixed 1e-3, which is looser than the 1e-5 default used
            // by the polygon and sequence checks.
            var tolerance = 1e-3;

            // A pair is linked if any endpoint of element i meets any endpoint of element i + 1.
            // If none meet, the chain is broken and the method stops here.
            if (!currentEnd.Is(nextStart, tolerance) && !currentEnd.Is(nextEnd, tolerance) && !currentStart.Is(nextStart, tolerance) &&
                !currentStart.Is(nextEnd, tolerance))
            {
                return false;
            }

            // The first element is oriented only once, based on its contact with the second. It is
            // inverted when its end meets neither end of the second, which means only its start
            // touches.
            if (i == 0)
            {
                var reverseFirst = !currentEnd.Is(nextStart, tolerance) && !currentEnd.Is(nextEnd, tolerance);

                processedElements.Add(reverseFirst ? sketchElements[i].Invert() : sketchElements[i]);
            }

            // The next element is inverted when its start meets neither endpoint of element i as
            // given in the input. For example, with A (0,0)->(1,0) and B (2,0)->(1,0), A is kept
            // and B becomes (1,0)->(2,0).
            var reverseSecond = !nextStart.Is(currentStart, tolerance) && !nextStart.Is(currentEnd, tolerance);

            // Each iteration adds only element i + 1, so a successful run returns exactly as many
            // elements as it received.
            processedElements.Add(reverseSecond ? sketchElements[i + 1].Invert() : sketchElements[i + 1]);
        }


        return true;
    }

    /// <summary>
    ///     Calculates the axis-aligned bounding box that encloses all specified points.
    /// </summary>
    /// <param name="points">An enumerable collection of Point2D instances representing the points to enclose. Cannot be null.</param>
    /// <returns>
    ///     A Rectangle2D instance representing the minimum axis-aligned rectangle that contains all provided points.
    /// </returns>
    public static Rectangle2D AxisAlignedBoundingBox(this IEnumerable<Point2D> points)
    {
        return Point2D.AxisAlignedBoundingBox(points);
    }

    /// <summary>
    ///     Calculates the orientated bounding box that encloses the specified collection of two-dimensional points.
    /// </summary>
    /// <param name="points">The collection of Point2D instances for which to compute the bounding box. Can contain repeated or collinear points.</param>
    /// <returns>
    ///     A Rectangle2D instance representing the minimal orientated bounding box that contains all specified points.
    /// </returns>
    public static Rectangle2D OrientatedBoundingBox(this IEnumerable<Point2D> points)
    {
        return Point2D.OrientatedBoundingBox(points);
    }

    /// <summary>
    ///     Determines whether the bounding rectangle of the specified collection of points fits within the target
    ///     rectangle.
    /// </summary>
    /// <param name="points">The collection of two-dimensional points to evaluate. Cannot be null.</param>
    /// <param name="maxCuboid">
    ///     The target rectangle to check for containment of the points' orientated bounding box. Must not
    ///     be null.
    /// </param>
    /// <returns>
    ///     true if the orientated bounding box of the points fits within the specified rectangle; otherwise, false.
    /// </returns>
    public static bool CanFitWithinRectangle(this IEnumerable<Point2D> points, Rectangle2D maxCuboid)
    {
        return Point2D.CanFitWithinRectangle(maxCuboid, points);
    }

    /// <summary>
    ///     Determines whether the specified collection of points fits within the bounds of the given 2D rectangle.
    /// </summary>
    /// <param name="points">An enumerable collection of Point2D instances to be tested for containment within the target rectangle.</param>
    /// <param name="maxCuboid">The Rectangle2D instance representing the maximum allowed bounding area for the points.</param>
    /// <param name="orientatedBoundingBox">
    ///     When this method returns, contains the orientated bounding box of the provided points if they fit within the
    ///     specified rectangle; otherwise, is set to null.
    /// </param>
    /// <returns>
    ///     true if the orientated bounding box of the points fits entirely within the specified rectangle; otherwise, false.
    /// </returns>
    public static bool CanFitWithinRectangle(this IEnumerable<Point2D> points, Rectangle2D maxCuboid,
        out Rectangle2D orientatedBoundingBox)
    {
        return Point2D.CanFitWithinRectangle(maxCuboid, out orientatedBoundingBox, points);
    }

    /// <summary>
    ///     Determines whether the specified collection of 2D points forms a valid polygon and outputs an error message if
    ///     the polygon is invalid.
    /// </summary>
    /// <remarks>
    ///     The method checks for conditions such as duplicate vertices, a minimum of three distinct points, and
    ///     whether all points are collinear. If the collection meets all criteria for a valid polygon, the output error
    ///     string
    ///     will be empty.
    /// </remarks>
    /// <param name="points">The collection of Point2D instances representing the vertices to evaluate. Must contain at least three points.</param>
    /// <param name="error">
    ///     When this method returns, contains an error message describing why the points do not form a valid
    ///     polygon, or an empty string if the polygon is valid.
    /// </param>
    /// <param name="tolerance">
    ///     The maximum allowed distance between points to consider them as duplicates. Must be non-negative; defaults to 1e-5.
    /// </param>
    /// <returns>
    ///     true if the points form a valid polygon; otherwise, false.
    /// </returns>
    public static bool FormsValidPolygon(this IEnumerable<Point2D> points, out string error, double tolerance = 1e-5)
    {
        return Polygon2D.FormsValidPolygon(out error, tolerance, points.ToArray());
    }
}
