/*
 * Describes one packed document, adding its own path to the destination path and status inherited
 * from the save data class.
 */
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class PackAndGoDocument : PackAndGoDocumentSaveData
    {
        internal PackAndGoDocument(string filePath, string saveFilePath, swPackAndGoDocumentStatus_e status) : base (saveFilePath, status)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }
}
