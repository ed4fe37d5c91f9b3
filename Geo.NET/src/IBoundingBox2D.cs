/*
 * Declares two Rectangle2D-returning box methods and a fit test against a given rectangle, with
 * one overload also outputting a rectangle.
 */
using Geo.NET.Shapes;
using Geo.NET.Geometry;

namespace Geo.NET;

public interface IBoundingBox2D
{
    Rectangle2D AxisAlignedBoundingBox();

    Rectangle2D OrientatedBoundingBox();

    bool CanFitWithinRectangle(Rectangle2D maxRectangle);

    bool CanFitWithinRectangle(Rectangle2D maxRectangle, out Rectangle2D orientatedBoundingBox);
}
