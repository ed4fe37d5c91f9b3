/*
 * Two implicit values: Polyline is zero and ArcOrCircle is one.
 */
namespace PrivaLor.SolidWorks
{
    public enum PolylineTypeE
    {
        Polyline,
        ArcOrCircle
    }
}
