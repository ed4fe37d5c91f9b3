// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the Simulation (cosworks) interop.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Interop.cosworks
{
    public interface CWMesh : ICWMesh
    {
    }

    public interface CWModelDoc : ICWModelDoc
    {
    }

    public interface CWPlot : ICWPlot
    {
    }

    public interface CWResults : ICWResults
    {
    }

    public interface CWStudy : ICWStudy
    {
    }

    public interface CWStudyManager : ICWStudyManager
    {
    }

    public interface CosmosWorks : ICosmosWorks
    {
    }

    public interface CwAddincallback : ICwAddincallback
    {
    }

    public interface ICWMesh
    {
        int ElementCount { get; }
        double ElementSize { get; set; }
        int GetNodeLocation(int nodeId, out double x, out double y, out double z);
        object GetNodes();
        int MeshState { get; }
        int MeshType { get; }
        int MesherType { get; set; }
        int NodeCount { get; }
        int Quality { get; set; }
        int Unit { get; }
    }

    public interface ICWModelDoc
    {
        int DefaultUnitSystem { get; set; }
        CWStudyManager StudyManager { get; }
    }

    public interface ICWPlot
    {
        int ActivatePlot();
        int GetPlotName(out string name);
        int IsoValue { get; set; }
    }

    public interface ICWResults
    {
        bool ActivatePlot(string name);
        bool DeletePlot(string name);
        int GetMaximumAvailableSteps();
        ICWPlot GetPlot(string name, out int err);
        int GetPlotCount();
        object GetPlotNames();
        object GetStress(int arg0, int stepNumber, object referenceGeometry, int arg3, out int err);
        object GetTimeOrFrequencyAtEachStep2(bool forStressAndStrain, out int err);
    }

    public interface ICWStudy
    {
        int AnalysisType { get; }
        string ConfigurationName { get; }
        int DynamicAnalysisSubType { get; }
        int ExportSimulationStudy(string directory, string fileNameWithoutExtension, int format, int startNodeIndex, int startElementIndex, int arg5, int unit);
        CWMesh Mesh { get; }
        int MeshType { get; }
        string Name { get; }
        int NonlinearAnalysisSubType { get; }
        CWResults Results { get; }
        int RunAnalysis();
    }

    public interface ICWStudyManager
    {
        int ActiveStudy { get; set; }
        CWStudy GetStudy(int index);
        int StudyCount { get; }
    }

    public interface ICosmosWorks
    {
        CWModelDoc ActiveDoc { get; }
        string VersionNumber { get; }
    }

    public interface ICwAddincallback
    {
        CosmosWorks CosmosWorks { get; }
    }

    /// <summary>
    /// Empty in this stub, unlike the Simulation interop, which names each study type (static,
    /// frequency and others). So code here can only cast integers to it.
    /// </summary>
    public enum swsAnalysisStudyType_e
    {
    }

    public enum swsDynamicAnalysisSubType_e
    {
    }

    public enum swsLinearUnit_e
    {
    }

    public enum swsMeshControlError_e
    {
        swsMeshControlError_NoError = 1,
    }

    public enum swsMeshQuality_e
    {
    }

    public enum swsMeshState_e
    {
    }

    public enum swsMeshType_e
    {
    }

    public enum swsMesherType_e
    {
    }

    public enum swsNastranExportOption_e
    {
    }

    public enum swsNastranExportUnit_e
    {
    }

    public enum swsNonlinearAnalysisSubType_e
    {
    }

    public enum swsResultPlotErrorCode_e
    {
    }

    public enum swsResultsError_e
    {
        /// <summary>
        /// The no-error member is 1 here, while the Simulation interop gives it 0. So a raw success
        /// code compared with this member gives a different answer.
        /// </summary>
        swsResultsError_NoError = 1,
    }

    public enum swsRunAnalysisError_e
    {
    }

    public enum swsStrengthUnit_e
    {
    }

    public enum swsStudyExportError_e
    {
    }

    public enum swsStudyExportOption_e
    {
        swsStudyExportOptionAnsys = 1,
        swsStudyExportOptionNastran = 2,
    }

    public enum swsUnitSystem_e
    {
    }
}
