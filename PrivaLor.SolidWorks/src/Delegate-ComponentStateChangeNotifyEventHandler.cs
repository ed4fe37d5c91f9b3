/*
 * Declares a callback type that receives the component wrapper, a name, and its old and new
 * suppression states.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void ComponentStateChangeNotifyEventHandler(AssemblyComponent component, string name,
		swComponentSuppressionState_e oldState, swComponentSuppressionState_e newState);
}
