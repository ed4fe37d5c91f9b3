/*
 * Wraps a PropertyManager page list box, forwarding each member to the interop object. Unlike the
 * combo box wrapper, it also reports the item count and which items are selected.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;
    using System.Collections.Generic;
    using System.Linq;

    public class SolidWorksPropertyManagerPageListbox : SolidWorksObject<PropertyManagerPageListbox>
    {
        public SolidWorksPropertyManagerPageListbox(IPropertyManagerPageListbox listbox) : base((PropertyManagerPageListbox)listbox) { }
        public SolidWorksPropertyManagerPageListbox(PropertyManagerPageListbox listbox) : base(listbox) { }

        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        #region Properties
        public short CurrentSelection
        {
            get => _baseObject.CurrentSelection;
            set => _baseObject.CurrentSelection = value;
        }

        public short Height
        {
            get => _baseObject.Height;
            set => _baseObject.Height = value;
        }

        public int ItemCount => _baseObject.ItemCount;

        public swPropMgrPageListBoxStyle_e Style
        {
            get => (swPropMgrPageListBoxStyle_e)_baseObject.Style;
            set => _baseObject.Style = (int)value;
        }
        #endregion

        #region Methods
        public string GetItemText(short index) => _baseObject.get_ItemText(index);

        /// <summary>
        /// Copies the sequence to an array and hands it to the params overload, which passes it to
        /// the interop call. A string array argument binds directly to the params overload.
        /// </summary>
        public void AddItems(System.Collections.Generic.IEnumerable<string> items) => AddItems(items.ToArray());

        public void AddItems(params string[] items) => _baseObject.AddItems(items);

        public void Clear() => _baseObject.Clear();

        public short DeleteItem(short index) => _baseObject.DeleteItem(index);

        /// <summary>
        /// The interop result is treated as an array and turned into a List of short by
        /// Helpers.GetArrayAsList. If the result is not an array, the as cast passes null to that
        /// helper.
        /// </summary>
        public List<short> GetSelectedItems() => Helpers.GetArrayAsList<short>(_baseObject.GetSelectedItems() as System.Array);

        public int GetSelectedItemsCount() => _baseObject.GetSelectedItemsCount();

        public short InsertItem(short position, string text) => _baseObject.InsertItem(position, text);
        #endregion
    }
}
