/*
 * Wraps a Simulation result plot, exposing its iso value and converting the integer codes returned
 * by plot activation and name lookup into the result-plot error enum.
 */
using SolidWorks.Interop.cosworks;


namespace PrivaLor.SolidWorks.Simulation
{
	public class ResultPlot : SolidWorksObject<CWPlot>
	{
		/// <summary>
		/// Both constructors end up holding the class type, so an interface reference is cast to it
		/// first.
		/// </summary>
		public ResultPlot(ICWPlot plot)
			: base((CWPlot)plot) { }
		public ResultPlot(CWPlot plot)
			: base(plot) { }

		public int IsoValue
		{
			get
			{
				return _baseObject.IsoValue;
			}
			set
			{
				_baseObject.IsoValue = value;
			}
		}

		public swsResultPlotErrorCode_e ActivatePlot()
		{
			return (swsResultPlotErrorCode_e)_baseObject.ActivatePlot();
		}

		public swsResultPlotErrorCode_e GetPlotName(out string name)
		{
			return (swsResultPlotErrorCode_e)_baseObject.GetPlotName(out name);
		}
	}
}
