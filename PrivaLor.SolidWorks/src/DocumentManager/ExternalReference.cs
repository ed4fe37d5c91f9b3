/*
 * Immutable record of one external reference: file path, imported file path, virtual flag,
 * reference status and time stamp, set once through the internal constructor so only this assembly
 * can create instances.
 */
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;

namespace PrivaLor.SolidWorks.DocumentManager
{
    public class ExternalReference
    {
        internal ExternalReference(string filePath, string importedFilePath, bool isVirtual, SwDmReferenceStatus status, DateTime timeStamp)
        {
            FilePath = filePath;
            ImportedFilePath = importedFilePath;
            IsVirtual = isVirtual;
            Status = status;
            TimeStamp = timeStamp;
        }

        public string FilePath { get; }

        public string ImportedFilePath { get; }

        public bool IsVirtual { get; }

        public SwDmReferenceStatus Status { get; }

        public DateTime TimeStamp { get; }
    }
}
