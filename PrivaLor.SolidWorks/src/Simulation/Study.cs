/*
 * Wraps a single Simulation study. It converts the study's integer type, subtype and mesh codes
 * into enums, and wraps its mesh and results objects, or gives null when they are absent. It also
 * runs the analysis, and it exports the study through four public overloads that all funnel into
 * one private call. Each overload fixes the export program and the format and unit codes it passes
 * on.
 */
using SolidWorks.Interop.cosworks;


namespace PrivaLor.SolidWorks.Simulation
{
	public class Study : SolidWorksObject<CWStudy>
	{
		public Study(ICWStudy study)
			: base((CWStudy)study) { }
		public Study(CWStudy study)
			: base(study) { }

		public swsAnalysisStudyType_e AnalysisType
		{
			get
			{
				return (swsAnalysisStudyType_e)_baseObject.AnalysisType;
			}
		}

		public string ConfigurationName
		{
			get
			{
				return _baseObject.ConfigurationName;
			}
		}

		public swsDynamicAnalysisSubType_e DynamicAnalysisSubType
		{
			get
			{
				return (swsDynamicAnalysisSubType_e)_baseObject.DynamicAnalysisSubType;
			}
		}

		/// <summary>
		/// Gets a Mesh object for this simulation study.
		/// </summary>
		public Mesh Mesh
		{
			get
			{
				CWMesh baseMesh = _baseObject.Mesh;
				if (baseMesh == null) return null;
				return new Mesh(baseMesh);
			}
		}

		public swsMeshType_e MeshType
		{
			get
			{
				return (swsMeshType_e)_baseObject.MeshType;
			}
		}

		public string Name
		{
			get
			{
				return _baseObject.Name;
			}
		}

		public swsNonlinearAnalysisSubType_e NonlinearAnalysisSubType
		{
			get
			{
				return (swsNonlinearAnalysisSubType_e)_baseObject.NonlinearAnalysisSubType;
			}
		}

		public AnalysisResults Results
		{
			get
			{
				CWResults baseResults = _baseObject.Results;
				if (baseResults == null) return null;
				return new AnalysisResults(baseResults);
			}
		}

		/// <summary>
		/// Ansys export with a geometry unit passes a fixed format code of 2 to the shared export
		/// call.
		/// </summary>
		public swsStudyExportError_e ExportSimulationStudy(string directory, string fileNameWithoutExtension, GeometryUnitE unit, int startNodeIndex = 0, int startElementIndex = 0)
		{
			return ExportSimulationStudy(directory, fileNameWithoutExtension, swsStudyExportOption_e.swsStudyExportOptionAnsys, 2, (int)unit, startNodeIndex, startElementIndex);
		}

		/// <summary>
		/// Ansys export with a finite-element unit uses the same path, but with format code 1.
		/// </summary>
		public swsStudyExportError_e ExportSimulationStudy(string directory, string fileNameWithoutExtension, FiniteElementUnitE unit, int startNodeIndex = 0, int startElementIndex = 0)
		{
			return ExportSimulationStudy(directory, fileNameWithoutExtension, swsStudyExportOption_e.swsStudyExportOptionAnsys, 1, (int)unit, startNodeIndex, startElementIndex);
		}

		/// <summary>
		/// Nastran export passes the caller's format and unit enums through as integers.
		/// </summary>
		public swsStudyExportError_e ExportSimulationStudy(string directory, string fileNameWithoutExtension, swsNastranExportOption_e format, swsNastranExportUnit_e unit, int startNodeIndex = 0, int startElementIndex = 0)
		{
			return ExportSimulationStudy(directory, fileNameWithoutExtension, swsStudyExportOption_e.swsStudyExportOptionNastran, (int)format, (int)unit, startNodeIndex, startElementIndex);
		}

		/// <summary>
		/// Passes 0 for both format and unit, leaving only the program choice to the caller.
		/// </summary>
		public swsStudyExportError_e ExportSimulationStudy(string directory, string fileNameWithoutExtension, swsStudyExportOption_e exportProgram, int startNodeIndex = 0, int startElementIndex = 0)
		{
			return ExportSimulationStudy(directory, fileNameWithoutExtension, exportProgram, 0, 0, startNodeIndex, startElementIndex);
		}

		/// <summary>
		/// The arguments are reordered here: the underlying call takes format and the start indices
		/// first, then the export program and the unit last, so every overload above relies on this
		/// mapping.
		/// </summary>
		private swsStudyExportError_e ExportSimulationStudy(string directory, string fileNameWithoutExtension, swsStudyExportOption_e exportProgram, int format, int unit, int startNodeIndex, int startElementIndex)
		{
			return (swsStudyExportError_e)_baseObject.ExportSimulationStudy(directory, fileNameWithoutExtension, format, startNodeIndex, startElementIndex, (int)exportProgram, unit);
		}

		/// <summary>
		/// The integer result is cast to the run-analysis error enum, so success or failure is read
		/// from the returned code.
		/// </summary>
		public swsRunAnalysisError_e RunAnalysis()
		{
			return (swsRunAnalysisError_e)_baseObject.RunAnalysis();
		}

		public override string ToString()
		{
			// For example, a study named "Static 1" on configuration "Default" gives "Static 1
			// [Default]".
			return Name + " [" + ConfigurationName + "]";
		}
	}
}
