/*
 * Declares a parameterless callback type with a void return and no payload.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void ActiveWindowChangedNotifyEventHandler();
}
