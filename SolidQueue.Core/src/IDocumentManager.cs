using System;
using System.Collections.Generic;

namespace SolidQueue
{
    /// <summary>
    /// Document manager service that stores all documents created by a task
    /// </summary>
    public interface IDocumentManager
    {
        /// <summary>
        /// List of SolidWorks documents tracked through the tasks
        /// </summary>
        IEnumerable<IDocument> Documents { get; }

        /// <summary>
        /// List of Exported files tracked by the tasks
        /// </summary>
        IEnumerable<IExportFile> ExportFiles { get; }

        /// <summary>
        /// Get document for a specified task; respecting overwrite and based on the documentName and filePath. Creating a new document or returning an existing
        /// document that was already tracked.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="task"></param>
        /// <param name="documentName"></param>
        /// <param name="filePath"></param>
        /// <param name="overwriteExisting"></param>
        /// <param name="createNewDocumentAction"></param>
        /// <param name="createdNewDocument"></param>
        T GetDocument<T>(ISolidQueueTask task, string documentName, string filePath, bool overwriteExisting, Func<T> createNewDocumentAction, out bool createdNewDocument) where T : IDocument;

        /// <summary>
        /// Track an exported file against a task and a file/model (optional)
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="task"></param>
        /// <param name="file"></param>
        /// <param name="logger"></param>
        void RegisterExportFile(string filePath, ISolidQueueTask task, IFile? file, IReportLogger logger);

        /// <summary>
        /// Get list of registered exported files against a task and a file/model (optional)
        /// </summary>
        /// <param name="task"></param>
        /// <param name="file"></param>
        List<IExportFile> GetExportFiles(ISolidQueueTask task, IFile file);

        /// <summary>
        /// Get list of registered exported files against a file/model
        /// </summary>
        /// <param name="file"></param>
        List<IExportFile> GetExportFiles(IFile file);
    }
}
