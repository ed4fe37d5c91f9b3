using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Geo.NET.Geometry;
using Geo.NET.Helpers;
using Geo.NET.Units;

namespace Geo.NET.Shapes
{
  /// <summary>
  /// A rectangle on a 2D surface
  /// </summary>
  [DataContract]
  public class Rectangle2D : IElement2D<Rectangle2D, Cuboid>, IElement, IEquatable<IElement>, IEncloses2D, IIntersectionWith2D
  {
    /// <summary>
    /// The coordinate system of this rectangle with X and Y axis
    /// The Z axis is assumed to be the same direction as the global Z axis
    /// </summary>
    [DataMember(Name = "CoordinateSystem")] private readonly CoordinateSystem2D _coordinateSystem;

    /// <summary>
    /// The extremity of this rectangle, aka the point with the highest tangible distance from
    /// the origin of the coordinate system
    /// </summary>
    [DataMember(Name = "Extremity")] private readonly Point2D _extremity;

    /// <summary>
    /// Ctor for deserializer
    /// </summary>
    private Rectangle2D()
    {
    }

    /// <summary>
    /// Constructs a 2D rectangle using a single extremity relative to the global coordinate axis
    /// </summary>
    /// <param name="extremity"></param>
    public Rectangle2D(Point2D extremity) : this(CoordinateSystem2D.Global, extremity)
    {
    }

    /// <summary>
    /// Default Ctor
    /// </summary>
    /// <param name="coordinateSystem"></param>
    /// <param name="extremity"></param>
    [JsonConstructor]
    public Rectangle2D(CoordinateSystem2D coordinateSystem, Point2D extremity)
    {
      // Zero is allowed in either component, so a degenerate rectangle such as Empty is valid. The
      // extremity is checked before the coordinate system is null-checked.
      if (extremity.X < 0 || extremity.Y < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(extremity), "extremity must have a positive X and Y");
      }

      _coordinateSystem = coordinateSystem ?? throw new ArgumentNullException(nameof(coordinateSystem));
      _extremity = extremity;
    }

    /// <summary>
    /// Overload with extremity components
    /// </summary>
    /// <param name="deltaX"></param>
    /// <param name="deltaY"></param>
    public Rectangle2D(double deltaX, double deltaY) : this(new Point2D(deltaX, deltaY))
    {
    }

    /// <summary>
    /// The coordinate system of this rectangle
    /// </summary>
    public CoordinateSystem2D CoordinateSystem => _coordinateSystem;

    /// <summary>
    /// The extremity point of this rectangle relative to its coordinate system
    /// </summary>
    public Point2D Extremity => _extremity;

    /// <summary>
    /// The transformed extremity of this rectangle to global (can be different from the coordinate system unless
    /// it is a global flat rectangle)
    /// </summary>
    [JsonIgnore]
    public Point2D TransformedExtremity => Extremity.Transform(CoordinateSystem);

    /// <summary>
    /// The delta X of this rectangle
    /// </summary>
    [JsonIgnore]
    public double DeltaX => Extremity.X;

    /// <summary>
    /// The delta Y of this rectangle
    /// </summary>
    [JsonIgnore]
    public double DeltaY => Extremity.Y;

    /// <summary>
    /// The deltas, ordered
    /// </summary>
    private List<double> OrderedDeltas => new List<double>(){DeltaX, DeltaY}.OrderByDescending(d => d).ToList();

    /// <summary>
    /// The longest side of this rectangle
    /// </summary>
    [JsonIgnore]
    public double Length => OrderedDeltas[0];

    /// <summary>
    /// The shortest side of this rectangle
    /// </summary>
    [JsonIgnore]
    public double Width => OrderedDeltas[1];

    /// <summary>
    /// The area of this rectangle
    /// </summary>
    [JsonIgnore]
    public double Area => DeltaX * DeltaY;

    /// <summary>
    /// Gets the center of this rectangle given it's coordinate system
    /// </summary>
    /// <returns></returns>
    public Point2D Center()
    {
      // This is the midpoint of the diagonal from the origin to the global extremity. Example: on
      // global axes, extremity (4, 2) gives center (2, 1).
      return new Line2D(CoordinateSystem.Origin, TransformedExtremity).MidPoint();
    }

    /// <summary>
    /// Gets the global lower left of this rectangle, which is simply the origin of it's coordinate system
    /// </summary>
    /// <returns></returns>
    public Point2D LowerLeft()
    {
      return CoordinateSystem.Origin;
    }

