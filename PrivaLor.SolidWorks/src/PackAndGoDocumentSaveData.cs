/*
 * Holds the destination path and status reported for one document being packed; both are set once
 * in the internal constructor and are read-only afterward.
 */
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class PackAndGoDocumentSaveData
    {
        internal PackAndGoDocumentSaveData(string saveFilePath, swPackAndGoDocumentStatus_e status)
        {
            SaveFilePath = saveFilePath;
            Status = status;
        }

        public string SaveFilePath { get; }

        public swPackAndGoDocumentStatus_e Status { get; }

    }
}
