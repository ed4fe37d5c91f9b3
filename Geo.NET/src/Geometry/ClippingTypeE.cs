/*
 * Three internal clipping modes: clip, combine and subtract.
 */
namespace Geo.NET.Geometry;

internal enum ClippingTypeE
{
    Clip,
    Combine,
    Subtract,
}
