/*
 * Parameterless callback type for the save-to-storage notification; it returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void SaveToStorageNotifyEventHandler();
}
