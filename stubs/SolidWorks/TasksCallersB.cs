// Stand-in for the SolidWorks API (a CAD system, not rebuilt): members that these tasks of
// SolidQueue.Tasks call beyond those PrivaLor.SolidWorks, SolidQueue.Core and TasksCallersA.cs
// hold: SaveBodiesAsParts, ShowHideFeatures, FenteVioMassPropertyExport, ModifyHoleLineStyle,
// SWandDMSupportTask and QualityCheck. Only called members; interface members have default bodies, so the
// in-memory behaviour (Behaviour/) answers them with "does nothing, returns the default" unless it
// implements them.
namespace SolidWorks.Interop.sldworks
{
    public partial interface ISldWorks
    {
        /// <summary>Closes every open document; true also closes documents with unsaved changes.</summary>
        bool CloseAllDocuments(bool IncludeUnsaved) => false;
    }

    public partial interface IModelDoc2
    {
        /// <summary>The first annotation of a part or assembly (an IAnnotation), or null.</summary>
        object GetFirstAnnotation2() => null;
    }

    public partial interface IModelDocExtension
    {
        /// <summary>The mass properties of the document, or null.</summary>
        MassProperty CreateMassProperty() => null;
    }

    public partial interface IDrawingDoc
    {
        /// <summary>Applies the named line style to the selected drawing entities.</summary>
        bool SetLineStyle(string StyleName) => false;
    }

    public partial interface IFeatureManager
    {
        /// <summary>The number of features in the tree; true counts top-level features only.</summary>
        int GetFeatureCount(bool TopLevelOnly) => 0;
    }

    public partial interface IBody2
    {
        /// <summary>Runs the body diagnosis (faults such as gaps) and returns its result.</summary>
        DiagnoseResult Diagnose() => null;
    }

    public interface IMassProperty
    {
        double Volume { get => 0; }
        double SurfaceArea { get => 0; }
    }

    public interface MassProperty : IMassProperty
    {
    }

    public interface IDiagnoseResult
    {
        /// <summary>The number of gaps found in the body.</summary>
        int GetGapsCount() => 0;
    }

    public interface DiagnoseResult : IDiagnoseResult
    {
    }

    /// <summary>Feature data of an extrude (boss/base or cut) feature.</summary>
    public interface IExtrudeFeatureData2
    {
    }

    public interface ExtrudeFeatureData2 : IExtrudeFeatureData2
    {
    }
}
