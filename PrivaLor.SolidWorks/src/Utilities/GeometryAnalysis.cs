/*
 * Wraps the Utilities geometry analysis object and gives a typed gtError_e code for each call.
 * Init and Close forward to the COM object. Each count method returns the number of entities found
 * for its check and reports that call's error code through an out parameter, so the count and its
 * status come from one call. SaveReport and ShowResultsDialog return their code directly.
 */
using Geo.NET.Units;
using SolidWorks.Interop.gtswutilities;
using GemoetryAnalysisExt = SolidWorks.Interop.gtswutilities.gtcocswGeometryAnalysis;

namespace PrivaLor.SolidWorks.Utilities
{
    public class GeometryAnalysis : SolidWorksObject<GemoetryAnalysisExt>
    {
        public GeometryAnalysis(IGeometryAnalysis geometryAnalysis) : base((GemoetryAnalysisExt) geometryAnalysis) { }
        public GeometryAnalysis(GemoetryAnalysisExt geometryAnalysis) : base(geometryAnalysis) { }

        public gtError_e Init()
        {
            return (gtError_e) _baseObject.Init();
        }

        public void Close()
        {
            _baseObject.Close();
        }

        public int GetDiscontinuousEdgesCount(out gtError_e error)
        {
            var result = _baseObject.GetDiscontinuousEdgesCount(out var err);
            error = (gtError_e) err;
            return result;
        }

        public int GetDiscontinuousFacesCount(out gtError_e error)
        {
            var result = _baseObject.GetDiscontinuousFacesCount(out var err);
            error = (gtError_e) err;
            return result;
        }

        public int GetKnifeEdgesCount(Angle angle, out gtError_e error)
        {
            // The Angle is converted to its Degrees value before the COM call, so the caller never
            // chooses the unit the COM method receives.
            var result = _baseObject.GetKnifeEdgesCount(angle.Degrees, out var err);
            error = (gtError_e) err;
            return result;
        }

        public int GetKnifeVerticesCount(Angle angle, out gtError_e error)
        {
            var result = _baseObject.GetKnifeVerticesCount(angle.Degrees, out var err);
            error = (gtError_e) err;
            return result;
        }

        public int GetShortEdgesCount(double length, out gtError_e error)
        {
            // The length is passed through as a raw double with no unit conversion, unlike the
            // angle-based counts. The same holds for the width and small-face length below.
            var result = _baseObject.GetShortEdgesCount(length, out var err);
            error = (gtError_e) err;
            return result;
        }

        public int GetSliverFacesCount(double width, out gtError_e error)
        {
            var result = _baseObject.GetSliverFacesCount(width, out var err);
            error = (gtError_e) err;
            return result;
        }

        public int GetSmallFacesCount(double length, out gtError_e error)
        {
            var result = _baseObject.GetSmallFacesCount(length, out var err);
            error = (gtError_e) err;
            return result;
        }

        public gtError_e SaveReport(string reportFilePath, bool addToDesignBinder, bool overwrite)
        {
            // Forwards to SaveReport2; addToDesignBinder and overwrite go through unchanged, and
            // the integer result becomes gtError_e.
            return (gtError_e) _baseObject.SaveReport2(reportFilePath, addToDesignBinder, overwrite);
        }

        public gtError_e ShowResultsDialog()
        {
            return (gtError_e) _baseObject.ShowResultsDialog();
        }
    }
}
