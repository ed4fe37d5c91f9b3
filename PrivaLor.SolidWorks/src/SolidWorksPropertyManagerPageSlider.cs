/*
 * Wraps a slider on a property manager page, forwarding its height, step sizes, position, tick
 * spacing and style, and exposing its range as a tuple.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public class SolidWorksPropertyManagerPageSlider : SolidWorksObject<PropertyManagerPageSlider>
	{
		public SolidWorksPropertyManagerPageSlider(IPropertyManagerPageSlider slider) : base((PropertyManagerPageSlider)slider) { }

		public SolidWorksPropertyManagerPageSlider(PropertyManagerPageSlider slider) : base(slider) { }


		public SolidWorksPropertyManagerPageControl Control { get => new SolidWorksPropertyManagerPageControl((PropertyManagerPageControl)COMObject); }

		public short Height { get => _baseObject.Height; set => _baseObject.Height = value; }
		public int LineSize { get => _baseObject.LineSize; set => _baseObject.LineSize = value; }
		public int PageSize { get => _baseObject.PageSize; set => _baseObject.PageSize = value; }
		public int Position { get => _baseObject.Position; set => _baseObject.Position = value; }
		public int TickFrequency { get => _baseObject.TickFrequency; set => _baseObject.TickFrequency = value; }
		public swPropMgrPageSliderStyle_e Style { get => (swPropMgrPageSliderStyle_e)_baseObject.Style; set => _baseObject.Style = (int)value; }


		public (int minimum, int maximum) GetRange()
		{
			// The COM GetRange fills both ends through ref parameters, which C# requires to be
			// assigned first, hence the zeros; a range of 0 to 100 comes back as (0, 100).
			int min = 0, max = 0;
			_baseObject.GetRange(ref min, ref max);
			return (min, max);
		}

		public bool SetRange(int minimum, int maximum) => _baseObject.SetRange(minimum, maximum);
	}
}
