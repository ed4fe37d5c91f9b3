/*
 * Wraps a PropertyManager page label. Caption, height and style pass straight to the interop
 * object. The formatting methods read or set bold, italic, underline, font and colours over a
 * character range given by startChar and endChar. Each Get/Set pair maps onto the interop object's
 * indexed get_ and set_ accessors with the same range arguments, converting colours through
 * ColorExtension and enums through their int values.
 */
namespace PrivaLor.SolidWorks
{
    using global::SolidWorks.Interop.sldworks;
    using global::SolidWorks.Interop.swconst;
    using System.Drawing;

    public class SolidWorksPropertyManagerPageLabel : SolidWorksObject<PropertyManagerPageLabel>
    {
        public SolidWorksPropertyManagerPageLabel(IPropertyManagerPageLabel label) : base((PropertyManagerPageLabel)label) { }
        public SolidWorksPropertyManagerPageLabel(PropertyManagerPageLabel label) : base(label) { }

        /// <summary>
        /// A new general control wrapper around the same COM object is made on each access.
        /// </summary>
        public SolidWorksPropertyManagerPageControl Control => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject);

        #region Properties
        public string Caption
        {
            get => _baseObject.Caption;
            set => _baseObject.Caption = value;
        }

        public short Height 
        {
            get => _baseObject.Height;
            set => _baseObject.Height = value;
        }

        public swPropMgrPageLabelStyle_e Style
        {
            get => (swPropMgrPageLabelStyle_e)_baseObject.Style;
            set => _baseObject.Style = (int)value;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The range bounds are shorts and reach the interop accessor unchanged. This wrapper does
        /// no bounds checking, so out-of-range values are left to the interop call.
        /// </summary>
        public bool GetBold(short startChar, short endChar) => _baseObject.get_Bold(startChar, endChar);

        public void SetBold(short startChar, short endChar, bool bold) => _baseObject.set_Bold(startChar, endChar, bold);

        public Color GetCharacterBackgroundColour(short startChar, short endChar) => ColorExtension.FromColorRef(_baseObject.get_CharacterBackgroundColor(startChar, endChar));

        public void SetCharacterBackgroundColour(short startChar, short endChar, Color colour) => _baseObject.set_CharacterBackgroundColor(startChar, endChar, colour.ToColorRef());

        public Color GetCharacterColour(short startChar, short endChar) => ColorExtension.FromColorRef(_baseObject.get_CharacterColor(startChar, endChar));

        public void SetCharacterColour(short startChar, short endChar, Color colour) => _baseObject.set_CharacterColor(startChar, endChar, colour.ToColorRef());

        public string GetFont(short startChar, short endChar) => _baseObject.get_Font(startChar, endChar);

        public void SetFont(short startChar, short endChar, string fontName) => _baseObject.set_Font(startChar, endChar, fontName);

        public bool GetItalic(short startChar, short endChar) => _baseObject.get_Italic(startChar, endChar);

        public void SetItalic(short startChar, short endChar, bool italic) => _baseObject.set_Italic(startChar, endChar, italic);

        /// <summary>
        /// The int from the interop object is cast to the enum without checking, so an unnamed
        /// value passes through as is.
        /// </summary>
        public swPropMgrPageLabelUnderlineStyle_e GetUnderline(short startChar, short endChar) => (swPropMgrPageLabelUnderlineStyle_e)_baseObject.get_Underline(startChar, endChar);

        public void SetUnderline(short startChar, short endChar, swPropMgrPageLabelUnderlineStyle_e underlineStyle) => _baseObject.set_Underline(startChar, endChar, (int)underlineStyle);
        #endregion
    }
}
