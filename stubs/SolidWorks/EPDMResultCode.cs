// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the SolidWorks PDM result codes.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace EPDM.Interop.EPDMResultCode
{
    public enum EdmResultErrorCodes_e
    {
        E_EDM_FILE_NOT_FOUND = 1,
    }

    public enum EdmResultSuccessCodes_e
    {
    }
}
