/*
 * Add-in contract that combines ISwAddin with document handler management and adds a title and a
 * description.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using DocumentManager = SolidWorks.Interop.swdocumentmgr;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;

namespace PrivaLor.SolidWorks
{
    public interface ISolidWorksAddin : ISwAddin, IDocumentEventHandlerManager
    {
        string AddinTitle { get; }
        string AddinDescription { get; }
    }
}
