/*
 * Wraps the SolidWorks PDF export settings object and passes property reads and writes straight
 * through. It converts sheet data between the COM arrays and integer codes on one side and .NET
 * lists and enums on the other.
 */
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.sldworks;
using sldworks = SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class SolidWorksExportPdfData : SolidWorksObject<sldworks.ExportPdfData>
    {
        public SolidWorksExportPdfData(sldworks.IExportPdfData exportPdfData) : base((sldworks.ExportPdfData)exportPdfData) { }
        public SolidWorksExportPdfData(sldworks.ExportPdfData exportPdfData) : base(exportPdfData) { }

        public bool ExportAs3D 
        { 
            get => _baseObject.ExportAs3D;
            set => _baseObject.ExportAs3D = value;
        }

        public bool ViewPdfAfterSaving
        {
            get => _baseObject.ViewPdfAfterSaving;
            set => _baseObject.ViewPdfAfterSaving = value;
        }

        /// <summary>
        /// The COM call returns an untyped array, and Helpers turns it into a list of strings.
        /// </summary>
        public List<string> GetSheets() => Helpers.GetArrayAsList<string>(_baseObject.GetSheets() as System.Array);

        public swExportDataSheetsToExport_e GetWhichSheets() => (swExportDataSheetsToExport_e)_baseObject.GetWhichSheets();

        public bool SetSheets(swExportDataSheetsToExport_e which, List<string> sheetNames = null) => _baseObject.SetSheets((int)which, sheetNames?.ToArray());

        /// <summary>
        /// Takes drawing sheets instead of names and sends their Name values. A null list is passed
        /// on as a null array.
        /// </summary>
        public bool SetSheets(swExportDataSheetsToExport_e which, List<DrawingSheet> sheets = null) => _baseObject.SetSheets((int)which, sheets?.Select(s => s.Name).ToArray());
    }
}
