/*
 * Rotation sense, with explicit values so that a cast to int gives -1 for Clockwise and +1 for
 * CounterClockwise.
 */
namespace Geo.NET;

public enum RotationDirectionE
{
    Clockwise = -1,
    CounterClockwise = 1
}
