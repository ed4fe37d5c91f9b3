/*
 * Opens documents through a document manager application that is created on first use and then
 * cached, and turns open failures into error messages. GetDocument goes through GetApplication, so
 * both share the cached instance.
 */
using SolidQueue.UI;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;


namespace SolidQueue
{
    public class DocumentManagerHelper
    {
        private DMApplication _dmApplication;

        public DMApplication GetApplication(out string errorMessage)
        {
            if (_dmApplication != null)
            {
                errorMessage = string.Empty;
                return _dmApplication;
            }

            // If the factory returns null, the field stays null and the next call tries to create
            // the application again.
            _dmApplication = DMApplication.GetDocumentManagerApplication(out errorMessage);

            return _dmApplication;
        }

        public DMDocument GetDocument(string filePath, out string errorMessage)
        {
            DMApplication dmApp = GetApplication(out errorMessage);
            if (dmApp == null)
                return null;

            DMDocument dmDoc = dmApp.GetDocument(filePath, true, out  SwDmDocumentOpenError errorCode);

            if (dmDoc == null)
            {
                // On failure the text comes from the open error code, while on success
                // errorMessage is empty.
                errorMessage = ErrorChecking.GetDocumentOpenErrorMessage(errorCode);
                return null;
            }
            else
            {
                errorMessage = string.Empty;
                return dmDoc;
            }
        }
    }
}
