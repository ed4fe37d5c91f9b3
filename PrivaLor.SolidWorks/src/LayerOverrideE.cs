/*
 * Bit flags, so overrides combine: Colour | Width gives 5.
 */
namespace PrivaLor.SolidWorks
{
    [System.Flags]
    public enum LayerOverrideE
    {
        Colour = 1,
        Style = 2,
        Width = 4
    }
}
