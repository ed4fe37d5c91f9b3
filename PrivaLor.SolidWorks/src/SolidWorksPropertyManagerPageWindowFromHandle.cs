/*
 * Wraps a property manager page control that hosts a window given by handle, forwarding its height
 * and exposing the generic control view.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPageWindowFromHandle : SolidWorksObject<PropertyManagerPageWindowFromHandle>
	{
		public SolidWorksPropertyManagerPageWindowFromHandle(IPropertyManagerPageWindowFromHandle windowFromHandle) : base((PropertyManagerPageWindowFromHandle)windowFromHandle) { }

		public SolidWorksPropertyManagerPageWindowFromHandle(PropertyManagerPageWindowFromHandle windowFromHandle) : base(windowFromHandle) { }


		public SolidWorksPropertyManagerPageControl Control { get => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject); }


		public int Height { get => _baseObject.Height; set => _baseObject.Height = value; }
		/// <summary>
		/// Takes the handle as a 64-bit long, matching the x64 form of the COM call.
		/// </summary>
		public bool SetWindowHandlex64(long windowHandle) => _baseObject.SetWindowHandlex64(windowHandle);
	}
}
