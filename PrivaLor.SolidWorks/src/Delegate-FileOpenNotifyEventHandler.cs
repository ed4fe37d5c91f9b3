/*
 * Declares a callback type that receives only a file path and returns nothing.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void FileOpenNotifyEventHandler(string filePath);
}
