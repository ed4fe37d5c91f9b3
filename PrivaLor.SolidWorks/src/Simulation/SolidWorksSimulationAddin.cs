/*
 * Wraps the Simulation add-in object, giving its version string and a model wrapper for the active
 * document.
 */
using SolidWorks.Interop.cosworks;


namespace PrivaLor.SolidWorks.Simulation
{
	public class SolidWorksSimulationAddin : SolidWorksObject<CosmosWorks>
	{
		public SolidWorksSimulationAddin(ICosmosWorks simulationAddin)
			: base((CosmosWorks)simulationAddin) { }
		public SolidWorksSimulationAddin(CosmosWorks simulationAddin)
			: base(simulationAddin) { }

		public SimulationModel ActiveDoc
		{
			get
			{
				// Returns null rather than a wrapper around null when no Simulation document is
				// active.
				CWModelDoc doc = _baseObject.ActiveDoc;
				if (doc == null) return null;
				return new SimulationModel(doc);
			}
		}

		public string VersionNumber
		{
			get
			{
				return _baseObject.VersionNumber;
			}
		}
	}
}
