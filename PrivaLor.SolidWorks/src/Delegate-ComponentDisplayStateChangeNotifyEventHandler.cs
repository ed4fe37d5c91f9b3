/*
 * Declares a callback type that receives one AssemblyComponent wrapper and returns nothing.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void ComponentDisplayStateChangeNotifyEventHandler(AssemblyComponent component);
}
