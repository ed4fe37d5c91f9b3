/*
 * Runs files through a full SolidWorks application for the generic file-processing queue.
 * ProcessFile checks its arguments, opens the model with the flags from OpenDocOption, hands it to
 * the subclass's ProcessModel, and closes it through CloseModel in a finally block, so the model
 * is closed even when processing throws. A model that fails to open is skipped with fileSaved
 * false after its load errors are logged. After a run, SolidWorks may only be closed when no
 * documents remain open; otherwise the base class decides.
 */
using PrivaLor.SolidWorks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolidQueue
{
    public abstract class SolidWorksFileProcessingQueue : FileProcessingQueue<SolidWorksApplicationManager, SolidWorksApplication>
    {
        /// <summary>
        /// Holds the same object passed to the base class as its generic settings, kept here with
        /// its SolidWorks-specific type.
        /// </summary>
        public ISolidWorksProcessingQueueSettings SolidWorksProcessingSettings { get; }

        public SolidWorksFileProcessingQueue(
            IEnumerable<IProcessingFile> files,
            Func<SolidWorksApplicationManager> applicationManagerCreator,
            ISolidWorksProcessingQueueSettings solidWorksProcessingSettings,
            IPdmSettings pdmSettings) :
            base(files, applicationManagerCreator, solidWorksProcessingSettings, pdmSettings)
        {
            SolidWorksProcessingSettings = solidWorksProcessingSettings;
        }

        /// <summary>
        /// Any document still open in SolidWorks blocks closing and supplies the reason; only when
        /// none are open does the base class's rule apply.
        /// </summary>
        protected override bool CanApplicationBeClosedAfterProcessing(SolidWorksApplication application, out string reason)
        {
            //Check to ensure no documents are open
            if (application.GetDocuments().Any())
            {
                reason = "SolidWorks will not be closed as there are open documents";
                return false;
            }

            return base.CanApplicationBeClosedAfterProcessing(application, out reason);
        }

        /// <summary>
        /// Sealed, so subclasses change behaviour through OpenDocOption, OpenModel, ProcessModel
        /// and CloseModel rather than by changing this order of steps.
        /// </summary>
        protected sealed override void ProcessFile(SolidWorksApplication solidworksApplication, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved)
        {
            if (solidworksApplication == null)
            {
                throw new ArgumentNullException(nameof(solidworksApplication));
            }

            if (file is null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            Model model = OpenModel(solidworksApplication, file, readOnly, fileLogger);
            if (model == null)
            {
                fileSaved = false;
                return;
            }

            // The finally makes CloseModel run even if ProcessModel throws; the exception still
            // propagates to the caller after the model is closed.
            try
            {
                //Process the model
                ProcessModel(solidworksApplication, model, file, readOnly, fileLogger, out fileSaved);
            }
            finally
            {
                //Close the model
                CloseModel(solidworksApplication, file, model, fileLogger);
            }
        }

        /// <summary>
        /// Opens with the options of OpenDocOption, which are silent so no dialog stalls an
        /// unattended run; load errors are logged and null is returned.
        /// </summary>
        protected virtual Model OpenModel(SolidWorksApplication solidworksApplication, IFile file, bool readOnly, IReportLogger logger)
        {
            swOpenDocOptions_e options = OpenDocOption(file, readOnly, logger);
            Model model = solidworksApplication.OpenModel(file.FilePath, out var loadError, out var loadWarning, "", options: options);
            if (model == null)
            {
                // loadError can map to several messages, so they are joined with commas into one
                // error entry for this file.
                string failedToOpenDoc = string.Join(", ", ErrorChecking.GetFileLoadErrorMessages(loadError));
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, "Failed to open model. SolidWorks reported: " + failedToOpenDoc));
                return null;
            }

            return model;
        }

        protected abstract void ProcessModel(SolidWorksApplication solidworksApplication, Model model, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved);

        /// <summary>
        /// Called from ProcessFile's finally, including after a failed ProcessModel, so overrides
        /// must cope with a partly processed model.
        /// </summary>
        protected virtual void CloseModel(SolidWorksApplication solidworksApplication, IFile file, Model model, IReportLogger logger)
        {
            solidworksApplication.QuitDoc(model);
        }

        protected virtual swOpenDocOptions_e OpenDocOption(IFile file, bool readOnly, IReportLogger logger)
        {
            // Silent is always set. When readOnly is true, ReadOnly is added, giving Silent |
            // ReadOnly. Overrides can add further flags for each file.
            swOpenDocOptions_e options = swOpenDocOptions_e.swOpenDocOptions_Silent;
            if (readOnly)
            {
                options |= swOpenDocOptions_e.swOpenDocOptions_ReadOnly;
            }

            return options;
        }
    }
}
