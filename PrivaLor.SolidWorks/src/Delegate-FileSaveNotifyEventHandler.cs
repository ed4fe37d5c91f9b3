/*
 * Declares a callback type that takes a file path and gives back a bool.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate bool FileSaveNotifyEventHandler(string filePath);
}
