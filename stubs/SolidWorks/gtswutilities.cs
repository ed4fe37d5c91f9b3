// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the Utilities add-in interop.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace SolidWorks.Interop.gtswutilities
{
    public interface IGeometryAnalysis
    {
    }

    public interface IIgtcocswGeometryAnalysis
    {
    }

    public interface IIgtcocswUtilities
    {
    }

    public interface IUtilities
    {
    }

    public interface IgtcocswGeometryAnalysis : IIgtcocswGeometryAnalysis
    {
        void Close();
        int GetDiscontinuousEdgesCount(out int err);
        int GetDiscontinuousFacesCount(out int err);
        int GetKnifeEdgesCount(double degrees, out int err);
        int GetKnifeVerticesCount(double degrees, out int err);
        int GetShortEdgesCount(double length, out int err);
        int GetSliverFacesCount(double width, out int err);
        int GetSmallFacesCount(double length, out int err);
        int Init();
        int SaveReport2(string reportFilePath, bool addToDesignBinder, bool overwrite);
        int ShowResultsDialog();
    }

    public interface IgtcocswUtilities : IIgtcocswUtilities
    {
        IGeometryAnalysis GeometryAnalysis { get; }
    }

    public enum gtError_e
    {
        gtNOErr = 0,
    }

    public interface gtcocswGeometryAnalysis : IgtcocswGeometryAnalysis
    {
    }

    public interface gtcocswUtilities : IgtcocswUtilities
    {
    }
}
