/*
 * Declares a callback type that gets a notify entity type and an item name.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void AddItemNotifyEventHandler(swNotifyEntityType_e entityType, string itemName);
}
