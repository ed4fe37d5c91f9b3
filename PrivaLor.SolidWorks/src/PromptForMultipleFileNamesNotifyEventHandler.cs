/*
 * Multi-file form of the name prompt callback, with the same direction and cause but a list of
 * suggested files; it returns a bool.
 */
using System.Collections.Generic;
using SwConst = SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public delegate bool PromptForMultipleFileNamesNotifyEventHandler(PromptForFilenameNotifyOpenOrSaveE openOrSave, List<SuggestedFileInfo> suggestedFiles, SwConst.swPrompForFilenameCause_e cause);
}
