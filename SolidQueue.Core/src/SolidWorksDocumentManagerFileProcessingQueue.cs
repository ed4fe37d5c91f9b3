/*
 * Processes files through the SolidWorks Document Manager instead of the full SolidWorks
 * application. ProcessFile checks its arguments, opens the document through OpenDocument, passes
 * it to the subclass's ProcessDocument and then closes it. A document that fails to open is
 * skipped with fileSaved false, since OpenDocument has already logged why. Subclasses must supply
 * ProcessDocument and may override OpenDocument to change how documents are opened.
 */
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using System;
using System.Collections.Generic;

namespace SolidQueue
{
    public abstract class SolidWorksDocumentManagerFileProcessingQueue : FileProcessingQueue<SolidWorksDocumentManagerApplicationManager, DMApplication>
    {
        public SolidWorksDocumentManagerFileProcessingQueue(
            IEnumerable<IProcessingFile> files,
            Func<SolidWorksDocumentManagerApplicationManager> applicationManagerCreator,
            IFileProcessingQueueSettings fileProcessingSettings,
            IPdmSettings pdmSettings) :
            base(files, applicationManagerCreator, fileProcessingSettings, pdmSettings)
        {
        }

        protected override void ProcessFile(DMApplication dmApplication, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved)
        {
            if (dmApplication == null)
            {
                throw new ArgumentNullException(nameof(dmApplication));
            }

            if (file is null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            DMDocument document = OpenDocument(dmApplication, file, readOnly, fileLogger);
            // Null means the open failed and was already logged; fileSaved is an out parameter, so
            // it must be assigned before this early return.
            if (document == null)
            {
                fileSaved = false;
                return;
            }

            //Process the document
            ProcessDocument(dmApplication, document, file, readOnly, fileLogger, out fileSaved);

            //Close the document
            document.CloseDoc();
        }

        protected abstract void ProcessDocument(DMApplication dmApplication, DMDocument document, IFile file, bool readOnly, IReportLogger logger, out bool fileSaved);

        protected virtual DMDocument OpenDocument(DMApplication dmApplication, IFile file, bool readOnly, IReportLogger logger)
        {
            // readOnly is passed straight to Document Manager, and openingError is only read when
            // no document comes back.
            DMDocument document = dmApplication.GetDocument(file.FilePath, readOnly, out var openingError);

            if (document == null)
            {
                // One error code can map to several messages, so they are joined with commas into
                // a single log entry.
                string failedToOpenDoc = string.Join(", ", ErrorChecking.GetDocumentOpenErrorMessage(openingError));
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to open model. Document Manager reported: " + failedToOpenDoc));
                return null;
            }

            return document;
        }
    }
}
