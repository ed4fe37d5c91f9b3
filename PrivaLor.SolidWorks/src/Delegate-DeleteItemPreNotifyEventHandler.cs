/*
 * Declares a callback type that returns bool and takes an entity type and an item name.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate bool DeleteItemPreNotifyEventHandler(swNotifyEntityType_e entityType, string itemName);
}
