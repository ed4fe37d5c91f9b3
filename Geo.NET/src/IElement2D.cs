/*
 * Extends IElement with transforms whose results are typed T2D, plus GetOnPlane returning T3D;
 * rotation defaults to counterclockwise about the default point.
 */
using System;
using Geo.NET.Geometry;
using Geo.NET.Units;

namespace Geo.NET;

public interface IElement2D<T2D, T3D> : IElement, IEquatable<IElement>
{
    T3D GetOnPlane(Plane plane);

    T2D Move(Vector2D vector);

    T2D Rotate(Angle angle, Point2D rotationCenter = default, RotationDirectionE direction = RotationDirectionE.CounterClockwise);

    T2D Scale(double scalar, Point2D scaleCenter = default);

    T2D Transform(CoordinateSystem2D coordinateSystem);
}
