/*
 * Which side of a line something lies on, including on the line itself.
 */
namespace Geo.NET;

public enum LineSideE
{
    OnLine,
    Left,
    Right,
}
