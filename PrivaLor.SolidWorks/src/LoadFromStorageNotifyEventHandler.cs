/*
 * Parameterless callback type for the load-from-storage notification; it returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void LoadFromStorageNotifyEventHandler();
}
