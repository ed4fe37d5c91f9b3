/*
 * Holds one fillet item (an edge, face or loop) in its typed wrapper and exposes the raw COM
 * object, so the fillet data methods can accept any of the three through IFilletItem.
 */
using System;
using SldWks = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
	class FilletItem<T, TResult> : IFilletItem
		where TResult : SolidWorksObject<T>
	{
		public FilletItem(T filletItem) => Item = filletItem.CreateInstance<T, TResult>();

		public TResult Item { get; }

		public FilletItemTypeE FilletItemType
		{
			get
			{
				// The kind comes from the generic argument, not the runtime object. Any other T
				// throws here on read, not at construction.
				if (typeof(T) == typeof(SldWks.Edge))
					return FilletItemTypeE.Edge;
				else if (typeof(T) == typeof(SldWks.Face) || typeof(T) == typeof(SldWks.Face2))
					return FilletItemTypeE.Face;
				else if (typeof(T) == typeof(SldWks.Loop) || typeof(T) == typeof(SldWks.Loop2))
					return FilletItemTypeE.Loop;
				else
					throw new ArgumentOutOfRangeException(nameof(T), $"{nameof(T)} is not a valid fillet item type");
			}
		}

		public object GetCOMObject() => Item.COMObject;

		public TWrapper? GetItem<TWrapper>() where TWrapper : class => Item as TWrapper;
	}
}
