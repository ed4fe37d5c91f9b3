/*
 * Declares a parameterless callback type that returns nothing to its caller.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void DrawingRegenPostNotifyEventHandler();
}
