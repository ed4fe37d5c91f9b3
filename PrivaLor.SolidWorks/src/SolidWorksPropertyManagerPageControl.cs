/*
 * Wraps the interface that every PropertyManager page control shares. Position, size, colours,
 * visibility and tooltips pass straight to the interop object, and colours are converted through
 * ColorExtension in both directions. ControlType works out the concrete kind by testing the
 * wrapped object against each specific control interface. The As methods use the same tests to
 * return a typed wrapper, or null when the object is not of that kind. The typed wrappers' Control
 * properties lead back here, so code can move between the general and the specific view of one
 * control.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;
    using System.Drawing;

    public class SolidWorksPropertyManagerPageControl : SolidWorksObject<PropertyManagerPageControl>
    {
        /// <summary>
        /// The interface overload casts explicitly to the class type the base stores, so an object
        /// that does not support it fails at that cast.
        /// </summary>
        public SolidWorksPropertyManagerPageControl(IPropertyManagerPageControl propertyManagerPageControl) : base((PropertyManagerPageControl)propertyManagerPageControl) { }

        public SolidWorksPropertyManagerPageControl(PropertyManagerPageControl propertyManagerPageControl) : base(propertyManagerPageControl) { }

        #region Properties
        /// <summary>
        /// The getter turns the interop colour value into a Color and the setter turns a Color
        /// back, both through ColorExtension.
        /// </summary>
        public Color BackgroundColour
        {
            get => ColorExtension.FromColorRef(_baseObject.BackgroundColor);
            set => _baseObject.BackgroundColor = value.ToColorRef();
        }

        public bool Enabled 
        {
            get => _baseObject.Enabled;
            set => _baseObject.Enabled = value;
        }

        public short Left
        {
            get => _baseObject.Left;
            set => _baseObject.Left = value;
        }

        /// <summary>
        /// The enum is stored as a plain int on the interop object, so the getter's cast returns
        /// whatever value is held, even one the enum does not name.
        /// </summary>
        public swPropMgrPageControlOnResizeOptions_e OptionsForResize
        {
            get => (swPropMgrPageControlOnResizeOptions_e)_baseObject.OptionsForResize;
            set => _baseObject.OptionsForResize = (int)value;
        }

        public Color TextColour
        {
            get => ColorExtension.FromColorRef(_baseObject.TextColor);
            set => _baseObject.TextColor = value.ToColorRef();
        }

        public string Tip
        {
            get => _baseObject.Tip;
            set => _baseObject.Tip = value;
        }

        public short Top
        {
            get => _baseObject.Top;
            set => _baseObject.Top = value;
        }

        public bool Visible
        {
            get => _baseObject.Visible;
            set => _baseObject.Visible = value;
        }

        public short Width
        {
            get => _baseObject.Width;
            set => _baseObject.Width = value;
        }

        /// <summary>
        /// The tests run in the listed order and the first interface the object supports decides
        /// the result. An object that matches none of them yields swControlType_Unknown.
        /// </summary>
        public swPropertyManagerPageControlType_e ControlType
        {
            get
            {
                if (_baseObject is IPropertyManagerPageLabel) return swPropertyManagerPageControlType_e.swControlType_Label;
                if (_baseObject is IPropertyManagerPageCheckbox) return swPropertyManagerPageControlType_e.swControlType_Checkbox;
                if (_baseObject is IPropertyManagerPageButton) return swPropertyManagerPageControlType_e.swControlType_Button;
                if (_baseObject is IPropertyManagerPageOption) return swPropertyManagerPageControlType_e.swControlType_Option;
                if (_baseObject is IPropertyManagerPageTextbox) return swPropertyManagerPageControlType_e.swControlType_Textbox;
                if (_baseObject is IPropertyManagerPageListbox) return swPropertyManagerPageControlType_e.swControlType_Listbox;
                if (_baseObject is IPropertyManagerPageCombobox) return swPropertyManagerPageControlType_e.swControlType_Combobox;
                if (_baseObject is IPropertyManagerPageNumberbox) return swPropertyManagerPageControlType_e.swControlType_Numberbox;
                if (_baseObject is IPropertyManagerPageSelectionbox) return swPropertyManagerPageControlType_e.swControlType_Selectionbox;
                if (_baseObject is IPropertyManagerPageActiveX) return swPropertyManagerPageControlType_e.swControlType_ActiveX;
                // A bitmap button can report two kinds: IsCheckable selects the checkable
                // bitmap-button type, otherwise the plain bitmap-button type is returned.
                if (_baseObject is IPropertyManagerPageBitmapButton button) return button.IsCheckable ? swPropertyManagerPageControlType_e.swControlType_CheckableBitmapButton : swPropertyManagerPageControlType_e.swControlType_BitmapButton;
                if (_baseObject is IPropertyManagerPageSlider) return swPropertyManagerPageControlType_e.swControlType_Slider;
                if (_baseObject is IPropertyManagerPageBitmap) return swPropertyManagerPageControlType_e.swControlType_Bitmap;
                if (_baseObject is IPropertyManagerPageWindowFromHandle) return swPropertyManagerPageControlType_e.swControlType_WindowFromHandle;
                return swPropertyManagerPageControlType_e.swControlType_Unknown;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each As method returns null instead of throwing when the object is not of the requested
        /// kind. It builds a fresh wrapper on every successful call, so two calls return different
        /// wrapper instances around the same object.
        /// </summary>
        public SolidWorksPropertyManagerPageLabel AsLabel()
        {
            if (!(_baseObject is IPropertyManagerPageLabel label)) return null;
            else return new SolidWorksPropertyManagerPageLabel(label);
        }

        public SolidWorksPropertyManagerPageCheckbox AsCheckbox()
        {
            if (!(_baseObject is IPropertyManagerPageCheckbox checkbox)) return null;
            else return new SolidWorksPropertyManagerPageCheckbox(checkbox);
        }

        public SolidWorksPropertyManagerPageButton AsButton()
        {
            if (!(_baseObject is IPropertyManagerPageButton button)) return null;
            else return new SolidWorksPropertyManagerPageButton(button);
        }

        public SolidWorksPropertyManagerPageOption AsOption()
        {
            if (!(_baseObject is IPropertyManagerPageOption option)) return null;
            else return new SolidWorksPropertyManagerPageOption(option);
        }

        public SolidWorksPropertyManagerPageTextbox AsTextbox()
        {
            if (!(_baseObject is IPropertyManagerPageTextbox textbox)) return null;
            else return new SolidWorksPropertyManagerPageTextbox(textbox);
        }

        public SolidWorksPropertyManagerPageListbox AsListbox()
        {
            if (!(_baseObject is IPropertyManagerPageListbox listbox)) return null;
            else return new SolidWorksPropertyManagerPageListbox(listbox);
        }

        public SolidWorksPropertyManagerPageCombobox AsCombobox()
        {
            if (!(_baseObject is IPropertyManagerPageCombobox combobox)) return null;
            else return new SolidWorksPropertyManagerPageCombobox(combobox);
        }

        public SolidWorksPropertyManagerPageNumberbox AsNumberbox()
        {
            if (!(_baseObject is IPropertyManagerPageNumberbox numberbox)) return null;
            else return new SolidWorksPropertyManagerPageNumberbox(numberbox);
        }

        public SolidWorksPropertyManagerPageSelectionbox AsSelectionbox()
        {
            if (!(_baseObject is IPropertyManagerPageSelectionbox selectionbox)) return null;
            else return new SolidWorksPropertyManagerPageSelectionbox(selectionbox);
        }

        public SolidWorksPropertyManagerPageActiveX AsActiveX()
        {
            if (!(_baseObject is IPropertyManagerPageActiveX activeX)) return null;
            else return new SolidWorksPropertyManagerPageActiveX(activeX);
        }

        /// <summary>
        /// Unlike the other As methods, this test is against the PropertyManagerPageBitmapButton
        /// class rather than an interface, and the matched object is passed on as that class.
        /// </summary>
        public SolidWorksPropertyManagerPageBitmapButton AsBitmapButton()
        {
            if (!(_baseObject is PropertyManagerPageBitmapButton bitmapButton)) return null;
            else return new SolidWorksPropertyManagerPageBitmapButton(bitmapButton);
        }

        public SolidWorksPropertyManagerPageSlider AsSlider()
        {
            if (!(_baseObject is IPropertyManagerPageSlider slider)) return null;
            else return new SolidWorksPropertyManagerPageSlider(slider);
        }

        public SolidWorksPropertyManagerPageBitmap AsBitmap()
        {
            if (!(_baseObject is IPropertyManagerPageBitmap bitmap)) return null;
            else return new SolidWorksPropertyManagerPageBitmap(bitmap);
        }

        public SolidWorksPropertyManagerPageWindowFromHandle AsWindowFromHandle()
        {
            if (!(_baseObject is IPropertyManagerPageWindowFromHandle window)) return null;
            else return new SolidWorksPropertyManagerPageWindowFromHandle(window);
        }

        /// <summary>
        /// When the interop call returns no group, the result is null rather than a wrapper around
        /// null.
        /// </summary>
        public SolidWorksPropertyManagerPageGroup GetGroupBox()
        {
            PropertyManagerPageGroup group = _baseObject.GetGroupBox();
            return group != null ? new SolidWorksPropertyManagerPageGroup(group) : null;
        }

        /// <summary>
        /// Both file paths go to the interop call unchanged, and its bool result is returned as is.
        /// </summary>
        public bool SetPictureLabelByName(string colourBitmapFilePath, string maskBitmapFilePath) => _baseObject.SetPictureLabelByName(colourBitmapFilePath, maskBitmapFilePath);

        /// <summary>
        /// The enum is passed as its int value.
        /// </summary>
        public bool SetStandardPictureLabel(swControlBitmapLabelType_e pictureLabel) => _baseObject.SetStandardPictureLabel((int)pictureLabel);

        public void ShowBubbleTooltip(string title, string message, string bitmapFilePath) => _baseObject.ShowBubbleTooltip(title, message, bitmapFilePath);
        #endregion
    }
}
