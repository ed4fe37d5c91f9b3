/*
 * Declares a void callback type that receives a save type enum value and a file path.
 */
using SolidWork = SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
	public delegate void FileSavePostNotifyEventHandler(swFileSaveTypes_e saveType, string filePath);
}
