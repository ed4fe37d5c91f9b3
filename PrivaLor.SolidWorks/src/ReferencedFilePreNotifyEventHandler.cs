/*
 * Callback that gets a referenced file path and its status. The alias uses global:: because inside
 * this namespace a bare SolidWorks would resolve to PrivaLor.SolidWorks.
 */
namespace PrivaLor.SolidWorks
{
    using SWConst = global::SolidWorks.Interop.swconst;

    public delegate void ReferencedFilePreNotifyEventHandler(string filePath, SWConst.swReferencedFileStatus_e fileStatus);
}
