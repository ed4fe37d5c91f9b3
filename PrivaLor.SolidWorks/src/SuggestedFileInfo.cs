/*
 * Immutable pair of a file path and its SolidWorks document type, created only inside this
 * library.
 */
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    public class SuggestedFileInfo
    {
        internal SuggestedFileInfo(string filePath, swDocumentTypes_e documentType)
        {
            FilePath = filePath;
            DocumentType = documentType;
        }

        public string FilePath { get; }
        public swDocumentTypes_e DocumentType { get; }
    }
}
