/*
 * Defines the single-file name prompt callback, which gets the open-or-save direction, one
 * suggested file and the cause, and returns a bool. Save is zero and Open is one.
 */
using SwConst = SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public delegate bool PromptForFilenameNotifyEventHandler(PromptForFilenameNotifyOpenOrSaveE openOrSave, SuggestedFileInfo suggestedFile, SwConst.swPrompForFilenameCause_e cause);
    public enum PromptForFilenameNotifyOpenOrSaveE
    {
        Save,
        Open
    }
}
