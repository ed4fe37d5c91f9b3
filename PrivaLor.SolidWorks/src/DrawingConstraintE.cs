/*
 * Lists the drawing constraint choices, numbered from zero through three.
 */
namespace PrivaLor.SolidWorks
{
    public enum DrawingConstraintE
    {
        None = 0,
        FixedEndPoints = 1,
        MergedEndPoints = 2,
        MergeAndFixEndPoints = 3
    }
}
