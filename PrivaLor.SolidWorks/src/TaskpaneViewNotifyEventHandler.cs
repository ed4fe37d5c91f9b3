/*
 * Parameterless callback type for a task pane view notification; it returns nothing.
 */
namespace PrivaLor.SolidWorks
{
    public delegate void TaskpaneViewNotifyEventHandler();
}
