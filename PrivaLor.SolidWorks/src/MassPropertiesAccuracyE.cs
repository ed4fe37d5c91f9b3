/*
 * Three mass property accuracy levels, numbered implicitly: AsIs 0, Default 1, Maximum 2.
 */
namespace PrivaLor.SolidWorks
{
    public enum MassPropertiesAccuracyE
    {
        AsIs,
        Default,
        Maximum
    }
}