    /// <summary>
    /// Gets the global upper right of this rectangle, which is simply the transformed extremity
    /// </summary>
    /// <returns></returns>
    public Point2D UpperRight()
    {
      return TransformedExtremity;
    }

    /// <summary>
    /// Gets the global upper left point of this rectangle
    /// </summary>
    /// <returns></returns>
    public Point2D UpperLeft()
    {
      // The local corner (0, Y) is carried into global coordinates, so it follows any rotation or
      // move of the axes.
      return new Point2D(0, Extremity.Y).Transform(CoordinateSystem);
    }

    /// <summary>
    /// Gets the global lower right of this rectangle
    /// </summary>
    /// <returns></returns>
    public Point2D LowerRight()
    {
      // Same as UpperLeft, using the local corner (X, 0).
      return new Point2D(Extremity.X, 0).Transform(CoordinateSystem);
    }

    /// <summary>
    /// Returns a new rectangle that is rotated around a rotation center with a direction provided
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="rotationCenter"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    public Rectangle2D Rotate(Angle angle, Point2D rotationCenter = default(Point2D), RotationDirectionE direction = RotationDirectionE.CounterClockwise)
    {
      // Only the coordinate system turns. The extremity stays in local coordinates, so the size is
      // unchanged.
      return new Rectangle2D(CoordinateSystem.Rotate(angle, rotationCenter, direction), Extremity);
    }

    /// <summary>
    /// Returns a new Rectangle that has been moved by a vector
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public Rectangle2D Move(Vector2D vector)
    {
      // Only the origin shifts. The local extremity, and with it the size and orientation, stay
      // the same.
      return new Rectangle2D(CoordinateSystem.Move(vector), Extremity);
    }

    /// <summary>
    /// Returns a new rectangle that has been scaled by a given scalar
    /// </summary>
    /// <param name="scalar"></param>
    /// <param name="scaleCenter"></param>
    /// <returns></returns>
    public Rectangle2D Scale(double scalar, Point2D scaleCenter = default(Point2D))
    {
      // The extremity is scaled in global coordinates and then expressed again in the scaled
      // coordinate system, because scaling about any center other than the origin also moves the
      // origin. Example: on global axes, extremity (4, 2) scaled by 2 about the global origin
      // gives extremity (8, 4).
      var newExtremity = TransformedExtremity.Scale(scalar, scaleCenter);
      var newCoordinateSystem = CoordinateSystem.Scale(scalar, scaleCenter);
      var newCoordinateSystemPlane = newCoordinateSystem.ToCoordinateSystem3D().FrontPlane;
      // Reading the global point in the new system's front plane yields its local coordinates. If
      // the point is not found in that plane within tolerance 0.001, an exception is thrown.
      if (!newCoordinateSystemPlane.TryGetInPlaneContext(newExtremity.ToPoint3D(), out var extremity,tolerance:0.001))
      {
        throw new Exception("Unknown error");
      }
      return new Rectangle2D(newCoordinateSystem, extremity);
    }

    /// <summary>
    /// Gets a rectangle 2D that has been offset by a distance
    /// </summary>
    /// <param name="distance"></param>
    /// <returns></returns>
    public Rectangle2D Offset(double distance)
    {
      // Transforming the local point (-distance, -distance) and subtracting the origin gives that
      // offset as a global vector, so the shift follows the rectangle's own axes even when they
      // are rotated. Example: extremity (4, 2) with distance 1 moves the origin one unit back
      // along each local axis and gives extremity (6, 4).
      var deltaMovementVector = new Point2D(-distance, -distance).Transform(CoordinateSystem) -
                                CoordinateSystem.Origin;
      // A negative distance shrinks both sides by twice its size. Once a side would drop below 0
      // the constructor throws; for example, distance -1.5 with DeltaY 2 gives -1.
      return new Rectangle2D(CoordinateSystem.Move(deltaMovementVector),
        new Point2D(DeltaX + 2 * distance, DeltaY + 2 * distance));
    }

    /// <summary>
    /// Returns a Rectangle2D that has been transformed from Global Coordinates to the provided Coordinate System
    /// That is, the local coordinate system of the returned element is the provided coordinate system
    /// </summary>
    /// <param name="coordinateSystem"></param>
    /// <returns></returns>
    public Rectangle2D Transform(CoordinateSystem2D coordinateSystem)
    {
      return coordinateSystem.Transform(this);
    }

    /// <summary>
    /// Gets a rectangle that has been moved to have it's center be equal to a provided point
    /// </summary>
    /// <param name="centerPoint"></param>
    /// <returns></returns>
    public Rectangle2D MoveToCenterPoint(Point2D centerPoint)
    {
      var center = Center();
      // This is a pure translation, and so are the corner-based moves below: each takes the vector
      // from the current corner to the target.
      var vector = center.VectorTo(centerPoint);
      return Move(vector);
    }

