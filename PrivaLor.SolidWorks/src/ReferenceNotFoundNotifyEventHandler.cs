/*
 * Callback that gets the path of a reference that was not found; it returns a bool.
 */
namespace PrivaLor.SolidWorks
{
    public delegate bool ReferenceNotFoundNotifyEventHandler(string filePath);
}
