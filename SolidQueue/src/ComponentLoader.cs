using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolidQueue
{
    /// <summary>
    /// Reads, through the Document Manager, the files a model references, and theirs in turn, as a
    /// tree in which every file appears once (at the first place it is met).
    /// </summary>
    internal class ComponentLoader
    {
        #region Members

        private readonly DocumentManagerHelper _documentManagerHelper;

        #endregion

        #region Constructors

        public ComponentLoader(DocumentManagerHelper documentManagerHelper)
        {
            _documentManagerHelper = documentManagerHelper ?? throw new ArgumentNullException(nameof(documentManagerHelper));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The referenced files of filePath as a tree. Files that could not be opened (missing,
        /// virtual, or refused by the Document Manager) are still listed, without children; missing
        /// and refused ones are named in warningMessage (null when there is nothing to warn about). Progress is reported
        /// per top-level component (level 0) and per nested one (level 1 and deeper); after a
        /// cancel, what was read so far is returned.
        /// </summary>
        public IEnumerable<ComponentFileToAddViewModel> GetUniqueComponentFiles(string filePath, out string warningMessage, BackgroundWorkerData backgroundWorkerData)
        {
            var warnings = new List<string>();
            var visited = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { filePath };

            var components = LoadChildren(filePath, 0, visited, warnings, backgroundWorkerData, out _);

            warningMessage = warnings.Any() ? string.Join(Environment.NewLine, warnings) : null;
            return components;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Opens filePath once for both its references and whether it is a Toolbox part.
        /// </summary>
        private List<ComponentFileToAddViewModel> LoadChildren(string filePath, int level, HashSet<string> visited, List<string> warnings, BackgroundWorkerData backgroundWorkerData, out bool isToolbox)
        {
            var children = new List<ComponentFileToAddViewModel>();
            isToolbox = false;

            DMDocument document = _documentManagerHelper.GetDocument(filePath, out string errorMessage);
            if (document == null)
            {
                warnings.Add($"Could not read the references of '{filePath}': {errorMessage}");
                return children;
            }

            List<ExternalReference> references;
            try
            {
                isToolbox = document.ToolboxPart == SwDmToolboxPartType.swDmToolboxStandardPart;
                var searchOption = _documentManagerHelper.GetApplication(out _).GetSearchOption();
                references = document.GetAllExternalReferences(searchOption)
                    .Where(r => visited.Add(r.FilePath))
                    .ToList();
            }
            finally
            {
                document.CloseDoc();
            }

            for (int i = 0; i < references.Count; i++)
            {
                if (backgroundWorkerData.CheckCancelled())
                {
                    break;
                }

                ExternalReference reference = references[i];
                string name = Path.GetFileName(reference.FilePath);
                backgroundWorkerData.ReportProgress(level == 0 ? i * 100 / references.Count : 0, new AddComponentProgressBarUserState(name, level));

                bool exists = !reference.IsVirtual && File.Exists(reference.FilePath);
                if (!reference.IsVirtual && !exists)
                {
                    warnings.Add($"The component '{reference.FilePath}' was not found");
                }

                bool isToolboxPart = false;
                var grandChildren = exists
                    ? LoadChildren(reference.FilePath, level + 1, visited, warnings, backgroundWorkerData, out isToolboxPart)
                    : new List<ComponentFileToAddViewModel>();

                var componentFile = new ComponentFileViewModel(
                    name,
                    reference.FilePath,
                    DMApplication.GetDocumentType(reference.FilePath),
                    reference.IsVirtual,
                    isToolboxPart,
                    exists);

                children.Add(new ComponentFileToAddViewModel(componentFile, grandChildren));
            }

            return children;
        }

        #endregion
    }
}
