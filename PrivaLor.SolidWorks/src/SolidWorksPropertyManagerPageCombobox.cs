/*
 * Wraps a PropertyManager page combo box, passing each property and method straight through to the
 * interop object that the SolidWorksObject base holds in _baseObject. Enum-typed members convert
 * to and from the int the interop object stores. Control exposes the same object through the
 * general control wrapper, which covers the settings every control shares.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;
    using System.Linq;

    public class SolidWorksPropertyManagerPageCombobox : SolidWorksObject<PropertyManagerPageCombobox>
    {
        public SolidWorksPropertyManagerPageCombobox(IPropertyManagerPageCombobox combobox) : base((PropertyManagerPageCombobox)combobox) { }
        public SolidWorksPropertyManagerPageCombobox(PropertyManagerPageCombobox combobox) : base(combobox) { }

        /// <summary>
        /// A new control wrapper is built on every access, around the same COM object cast to the
        /// control interface. Settings changed through it apply to this combo box.
        /// </summary>
        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        #region Properties
        public short CurrentSelection
        {
            get => _baseObject.CurrentSelection;
            set => _baseObject.CurrentSelection = value;
        }

        public string EditText
        {
            get => _baseObject.EditText;
            set => _baseObject.EditText = value;
        }

        public short Height
        {
            get => _baseObject.Height;
            set => _baseObject.Height = value;
        }

        public swPropMgrPageComboBoxStyle_e Style
        {
            get => (swPropMgrPageComboBoxStyle_e)_baseObject.Style;
            set => _baseObject.Style = (int)value;
        }
        #endregion

        #region Methods
        public string GetItemText(short index) => _baseObject.get_ItemText(index);
        /// <summary>
        /// The sequence is copied to an array before the interop call, so a null sequence makes
        /// ToArray throw ArgumentNullException.
        /// </summary>
        public void AddItems(System.Collections.Generic.IEnumerable<string> items) => _baseObject.AddItems(items.ToArray());
        public void Clear() => _baseObject.Clear();
        public short DeleteItem(short index) => _baseObject.DeleteItem(index);
        public short InsertItem(short position, string text) => _baseObject.InsertItem(position, text);
        #endregion
    }
}
