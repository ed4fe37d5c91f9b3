/*
 * Declares a callback type that returns bool and is given a document type and a template path.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate bool FileNewPreNotifyEventHandler(swDocumentTypes_e type, string templateFilePath);
}
