/*
 * A single read-only Length, inherited by both the 2D and 3D length-bearing sketch element
 * interfaces.
 */
namespace Geo.NET;

public interface ISketchElementWithLength
{
    double Length { get; }
}
