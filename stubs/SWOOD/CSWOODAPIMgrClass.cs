// Stand-in for the SWOOD API (EFICAD SWOOD, a woodworking CAD/CAM add-in for SolidWorks; not rebuilt):
// only the members SolidQueue's tasks call. The real coclass is a COM object created with `new`; the
// stand-in is a plain class. No SWOOD runs here, so Reporting writes no report and returns 0.
namespace EFICAD.SWOOD.Interop.API
{
    public class CSWOODAPIMgrClass
    {
        /// <summary>
        /// Writes SWOOD's report for the active document of the given SolidWorks session to the
        /// given folder (null: SWOOD's own default location) and returns SWOOD's result code.
        /// </summary>
        public virtual int Reporting(object sldWorks, string reportPath) => 0;
    }
}