    /// <summary>
    /// Returns this rectangle moved such that the top left point is equal to the provided point
    /// </summary>
    /// <param name="topLeftPoint"></param>
    /// <returns></returns>
    public Rectangle2D MoveToTopLeftPoint(Point2D topLeftPoint)
    {
      return Move(UpperLeft().VectorTo(topLeftPoint));
    }

    /// <summary>
    /// Returns this rectangle moved such that the top right point is equal to the provided point
    /// </summary>
    /// <param name="topRightPoint"></param>
    /// <returns></returns>
    public Rectangle2D MoveToTopRightPoint(Point2D topRightPoint)
    {
      return Move(UpperRight().VectorTo(topRightPoint));
    }

    /// <summary>
    /// Returns this rectangle moved such that the bottom left point is equal to the provided point
    /// </summary>
    /// <param name="bottomLeftPoint"></param>
    /// <returns></returns>
    public Rectangle2D MoveToBottomLeftPoint(Point2D bottomLeftPoint)
    {
      return Move(LowerLeft().VectorTo(bottomLeftPoint));
    }

    /// <summary>
    /// Returns this rectangle moved such that the bottom right point is equal to the provided point
    /// </summary>
    /// <param name="bottomRightPoint"></param>
    /// <returns></returns>
    public Rectangle2D MoveToBottomRightPoint(Point2D bottomRightPoint)
    {
      return Move(LowerRight().VectorTo(bottomRightPoint));
    }

    /// <summary>
    /// Returns this rectangle as a polygon
    /// </summary>
    /// <returns></returns>
    public Polygon2D AsPolygon()
    {
      // Corners are listed in walking order so that consecutive vertices form the four sides.
      // Every containment, overlap, intersection and closest-point query below runs on this
      // polygon.
      return new Polygon2D(LowerLeft(), UpperLeft(), UpperRight(), LowerRight());
    }

    /// <summary>
    /// Gets a 3D Quad given a plane
    /// </summary>
    /// <param name="plane"></param>
    /// <returns></returns>
    public Cuboid GetOnPlane(Plane plane)
    {
      return plane.GetOnPlane(this);
    }

