/*
 * Wraps a Simulation results object so callers get typed enums, ResultPlot wrappers and lists
 * instead of COM integers and untyped arrays. Plot calls forward directly to the COM object.
 * GetPlot and the Try methods cast the raw error integer to its enum and convert the returned
 * array. Both Try methods follow one pattern: they always fill the out list and the out error, and
 * return true only when the error is NoError.
 */
using SolidWorks.Interop.cosworks;
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks.Simulation
{
    public class AnalysisResults : SolidWorksObject<CWResults>
    {
        public AnalysisResults(ICWResults results) : base((CWResults)results) { }
        public AnalysisResults(CWResults results) : base(results) { }

        public bool ActivatePlot(string name) => _baseObject.ActivatePlot(name);
        public bool DeletePlot(string name) => _baseObject.DeletePlot(name);
        public int GetMaximumAvailableSteps() => _baseObject.GetMaximumAvailableSteps();
        /// <summary>
        /// A null plot from the underlying call yields null rather than a wrapper, so errorCode is
        /// what tells the caller why.
        /// </summary>
        public ResultPlot GetPlot(string name, out swsResultPlotErrorCode_e errorCode)
        {
            var result = _baseObject.GetPlot(name, out var err);
            errorCode = (swsResultPlotErrorCode_e)err;
            return result == null ? null : new ResultPlot(result);
        }
        public int GetPlotCount() => _baseObject.GetPlotCount();
        public List<string> GetPlotNames() => Helpers.GetArrayAsList<string>(_baseObject.GetPlotNames() as Array);

        public bool TryGetStress(ElementTypeE elementType, int stepNumber, object referenceGeometry, swsStrengthUnit_e unit, out List<StressData> stressData, out swsResultsError_e error)
        {
            // elementType and unit are passed to the COM call as their integer values.
            var values = _baseObject.GetStress((int)elementType, stepNumber, referenceGeometry, (int)unit, out var err) as Array;
            error = (swsResultsError_e)err;
            // The flat array holds 12 values per record. From a record's start index, the first
            // value becomes an int and the next eleven become doubles, passed in order to the
            // StressData constructor.
            stressData = Helpers.ConvertFlatArray(values, 12, (Array array, int index) =>
                new StressData(Convert.ToInt32(array.GetValue(index)), Convert.ToDouble(array.GetValue(index + 1)), Convert.ToDouble(array.GetValue(index + 2)), Convert.ToDouble(array.GetValue(index + 3)), Convert.ToDouble(array.GetValue(index + 4))
                      , Convert.ToDouble(array.GetValue(index + 5)), Convert.ToDouble(array.GetValue(index + 6)), Convert.ToDouble(array.GetValue(index + 7)), Convert.ToDouble(array.GetValue(index + 8)), Convert.ToDouble(array.GetValue(index + 9))
                      , Convert.ToDouble(array.GetValue(index + 10)), Convert.ToDouble(array.GetValue(index + 11))));

            // stressData is built before this check, so on failure it still holds whatever the
            // returned array converted to.
            return error == swsResultsError_e.swsResultsError_NoError;
        }

        public bool TryGetTimeOrFrequencyAtEachStep(bool forStressAndStrain, out List<float> timeOrFrequencyAtStep, out swsResultsError_e error)
        {
            var array = _baseObject.GetTimeOrFrequencyAtEachStep2(forStressAndStrain, out var err);
            error = (swsResultsError_e) err;
            // Like the stress call, the list is filled regardless of the error code, and only the
            // return value tells success.
            timeOrFrequencyAtStep = Helpers.GetArrayAsList<float>(array as Array);

            return error == swsResultsError_e.swsResultsError_NoError;
        }
    }
}
