/*
 * Wraps a selection box on a property manager page and links its entries to the model's selection.
 * Each box entry maps through GetSelectionIndex to an index the ModelSelectionManager understands,
 * and the GetSelectedItem(s) methods use those indices to fetch the selected objects, either raw
 * or already wrapped. The other members forward to the COM box, casting style, colour and filter
 * enums to integers.
 */
using System.Linq;
using System.Collections.Generic;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPageSelectionbox : SolidWorksObject<PropertyManagerPageSelectionbox>
	{
		public SolidWorksPropertyManagerPageSelectionbox(IPropertyManagerPageSelectionbox selectionbox) : base((PropertyManagerPageSelectionbox)selectionbox) { }

		public SolidWorksPropertyManagerPageSelectionbox(PropertyManagerPageSelectionbox selectionbox) : base(selectionbox) { }


		/// <summary>
		/// Returns a fresh wrapper over the same COM object, cast to the generic control interface,
		/// on every read.
		/// </summary>
		public SolidWorksPropertyManagerPageControl Control { get => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject); }

		public bool AllowMultipleSelectOfSameEntity { get => _baseObject.AllowMultipleSelectOfSameEntity; set => _baseObject.AllowMultipleSelectOfSameEntity = value; }
		public bool AllowSelectInMultipleBoxes { get => _baseObject.AllowSelectInMultipleBoxes; set => _baseObject.AllowSelectInMultipleBoxes = value; }
		/// <summary>
		/// The getter returns null when no callout is attached; the setter hands the wrapped COM
		/// callout to the box.
		/// </summary>
		public ModelCallout Callout { get { var callout = _baseObject.Callout; return callout == null ? null : new ModelCallout(callout); } set => _baseObject.Callout = value.COMObject; }
		public int CurrentSelection { get => _baseObject.CurrentSelection; set => _baseObject.CurrentSelection = value; }
		public short Height { get => _baseObject.Height; set => _baseObject.Height = value; }
		public int ItemCount { get => _baseObject.ItemCount; }
		public int Mark { get => _baseObject.Mark; set => _baseObject.Mark = value; }
		public bool SingleEntityOnly { get => _baseObject.SingleEntityOnly; set => _baseObject.SingleEntityOnly = value; }
		public swPropMgrPageSelectionBoxStyle_e Style { get => (swPropMgrPageSelectionBoxStyle_e)_baseObject.Style; set => _baseObject.Style = (int)value; }


		public string GetItemText(short index) => _baseObject.get_ItemText(index);
		/// <summary>
		/// Converts a position within this box into the selection index that ModelSelectionManager
		/// looks up.
		/// </summary>
		public int GetSelectionIndex(int index) => _baseObject.get_SelectionIndex(index);

		public T GetSelectedItem<T>(int index, ModelSelectionManager selectionManager) where T : class
		{
			// Two-step lookup: the box position becomes a selection index, which the manager
			// resolves with -1 as its second argument, the same value every lookup in this class
			// passes.
			var selectionIndex = GetSelectionIndex(index);
			return selectionManager.GetSelectedItem<T>(selectionIndex, -1);
		}

		public TResult GetSelectedItem<T, TResult>(int index, ModelSelectionManager selectionManager) where T : class where TResult : SolidWorksObject<T>
		{
			var selectionIndex = GetSelectionIndex(index);
			return selectionManager.GetSelectedItem<T, TResult>(selectionIndex, -1);
		}

		public List<int> GetAllSelectionIndices()
		{
			var indices = new List<int>();
			// ItemCount is read from the COM box on each pass; an empty box gives an empty list,
			// and the list keeps the box's order, so entry i belongs to box item i.
			for (int i = 0; i < ItemCount; i++)
				indices.Add(GetSelectionIndex(i));
			return indices;
		}

		public List<T> GetSelectedItems<T>(ModelSelectionManager selectionManager) where T : class
		{
			var indices = GetAllSelectionIndices();
			return selectionManager.GetSelectedItems<T>(indices, -1);
		}

		public List<TResult> GetSelectedItems<T, TResult>(ModelSelectionManager selectionManager) where T : class where TResult : SolidWorksObject<T>
		{
			var indices = GetAllSelectionIndices();
			return selectionManager.GetSelectedItems<T, TResult>(indices, -1);
		}

		/// <summary>
		/// Returns the box's own selected entries as short positions, converted from the COM array
		/// through Helpers, not the selection indices used above.
		/// </summary>
		public List<short> GetSelectedItems() => Helpers.GetArrayAsList<short>(_baseObject.GetSelectedItems() as System.Array);
		public int GetSelectedItemsCount() => _baseObject.GetSelectedItemsCount();
		public bool GetSelectionFocus() => _baseObject.GetSelectionFocus();
		public bool SetCalloutLabel(string label) => _baseObject.SetCalloutLabel(label);
		public bool SetSelectedItem(short index, bool selected) => _baseObject.SetSelectedItem(index, selected);
		public bool SetSelectionColour(bool special, swUserPreferenceIntegerValue_e colour) => _baseObject.SetSelectionColor(special, (int)colour);
		public void SetSelectionFilters(IEnumerable<swSelectType_e> filters) => _baseObject.SetSelectionFilters(filters.Select(f => (int)f).ToArray());
		/// <summary>
		/// Lets callers list filters inline; it copies them to a list and defers to the IEnumerable
		/// overload, which casts each to int before handing the array to the box.
		/// </summary>
		public void SetSelectionFilters(params swSelectType_e[] filters) => SetSelectionFilters(filters.ToList());
		public void SetSelectionFocus() => _baseObject.SetSelectionFocus();
	}
}
