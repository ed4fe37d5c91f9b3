/*
 * Sketch dimension filter: Any is 0, 2D is 1, 3D is 2.
 */
namespace PrivaLor.SolidWorks
{
    public enum ModelSketchTypeE
    {
        Any = 0,
        is2D = 1,
        is3D = 2
    }
}
