/*
 * The contract shared by three-dimensional sketch elements: rotation, movement, scaling,
 * coordinate-system transformation and an on-plane test, each operation returning an
 * ISketchElement3D. The JSON attributes on the interface let System.Text.Json serialize any value
 * typed as ISketchElement3D with a type discriminator string. On reading, that string chooses
 * which of the eight listed concrete types to build. A new implementation must get its own
 * attribute line before it can round-trip through this interface.
 */
using System.Text.Json.Serialization;
using Geo.NET.Geometry;
using Geo.NET.Units;

namespace Geo.NET
{
    // Put a json type descriminator on the interface. You have to pass the type in and the string that writes in the json
    [JsonDerivedType(typeof(Arc3D), "Geo.NET.Geometry.Arc3D, Geo.NET Core")]
    [JsonDerivedType(typeof(Circle3D), "Geo.NET.Geometry.Circle3D, Geo.NET Core")]
    [JsonDerivedType(typeof(ContinuousSketchLine3D), "Geo.NET.Geometry.ContinuousSketchLine3D, Geo.NET Core")]
    [JsonDerivedType(typeof(Helix), "Geo.NET.Geometry.Helix, Geo.NET Core")]
    [JsonDerivedType(typeof(Line3D), "Geo.NET.Geometry.Line3D, Geo.NET Core")]
    [JsonDerivedType(typeof(Point3D), "Geo.NET.Geometry.Point3D, Geo.NET Core")]
    [JsonDerivedType(typeof(Polygon3D), "Geo.NET.Geometry.Polygon3D, Geo.NET Core")]
    [JsonDerivedType(typeof(PolyLine3D), "Geo.NET.Geometry.PolyLine3D, Geo.NET Core")]
    public interface ISketchElement3D : IElement
    {
        /// <summary>
        /// With no origin given, rotation uses default(Point3D). With no direction given, it uses
        /// CounterClockwise.
        /// </summary>
        ISketchElement3D Rotate(
            Angle angle, Vector3D rotationAxis, Point3D origin = default,
            RotationDirectionE direction = RotationDirectionE.CounterClockwise);
        ISketchElement3D Move(Vector3D vector);
        ISketchElement3D Scale(double scalar);
        ISketchElement3D Transform(CoordinateSystem3D coordinateSystem);
        /// <summary>
        /// The tolerance defaults to 1e-05.
        /// </summary>
        bool IsOnPlane(Plane plane, double tolerance = 1e-05);
    }
}
