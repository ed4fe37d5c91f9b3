/*
 * Wraps an option control on a property manager page, exposing its caption, checked state and
 * style as a typed enum.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPageOption : SolidWorksObject<PropertyManagerPageOption>
	{
		public SolidWorksPropertyManagerPageOption(IPropertyManagerPageOption option) : base((PropertyManagerPageOption)option) { }

		public SolidWorksPropertyManagerPageOption(PropertyManagerPageOption option) : base(option) { }


		/// <summary>
		/// Each read builds a new wrapper around the same COM object cast to the generic control
		/// interface.
		/// </summary>
		public SolidWorksPropertyManagerPageControl Control { get => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject); }

		public string Caption { get => _baseObject.Caption; set => _baseObject.Caption = value; }
		public bool Checked { get => _baseObject.Checked; set => _baseObject.Checked = value; }
		public swPropMgrPageOptionStyle_e Style { get => (swPropMgrPageOptionStyle_e)(_baseObject.Style); set => _baseObject.Style = (int)value; }
	}
}
