/*
 * Declares a parameterless void callback type that passes no arguments to handlers.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void GraphicsRenderPostNotifyEventHandler();
}
