// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the swcommands interop.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Interop.swcommands
{
    public enum swCommands_e
    {
    }
}
