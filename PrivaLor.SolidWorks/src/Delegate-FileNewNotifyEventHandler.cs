/*
 * Declares a callback type that receives the Model wrapper, the document type and a template file
 * path.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void FileNewNotifyEventHandler(Model model, swDocumentTypes_e type, string templateFilePath);
}
