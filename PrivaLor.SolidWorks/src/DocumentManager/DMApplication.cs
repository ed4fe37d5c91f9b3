using System;
using System.IO;

namespace PrivaLor.SolidWorks.DocumentManager
{
    using DocumentManager = global::SolidWorks.Interop.swdocumentmgr;

    /// <summary>
    /// Wraps the Document Manager application, which reads and writes SolidWorks files without
    /// SolidWorks running. The application comes from the Document Manager's class factory, which
    /// hands one out only for a valid licence key.
    /// </summary>
    public class DMApplication : SolidWorksObject<DocumentManager.SwDMApplication4>
    {
        #region Constructors

        /// <summary>
        /// Both constructors cast to the newest interface version, so an older object fails the
        /// cast at construction.
        /// </summary>
        public DMApplication(DocumentManager.ISwDMApplication application) : base((DocumentManager.SwDMApplication4)application)
        {
        }

        public DMApplication(DocumentManager.SwDMApplication application) : base((DocumentManager.SwDMApplication4)application)
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Gets the Document Manager licence key of this program. The key is issued to the
        /// program's maker and is not part of this code, so an empty key is returned, which the
        /// class factory refuses.
        /// </summary>
        public static string GetLicenses() => string.Empty;

        /// <summary>
        /// Gets the Document Manager application through the class factory. Returns null when the
        /// factory refuses the licence key.
        /// </summary>
        /// <param name="licenseKey">The Document Manager licence key.</param>
        public static DMApplication GetDMApplication(string licenseKey)
        {
            var classFactory = new DocumentManager.SwDMClassFactory();
            DocumentManager.SwDMApplication application = classFactory.GetApplication(licenseKey);
            return application == null ? null : new DMApplication(application);
        }

        /// <summary>
        /// Gets the Document Manager application with this program's licence. Returns null with a
        /// message when it cannot be had; any exception is reported as the Document Manager not
        /// being installed.
        /// </summary>
        public static DMApplication GetDocumentManagerApplication(out string errorMessage)
        {
            try
            {
                var application = GetDMApplication(GetLicenses());
                if (application == null)
                {
                    errorMessage = "Failed to obtain the SolidWorks Document Manager Application";
                    return null;
                }

                errorMessage = string.Empty;
                return application;
            }
            catch (Exception ex)
            {
                errorMessage = $"The SolidWorks Document Manager Application is not installed on this machine: {ex.Message}";
                return null;
            }
        }

        /// <summary>
        /// Gets the document type from the file extension; anything that is not a part, assembly
        /// or drawing is unknown.
        /// </summary>
        public static DocumentManager.SwDmDocumentType GetDocumentType(string filePath)
        {
            switch (Path.GetExtension(filePath ?? string.Empty).ToLowerInvariant())
            {
                case ".sldprt":
                    return DocumentManager.SwDmDocumentType.swDmDocumentPart;
                case ".sldasm":
                    return DocumentManager.SwDmDocumentType.swDmDocumentAssembly;
                case ".slddrw":
                    return DocumentManager.SwDmDocumentType.swDmDocumentDrawing;
                default:
                    return DocumentManager.SwDmDocumentType.swDmDocumentUnknown;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens a document. Returns null when it could not be opened; openError then tells why.
        /// </summary>
        public DMDocument GetDocument(string filePath, bool readOnly, out DocumentManager.SwDmDocumentOpenError openError)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            var document = _baseObject.GetDocument(filePath, GetDocumentType(filePath), readOnly, out openError);
            return document == null ? null : new DMDocument(document);
        }

        /// <summary>
        /// Gets the newest file version this Document Manager reads, see
        /// <see cref="SolidWorksExtensions.GetSolidWorksVersionYear(int)"/>.
        /// </summary>
        public int GetLatestSupportedFileVersion() => _baseObject.GetLatestSupportedFileVersion();

        /// <summary>
        /// Gets a new set of options for searching referenced documents.
        /// </summary>
        public DMSearchOption GetSearchOption() => new DMSearchOption(_baseObject.GetSearchOptionObject());

        /// <summary>
        /// Gets a new set of options for reading external feature references.
        /// </summary>
        public DMExternalReferenceOption GetExternalReferenceOption() => new DMExternalReferenceOption(_baseObject.GetExternalReferenceOptionObject2());

        #endregion
    }
}
