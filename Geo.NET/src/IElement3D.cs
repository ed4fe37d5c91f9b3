/*
 * Three-dimensional element contract whose move, scale and transform operations return the generic
 * type T3D.
 */
using Geo.NET.Geometry;

namespace Geo.NET;

public interface IElement3D<T3D> : IElement
{
    T3D Move(Vector3D vector);
    T3D Scale(double scalar);
    T3D Transform(CoordinateSystem3D coordinateSystem);
}
