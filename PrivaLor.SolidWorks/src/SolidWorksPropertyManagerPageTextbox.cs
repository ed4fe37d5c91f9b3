/*
 * Wraps a text box on a property manager page, forwarding its height and text and converting its
 * style between the typed enum and the integer the COM box stores.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPageTextbox : SolidWorksObject<PropertyManagerPageTextbox>
	{
		public SolidWorksPropertyManagerPageTextbox(IPropertyManagerPageTextbox textbox) : base((PropertyManagerPageTextbox)textbox) { }

		public SolidWorksPropertyManagerPageTextbox(PropertyManagerPageTextbox textbox) : base(textbox) { }


		/// <summary>
		/// Builds a new wrapper on every read, over the same COM object cast to the generic control
		/// interface.
		/// </summary>
		public SolidWorksPropertyManagerPageControl Control { get => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject); }

		public short Height { get => _baseObject.Height; set => _baseObject.Height = value; }
		public string Text { get => _baseObject.Text; set => _baseObject.Text = value; }
		public swPropMgrPageTextBoxStyle_e Style { get => (swPropMgrPageTextBoxStyle_e)_baseObject.Style; set => _baseObject.Style = (int)value; }
	}
}
