using System;
using System.Collections.Generic;
using System.Linq;
using Geo.NET.Shapes;

namespace Geo.NET.Geometry;

/// <summary>
///     Provides extension methods for working with 3D geometric primitives, including conversion, continuity checks, and
///     geometric operations on collections of points and sketch elements.
/// </summary>
/// <remarks>
///     The methods in this class enable addition of convenient 3D geometry utilities to collections implementing
///     IEnumerable&lt;double&gt;, IEnumerable&lt;Point3D&gt;, and related sketch element interfaces. These extensions
///     facilitate conversion of double value sequences to Point3D or Vector3D, computation of centroids, creation of
///     bounding boxes, and validation of continuity or polygon structure within geometric data. All methods are static and
///     intended for use with standard collection types.
/// </remarks>
public static class Geometry3DExtensions
{
    /// <summary>
    ///     Converts a collection of double values to a 3D point.
    /// </summary>
    /// <param name="collection">An enumerable collection of double values representing the components of the point.</param>
    /// <returns>
    ///     A Point3D instance constructed from the provided collection values.
    /// </returns>
    public static Point3D ToPoint3D(this IEnumerable<double> collection)
    {
        // The input is materialised into an array before FromArray reads it, so a deferred query
        // runs only once.
        return Point3D.FromArray(collection.ToArray());
    }

    /// <summary>
    ///     Converts a collection of double values to a 3D vector.
    /// </summary>
    /// <param name="collection">An enumerable sequence of double values representing the vector components. Cannot be null.</param>
    /// <returns>
    ///     A Vector3D instance constructed from the provided double values.
    /// </returns>
    public static Vector3D ToVector3D(this IEnumerable<double> collection)
    {
        return Vector3D.FromArray(collection.ToArray());
    }

    /// <summary>
    ///     Calculates the geometric centroid of a collection of three-dimensional points.
    /// </summary>
    /// <param name="points">A sequence of Point3D instances representing the points for which to determine the centroid.</param>
    /// <returns>
    ///     A Point3D instance representing the centroid of the specified points.
    /// </returns>
    public static Point3D Centroid(this IEnumerable<Point3D> points)
    {
        return Point3D.Centroid(points.ToArray());
    }

    /// <summary>
    ///     Attempts to process a collection of 3D continuous sketch elements to ensure they form a continuous path.
    /// </summary>
    /// <remarks>
    ///     If a discontinuity is detected between consecutive elements, the method returns false and the output list
    ///     holds only the elements processed before the discontinuity. This method may invert elements to maintain
    ///     continuity.
    /// </remarks>
    /// <param name="elements">The collection of 3D continuous sketch elements to be validated and processed for continuity. Cannot be null.</param>
    /// <param name="processedElements">
    ///     When the method returns true, contains the list of processed 3D continuous sketch elements with continuity ensured.
    ///     If the method returns false, this list holds the elements processed so far.
    /// </param>
    /// <returns>
    ///     true if the input elements are continuous after processing; otherwise, false.
    /// </returns>
    public static bool TryGetContinuousSketchElements(this IEnumerable<IContinuousSketchElement3D> elements,
        out List<IContinuousSketchElement3D> processedElements)
    {
        if (elements == null)
        {
            throw new ArgumentNullException(nameof(elements));
        }

        // Snapshot of the input, so indexed access is possible and every pair is tested against
        // the same data.
        var sketchElements = elements.ToList();

        if (sketchElements.Count < 1)
        {
            throw new
                ArgumentException("A continuous sketch line must have at least one sketch element",
                    nameof(elements));
        }

        // With one element there is no pair to link, so it is returned as is and no inversion
        // happens.
        if (sketchElements.Count == 1)
        {
            processedElements = elements.ToList();
            return true;
        }

        // Created before the loop so that on a false return the caller still receives the prefix
        // that was already chained.
        processedElements =
            new List<IContinuousSketchElement3D>();

        for (var i = 0; i < sketchElements.Count - 1; i++)
        {
            // currentEnd and currentStart are the end and start of element i; nextEnd and nextStart
            // are the end and start of element i + 1.
            var currentEnd = sketchElements[i].EndPoint;
            var currentStart = sketchElements[i].StartPoint;
            var nextEnd = sketchElements[i + 1].EndPoint;
            var nextStart = sketchElements[i + 1].StartPoint;

            // A fixed 1e-3 is used for joining segments; it is independent of the 1e-5 default
            // used elsewhere in these helpers.
            var tolerance = 1e-3;

            // Neighbours count as connected when any of the four endpoint pairings coincide.
            // Otherwise there is a gap and the method returns false.
            if (!currentEnd.Is(nextStart, tolerance) && !currentEnd.Is(nextEnd, tolerance) && !currentStart.Is(nextStart, tolerance) &&
                !currentStart.Is(nextEnd, tolerance))
            {
                return false;
            }

            // Only on the first pair is element i itself added. It is inverted when its end
            // touches neither endpoint of the next element, because then its start is the shared
            // point.
            if (i == 0)
            {
                var reverseFirst = !currentEnd.Is(nextStart, tolerance) && !currentEnd.Is(nextEnd, tolerance);

                processedElements.Add(reverseFirst ? sketchElements[i].Invert() : sketchElements[i]);
            }

            // The next element is flipped when its start touches neither endpoint of element i as
            // originally given. For example, with A (0,0,0)->(0,0,1) and B (0,0,2)->(0,0,1), B is
            // added as (0,0,1)->(0,0,2).
            var reverseSecond = !nextStart.Is(currentStart, tolerance) && !nextStart.Is(currentEnd, tolerance);

            // One element is added per iteration after the first, so on success the output count
            // equals the input count.
            processedElements.Add(reverseSecond ? sketchElements[i + 1].Invert() : sketchElements[i + 1]);
        }


        return true;
    }

