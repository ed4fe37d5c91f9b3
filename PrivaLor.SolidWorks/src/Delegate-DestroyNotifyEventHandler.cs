/*
 * Declares a callback type that receives one destroy notify type value and returns nothing.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void DestroyNotifyEventHandler(swDestroyNotifyType_e destroyType);
}
