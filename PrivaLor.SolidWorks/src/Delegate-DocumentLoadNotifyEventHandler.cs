/*
 * Declares a void callback type that receives a document title and its file path.
 */
namespace PrivaLor.SolidWorks
{
	public delegate void DocumentLoadNotifyEventHandler(string title, string filePath);
}
