/*
 * Pre-selection callback that gets the selection type and returns a bool to its caller.
 */
using SwConst = SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public delegate bool UserSelectionPreNotifyEventHandler(SwConst.swSelectType_e selectionType);
}
