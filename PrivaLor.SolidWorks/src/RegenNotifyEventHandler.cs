/*
 * Parameterless regeneration callback that returns a bool to its caller.
 */
namespace PrivaLor.SolidWorks
{
    public delegate bool RegenNotifyEventHandler();
}
