using System;
using System.Collections.Generic;
using Geo.NET.Geometry;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Geo.NET;

/// <summary>
/// Represents a 2D sketch element, which is a primitive geometric entity like point, line, arc, or polygon. Provides methods to rotate, move, and scale.
/// </summary>
[JsonDerivedType(typeof(Point2D), typeDiscriminator: "Geo.NET.Geometry.Point2D, Geo.NET Core")]
[JsonDerivedType(typeof(Line2D), typeDiscriminator: "Geo.NET.Geometry.Line2D, Geo.NET Core")]
[JsonDerivedType(typeof(Arc2D), typeDiscriminator: "Geo.NET.Geometry.Arc2D, Geo.NET Core")]
[JsonDerivedType(typeof(Circle2D), typeDiscriminator: "Geo.NET.Geometry.Circle2D, Geo.NET Core")]
[JsonDerivedType(typeof(PolyLine2D), typeDiscriminator: "Geo.NET.Geometry.PolyLine2D, Geo.NET Core")]
[JsonDerivedType(typeof(Polygon2D), typeDiscriminator: "Geo.NET.Geometry.Polygon2D, Geo.NET Core")]
[JsonDerivedType(typeof(ContinuousSketchLine2D), typeDiscriminator: "Geo.NET.Geometry.ContinuousSketchLine2D, Geo.NET Core")]
public interface ISketchElement2D : IElement, IEquatable<IElement>
{
    /// <summary>
    /// Rotate a sketch element around a Center at a certain Angle clockwise or counter-clockwise.
    /// </summary>
    /// <param name="rotationCenter">The point where the rotation is going to be performed.</param>
    /// <param name="direction">Rotation direction. Counter Clockwise by default.</param>
    public ISketchElement2D Rotate(Units.Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise);

    /// <summary>
    /// Move a sketch element in a given direction and distance
    /// </summary>
    public ISketchElement2D Move(Vector2D vector);

    /// <summary>
    /// Scale a sketch element in a given direction and scale
    /// </summary>
    public ISketchElement2D Scale(double scalar, Point2D scaleCenter = default);

    /// <summary>
    /// Get a list of the key points of a sketch element
    /// </summary>
    public List<Point2D> GetVertices();

    /// <summary>
    /// Switch a 2D sketch element to a 3D object in a given plane
    /// </summary>
    public ISketchElement3D GetOnPlane(Plane plane);

    /// <summary>
    /// Rotation, Translation and Scale a 2D polygon to a new plane
    /// </summary>
    public ISketchElement2D Transform(CoordinateSystem2D coordinateSystem);
}
