/*
 * Wraps a Simulation model document, converting its default unit system between the integer the
 * object stores and the unit enum, and handing out a study manager wrapper.
 */
using System.Runtime.InteropServices;
using SolidWorks.Interop.cosworks;


namespace PrivaLor.SolidWorks.Simulation
{
	public class SimulationModel : SolidWorksObject<CWModelDoc>
	{
		public SimulationModel(ICWModelDoc simulationModel)
			: base((CWModelDoc)simulationModel) { }
		public SimulationModel(CWModelDoc simulationModel)
			: base(simulationModel) { }

		public swsUnitSystem_e DefaultUnitSystem
		{
			get
			{
				return (swsUnitSystem_e)_baseObject.DefaultUnitSystem;
			}
			set
			{
				// The enum is stored as its integer value, so the getter's cast and this cast must
				// stay matched.
				_baseObject.DefaultUnitSystem = (int)value;
			}
		}

		/// <summary>
		/// Manages the analysis studies contained in a SolidWorks Simulation file.
		/// </summary>
		public StudyManager StudyManager
		{
			get
			{
				// A COMException here is swallowed, so callers get null both when the document has
				// no study manager and when reading it fails.
				try
				{
					CWStudyManager manager = _baseObject.StudyManager;
					return (manager != null ? new StudyManager(manager) : null);
				}
				catch (COMException)
				{
					return null;
				}
			}
		}
	}
}
