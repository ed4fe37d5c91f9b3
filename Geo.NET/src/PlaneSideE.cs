/*
 * Which side of a plane something lies on, relative to the plane's normal, or on the plane.
 */
namespace Geo.NET;

public enum PlaneSideE
{
    Normal,
    OppositeNormal,
    OnPlane
}