    /// <summary>
    /// Gets a cuboid with a given Z height
    /// </summary>
    /// <param name="z"></param>
    /// <returns></returns>
    public Cuboid ToCuboid(double z)
    {
      // The 3D system keeps the 2D origin and axes. z is passed as the third component of the
      // extremity.
      var cuboidCoordinateSystem = CoordinateSystem3D.CreateFromXY(CoordinateSystem.Origin.ToPoint3D(),
        CoordinateSystem.XAxis.ToVector3D(), CoordinateSystem.YAxis.ToVector3D());
      return new Cuboid(cuboidCoordinateSystem, Extremity.ToPoint3D(z));
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided point
    /// </summary>
    /// <param name="point"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(Point2D point, bool includeEdges = false, double tolerance = 1e-05)
    {
      // Edges are excluded by default for Encloses, while the Overlaps methods include them by
      // default.
      return AsPolygon().Encloses(point, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided Arc2D
    /// </summary>
    /// <param name="arc"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(Arc2D arc, bool includeEdges = false, double tolerance = 1e-05)
    {
      return AsPolygon().Encloses(arc, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided circle
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(Circle2D circle, bool includeEdges = false, double tolerance = 1e-05)
    {
      return AsPolygon().Encloses(circle, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided line
    /// </summary>
    /// <param name="line"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(Line2D line, bool includeEdges = false, double tolerance = 1e-05)
    {
      return AsPolygon().Encloses(line, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided polyline
    /// </summary>
    /// <param name="polyline"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(PolyLine2D polyline, bool includeEdges = false, double tolerance = 1e-05)
    {
      return AsPolygon().Encloses(polyline, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided polygon 
    /// </summary>
    /// <param name="polygon"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(Polygon2D polygon, bool includeEdges = false, double tolerance = 1e-05)
    {
      return AsPolygon().Encloses(polygon, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle encloses a provided rectangle
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Encloses(Rectangle2D rectangle, bool includeEdges = false, double tolerance = 1e-05)
    {
      return AsPolygon().Encloses(rectangle, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle overlaps a provided line
    /// </summary>
    /// <param name="line"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Overlaps(Line2D line, bool includeEdges = true, double tolerance = 1e-05)
    {
      return AsPolygon().Overlaps(line, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle overlaps a provided arc
    /// </summary>
    /// <param name="arc"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Overlaps(Arc2D arc, bool includeEdges = true, double tolerance = 1e-05)
    {
      return AsPolygon().Overlaps(arc, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle overlaps a provided circle
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Overlaps(Circle2D circle, bool includeEdges = true, double tolerance = 1e-05)
    {
      return AsPolygon().Overlaps(circle, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle overlaps a provided polyline
    /// </summary>
    /// <param name="polyline"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Overlaps(PolyLine2D polyline, bool includeEdges = true, double tolerance = 1e-05)
    {
      return AsPolygon().Overlaps(polyline, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle overlaps a provided polygon 
    /// </summary>
    /// <param name="polygon"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Overlaps(Polygon2D polygon, bool includeEdges = true, double tolerance = 1e-05)
    {
      // The test runs from the polygon's side with this rectangle passed back in.
      // Rectangle-to-rectangle overlap also ends here after the other rectangle is converted.
      return polygon.Overlaps(this, includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle overlaps a provided rectangle
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="includeEdges"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool Overlaps(Rectangle2D rectangle, bool includeEdges = true, double tolerance = 1e-05)
    {
      return Overlaps(rectangle.AsPolygon(), includeEdges, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with a line
    /// </summary>
    /// <param name="line"></param>
    /// <param name="infinite"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool HasIntersectionWith(Line2D line, bool infinite, double tolerance = 1e-05)
    {
      return AsPolygon().HasIntersectionWith(line, infinite, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with a line, and calculates the intersection points
    /// </summary>
    /// <param name="line"></param>
    /// <param name="infinite"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(Line2D line, bool infinite, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      return AsPolygon().IntersectionWith(line, infinite, out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with an arc, and calculates the intersection points
    /// </summary>
    /// <param name="arc"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(Arc2D arc, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      return AsPolygon().IntersectionWith(arc, out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with a circle, and calculates the intersection points
    /// </summary>
    /// <param name="circle"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(Circle2D circle, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      return AsPolygon().IntersectionWith(circle, out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with a polygon, and calculates the intersection points
    /// </summary>
    /// <param name="polygon"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(Polygon2D polygon, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      return AsPolygon().IntersectionWith(polygon, out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with a polyline, and calculates the intersection points
    /// </summary>
    /// <param name="polyLine"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(PolyLine2D polyLine, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      return AsPolygon().IntersectionWith(polyLine, out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with a continuous sketch line, and calculates the intersection points
    /// </summary>
    /// <param name="continuousSketchLine"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(ContinuousSketchLine2D continuousSketchLine, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      return AsPolygon().IntersectionWith(continuousSketchLine, out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns true if this rectangle has an intersection with another rectangle, and calculates the intersection points
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="intersectionPoints"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    public bool IntersectionWith(Rectangle2D rectangle, out List<Point2D> intersectionPoints, double tolerance = 1e-05)
    {
      // Both rectangles become polygons, so the points come from a polygon-to-polygon
      // intersection.
      return AsPolygon().IntersectionWith(rectangle.AsPolygon(), out intersectionPoints, tolerance);
    }

    /// <summary>
    /// Returns the closest point on the element to a given point
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Point2D ClosestPointOnElement(Point2D point)
    {
      return AsPolygon().ClosestPointOnElement(point);
    }

    /// <summary>
    /// Equals against any element
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    bool IEquatable<IElement>.Equals(IElement other)
    {
      return other is Rectangle2D rectangle && Equals(rectangle);
    }

    /// <summary>
    /// Equals
    /// </summary>
    /// <param name="other"></param>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(Rectangle2D other)
    {
      // Tolerance 0 requires both the coordinate system and the extremity to match exactly.
      return Is(other, 0);
    }

    /// <summary>
    /// Is against any element
    /// </summary>
    /// <param name="other"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    bool IElement.Is(IElement other, double tolerance)
    {
      return other is Rectangle2D rectangle && Is(rectangle, tolerance);
    }

    /// <summary>
    /// Is
    /// </summary>
    /// <param name="other"></param>
    /// <param name="tolerance"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public bool Is(Rectangle2D other, double tolerance = 1e-05)
    {
      if (tolerance < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(tolerance), tolerance, "Expected a tolerance greater than or equal to 0");
      }

      if (other is null)
      {
        return false;
      }

      // This compares how the rectangle is described, not the region it covers. Take extremity (4,
      // 2) on global axes and extremity (2, 4) on axes turned a quarter rotation counterclockwise
      // with origin (4, 0). Both cover the same four corners, yet they are not equal.
      return CoordinateSystem.Is(other.CoordinateSystem, tolerance) && Extremity.Is(other.Extremity, tolerance);
    }

    /// <summary>
    ///   Default equals
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
      return obj is Rectangle2D rectangle && Equals(rectangle);
    }

    /// <summary>
    /// Default Hash Code
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      unchecked
      {
        var hash = 17;
        // The hash uses the same two parts that Is compares.
        hash = hash * 23 + CoordinateSystem.GetHashCode();
        hash = hash * 23 + Extremity.GetHashCode();
        return hash;
      }
    }

    /// <summary>
    ///   Default ==
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <returns></returns>
    public static bool operator ==(Rectangle2D first, Rectangle2D second)
    {
      if (first is null && second is null)
      {
        return true;
      }

      if (first is null)
      {
        return false;
      }

      // A null right-hand side reaches Is, which returns false.
      return first.Equals(second);
    }

    /// <summary>
    ///   Default !=
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <returns></returns>
    public static bool operator !=(Rectangle2D first, Rectangle2D second)
    {
      return !(first == second);
    }

    /// <summary>
    ///   Overrides + to move
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Rectangle2D operator +(Rectangle2D rectangle, Vector2D vector)
    {
      return rectangle.Move(vector);
    }

    /// <summary>
    ///   Overrides - to move
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Rectangle2D operator -(Rectangle2D rectangle, Vector2D vector)
    {
      return rectangle.Move(-vector);
    }

    /// <summary>
    ///   Overrides * to scale
    /// </summary>
    /// <param name="scalar"></param>
    /// <param name="rectangle"></param>
    /// <returns></returns>
    public static Rectangle2D operator *(double scalar, Rectangle2D rectangle)
    {
      return rectangle.Scale(scalar);
    }

    /// <summary>
    ///   Overrides * to scale
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="scalar"></param>
    /// <returns></returns>
    public static Rectangle2D operator *(Rectangle2D rectangle, double scalar)
    {
      return rectangle.Scale(scalar);
    }

    /// <summary>
    ///   Overrides / to scale
    /// </summary>
    /// <param name="rectangle"></param>
    /// <param name="scalar"></param>
    /// <returns></returns>
    public static Rectangle2D operator /(Rectangle2D rectangle, double scalar)
    {
      // A scalar of 0 turns into 1.0 / 0, which is positive infinity, before it reaches Scale.
      return rectangle.Scale(1.0 / scalar);
    }

    /// <summary>
    /// To String
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return $"Coordinate System: {CoordinateSystem}, Extremity: {Extremity}";
    }

    /// <summary>
    /// An empty rectangle at the global origin
    /// </summary>
    public static Rectangle2D Empty => new Rectangle2D(Point2D.Origin);

    /// <summary>
    /// Returns the Axis Aligned Bounding Box of a group of rectangles 
    /// </summary>
    /// <param name="rectangles"></param>
    /// <returns></returns>
    public static Rectangle2D AxisAlignedBoundingBox(params Rectangle2D[] rectangles)
    {
      // This collects the four corners of every rectangle. A null array throws
      // ArgumentNullException from SelectMany.
      var points = rectangles.SelectMany(o => o.AsPolygon().Vertices).ToList();
      return new PolyLine2D(points).AxisAlignedBoundingBox();
    }

    /// <summary>
    /// Returns the Axis Aligned Bounding Box of a group of rectangles 
    /// </summary>
    /// <param name="rectangles"></param>
    /// <returns></returns>
    public static Rectangle2D AxisAlignedBoundingBox(IEnumerable<Rectangle2D> rectangles)
    {
      return AxisAlignedBoundingBox(rectangles.ToArray());
    }

    /// <summary>
    /// Returns the Orientated Bounding Box of a group of rectangles 
    /// </summary>
    /// <param name="rectangles"></param>
    /// <returns></returns>
    public static Rectangle2D OrientatedBoundingBox(params Rectangle2D[] rectangles)
    {
      // The corners are collected the same way as for the axis-aligned box; only the fitting of
      // the box differs.
      var points = rectangles.SelectMany(o => o.AsPolygon().Vertices).ToList();
      return new PolyLine2D(points).OrientatedBoundingBox();
    }

    /// <summary>
    /// Returns the Orientated Bounding Box of a group of rectangles 
    /// </summary>
    /// <param name="rectangles"></param>
    /// <returns></returns>
    public static Rectangle2D OrientatedBoundingBox(IEnumerable<Rectangle2D> rectangles)
    {
      return OrientatedBoundingBox(rectangles.ToArray());
    }
  }
}
