/*
 * Parameterless callback type for the new-selection post notification; it returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void NewSelectionPostNotifyEventHandler();
}
