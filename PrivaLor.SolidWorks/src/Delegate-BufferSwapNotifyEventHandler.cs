/*
 * Declares a parameterless void callback type that carries no data to handlers.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void BufferSwapNotifyEventHandler();
}
