/*
 * Wraps a group box on a property manager page, exposing its caption, check, expand and visibility
 * state and a background colour as System.Drawing.Color. Controls added through AddControl are
 * created inside this group and come back wrapped, or null if the COM call yields no control.
 */
using System.Drawing;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPageGroup : SolidWorksObject<PropertyManagerPageGroup>
	{
		public SolidWorksPropertyManagerPageGroup(IPropertyManagerPageGroup propertyManagerPageGroup) : base((PropertyManagerPageGroup)propertyManagerPageGroup) { }

		public SolidWorksPropertyManagerPageGroup(PropertyManagerPageGroup propertyManagerPageGroup) : base(propertyManagerPageGroup) { }


		/// <summary>
		/// The COM group holds the colour as an integer, so ColorExtension converts in both
		/// directions on every get and set; no Color is cached here.
		/// </summary>
		public Color BackgroundColour { get => ColorExtension.FromColorRef(_baseObject.BackgroundColor); set => _baseObject.BackgroundColor = value.ToColorRef(); }
		public string Caption { get => _baseObject.Caption; set => _baseObject.Caption = value; }
		public bool Checked { get => _baseObject.Checked; set => _baseObject.Checked = value; }
		public bool Expanded { get => _baseObject.Expanded; set => _baseObject.Expanded = value; }
		public bool Visible { get => _baseObject.Visible; set => _baseObject.Visible = value; }


		public SolidWorksPropertyManagerPageControl AddControl(int id, swPropertyManagerPageControlType_e controlType, string caption, string toolTip, swAddControlOptions_e options = swAddControlOptions_e.swControlOptions_Visible | swAddControlOptions_e.swControlOptions_Enabled, swPropertyManagerPageControlLeftAlign_e leftAlign = swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge)
		{
			var control = _baseObject.AddControl2(id, (short)controlType, caption, (short)leftAlign, (int)options, toolTip) as PropertyManagerPageControl;
			return control == null ? null : new SolidWorksPropertyManagerPageControl(control);
		}
	}
}
