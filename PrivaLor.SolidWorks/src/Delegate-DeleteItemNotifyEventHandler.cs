/*
 * Declares a void callback type that gets an entity type and an item name.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void DeleteItemNotifyEventHandler(swNotifyEntityType_e entityType, string itemName);
}
