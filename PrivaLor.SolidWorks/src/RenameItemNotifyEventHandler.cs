/*
 * Rename callback that passes the entity type together with the old and new names.
 */
using SwConst = SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public delegate void RenameItemNotifyEventHandler(SwConst.swNotifyEntityType_e entityType, string oldName,string newName);
}
