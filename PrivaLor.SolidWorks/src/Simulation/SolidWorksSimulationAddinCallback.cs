/*
 * Wraps the Simulation add-in callback object, publishes a ProgId string constant, and turns the
 * callback's add-in reference into an add-in wrapper.
 */
using SolidWorks.Interop.cosworks;


namespace PrivaLor.SolidWorks.Simulation
{
	public class SolidWorksSimulationAddinCallback : SolidWorksObject<CwAddincallback>
	{
		public const string ProgId = "SldWorks.Simulation";

		public SolidWorksSimulationAddinCallback(ICwAddincallback simulationAddinCallback)
			: base((CwAddincallback)simulationAddinCallback) { }
		public SolidWorksSimulationAddinCallback(CwAddincallback simulationAddinCallback)
			: base(simulationAddinCallback) { }

		public SolidWorksSimulationAddin CosmosWorks
		{
			get
			{
				// A null add-in reference gives null instead of a wrapper around nothing.
				CosmosWorks cosmosWorks = _baseObject.CosmosWorks;
				if (cosmosWorks == null) return null;
				return new SolidWorksSimulationAddin(cosmosWorks);
			}
		}
	}
}
