/*
 * Parameterless callback type for the user-selection post notification; it returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void UserSelectionPostNotifyEventHandler();
}