    /// <summary>
    ///     Calculates the axis-aligned bounding box that encloses all specified three-dimensional points.
    /// </summary>
    /// <param name="points">An enumerable collection of Point3D objects representing the points to be enclosed. Cannot be null.</param>
    /// <returns>
    ///     A Cuboid instance representing the minimal axis-aligned bounding box containing all provided points.
    /// </returns>
    public static Cuboid AxisAlignedBoundingBox(this IEnumerable<Point3D> points)
    {
        return Point3D.AxisAlignedBoundingBox(points);
    }

    /// <summary>
    ///     Computes the orientated bounding box (OBB) that tightly encloses the specified collection of three-dimensional
    ///     points.
    /// </summary>
    /// <remarks>
    ///     The returned cuboid is oriented to minimize its volume and does not generally align with the coordinate
    ///     axes. This method is useful for applications such as spatial partitioning, collision detection, or geometric
    ///     analysis where a minimal, rotation-aware enclosing box is required.
    /// </remarks>
    /// <param name="points">An enumerable collection of Point3D instances representing the points from which to calculate the orientated bounding box.</param>
    /// <returns>
    ///     A Cuboid instance representing the minimal orientated bounding box that contains all provided points.
    /// </returns>
    public static Cuboid OrientatedBoundingBox(this IEnumerable<Point3D> points)
    {
        return Point3D.OrientatedBoundingBox(points);
    }

    /// <summary>
    ///     Determines whether the bounding cuboid of the specified points fits within the bounds of the provided target
    ///     cuboid.
    /// </summary>
    /// <param name="points">
    ///     An enumerable collection of Point3D instances representing the points to be tested for containment. Cannot be null.
    /// </param>
    /// <param name="maxCuboid">The target Cuboid used as the maximum allowable bounding box for the points.</param>
    /// <returns>
    ///     true if the orientated bounding box of the points fits entirely within the specified target cuboid; otherwise,
    ///     false.
    /// </returns>
    public static bool CanFitWithinCuboid(this IEnumerable<Point3D> points, Cuboid maxCuboid)
    {
        return Point3D.CanFitWithinCuboid(maxCuboid, points);
    }

    /// <summary>
    ///     Determines whether the orientated bounding box of the specified points fits entirely within the provided target
    ///     cuboid.
    /// </summary>
    /// <param name="points">An enumerable collection of Point3D instances for which to compute the orientated bounding box.</param>
    /// <param name="maxCuboid">
    ///     The Cuboid to test for containment of the points’ orientated bounding box. Must not be null.
    /// </param>
    /// <param name="orientatedBoundingBox">
    ///     When this method returns, contains the orientated bounding box of the points if the box fits
    ///     within maxCuboid; otherwise, may contain a partial or default value.
    /// </param>
    /// <returns>
    ///     true if the orientated bounding box of the points fits entirely within maxCuboid; otherwise, false.
    /// </returns>
    public static bool CanFitWithinCuboid(this IEnumerable<Point3D> points, Cuboid maxCuboid,
        out Cuboid orientatedBoundingBox)
    {
        return Point3D.CanFitWithinCuboid(maxCuboid, out orientatedBoundingBox, points);
    }

    /// <summary>
    ///     Determines whether the specified collection of points forms a valid polygon.
    /// </summary>
    /// <remarks>
    ///     A polygon is considered invalid if any two consecutive points are identical within the specified
    ///     tolerance, if all points are collinear, or if fewer than three points are provided.
    /// </remarks>
    /// <param name="points">An enumerable collection of Point3D instances representing the vertices to evaluate. Must contain at least three points.</param>
    /// <param name="error">
    ///     When the method returns, contains a message describing why the points do not form a valid polygon, or an empty
    ///     string if the points form a valid polygon.
    /// </param>
    /// <param name="tolerance">
    ///     The maximum allowed distance between points to consider them as duplicates. Must be non-negative. Defaults to 1e-5.
    /// </param>
    /// <returns>
    ///     true if the points form a valid polygon; otherwise, false.
    /// </returns>
    public static bool FormsValidPolygon(this IEnumerable<Point3D> points, out string error, double tolerance = 1e-5)
    {
        return Polygon3D.FormsValidPolygon(points, out error, tolerance);
    }
}
