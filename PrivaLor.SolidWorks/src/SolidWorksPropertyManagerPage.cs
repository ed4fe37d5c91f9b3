/*
 * Wraps a PropertyManagerPage2 COM object so callers can set its title and pin state, build its
 * content and drive it with typed enums instead of raw numbers. AddControl and AddGroupBox create
 * children on the page and return them in the matching wrappers, or null when the COM call returns
 * nothing of the expected type. The other members forward straight to the COM page, casting enums
 * to the short or int codes it takes and casting Show's integer result back to a status enum.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPage : SolidWorksObject<PropertyManagerPage2>
	{
		/// <summary>
		/// Accepts the interface form and casts it to PropertyManagerPage2, the type the base class
		/// holds.
		/// </summary>
		public SolidWorksPropertyManagerPage(IPropertyManagerPage2 propertyManagerPage) : base((PropertyManagerPage2)propertyManagerPage) { }

		public SolidWorksPropertyManagerPage(PropertyManagerPage2 propertyManagerPage) : base(propertyManagerPage) { }


		public bool Pinned { get => _baseObject.Pinned; set => _baseObject.Pinned = value; }
		public string Title { get => _baseObject.Title; set => _baseObject.Title = value; }


		public SolidWorksPropertyManagerPageControl AddControl(int id, swPropertyManagerPageControlType_e controlType, string caption, string toolTip, swAddControlOptions_e options = swAddControlOptions_e.swControlOptions_Visible | swAddControlOptions_e.swControlOptions_Enabled, swPropertyManagerPageControlLeftAlign_e leftAlign = swPropertyManagerPageControlLeftAlign_e.swControlAlign_LeftEdge)
		{
			// The page takes control type and alignment as short and options as int, so the enums
			// are cast; `as` turns an unexpected return into null rather than an exception.
			var control = _baseObject.AddControl2(id, (short)controlType, caption, (short)leftAlign, (int)options, toolTip) as PropertyManagerPageControl;
			return control == null ? null : new SolidWorksPropertyManagerPageControl(control);
		}

		public SolidWorksPropertyManagerPageGroup AddGroupBox(int id, string caption, swAddGroupBoxOptions_e options = swAddGroupBoxOptions_e.swGroupBoxOptions_Visible | swAddGroupBoxOptions_e.swGroupBoxOptions_Expanded)
		{
			var group = _baseObject.AddGroupBox(id, caption, (int)options) as PropertyManagerPageGroup;
			return group == null ? null : new SolidWorksPropertyManagerPageGroup(group);
		}

		public void Close(bool ok) => _baseObject.Close(ok);
		public bool EnableButton(swPropertyManagerPageButtons_e button, bool enable) => _baseObject.EnableButton((int)button, enable);
		public int GetFocus() => _baseObject.GetFocus();
		public bool SetFocus(int id) => _baseObject.SetFocus(id);
		public bool SetMessage(string message, swPropertyManagerPageMessageVisibility visibility, swPropertyManagerPageMessageExpanded expanded, string caption) => _baseObject.SetMessage3(message, (int)visibility, (int)expanded, caption);
		public swPropertyManagerPageStatus_e Show(swPropertyManagerPageShowOptions_e options = swPropertyManagerPageShowOptions_e.swPropertyManagerPageShow_Standard) => (swPropertyManagerPageStatus_e)_baseObject.Show2((int)options);
	}
}
