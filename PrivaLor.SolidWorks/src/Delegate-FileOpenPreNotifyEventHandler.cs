/*
 * Declares a callback type that takes a file path and returns a bool result.
 */
namespace PrivaLor.SolidWorks
{
	public delegate bool FileOpenPreNotifyEventHandler(string filePath);
}
