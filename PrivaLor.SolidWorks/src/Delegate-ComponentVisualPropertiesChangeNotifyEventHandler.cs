/*
 * Declares a void callback type that receives a single AssemblyComponent wrapper.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void ComponentVisualPropertiesChangeNotifyEventHandler(AssemblyComponent component);
}
