using PrivaLor.SolidWorks.PDM;

namespace SolidQueue
{
    /// <summary>
    /// Batch file item representing a file that the user chooses to process, this file can be opened or closed.
    /// </summary>
    public interface IBatchFileItem : IFile
    {
        /// <summary>
        /// File root path name, this should starts with drive letter
        /// </summary>
        string Directory { get; }

        /// <summary>
        /// File name with extension
        /// </summary>
        string FileNameWithExtension { get; }

        /// <summary>
        /// File type
        /// </summary>
        FileTypeE FileType { get; }

        /// <summary>
        /// File type icon path
        /// </summary>
        string FileTypeIcon { get; }

        /// <summary>
        /// Does the file exist on the disk
        /// </summary>
        bool ExistsOnDisk { get; }

        /// <summary>
        /// Does the file exist on the disk or PDM vault
        /// </summary>
        bool Exists { get; }

        /// <summary>
        /// File size on the disk
        /// </summary>
        long Size { get; }

        /// <summary>
        /// Last time the file was modified
        /// </summary>
        string DateModified { get; }

        /// <summary>
        /// First time the file was created
        /// </summary>
        string DateCreated { get; }

        /// <summary>
        /// PDM vault name
        /// </summary>
        string PdmVaultName { get; }

        /// <summary>
        /// Get file document type
        /// </summary>
        SolidWorks.Interop.swconst.swDocumentTypes_e GetDocumentType();

        /// <summary>
        /// Fetches and generates a report about this file
        /// </summary>
        /// <param name="report"></param>
        ISolidQueueReport GetFileReport(ISolidQueueReport report);

        /// <summary>
        /// Check whether the file exists inside the attached PDM vault (if any)
        /// </summary>
        /// <param name="pdmVault"></param>
        /// <returns></returns>
        bool CheckFileExistsInPdmVault(PdmVault pdmVault);

        /// <summary>
        /// Rechecks whether the file exists on disk
        /// </summary>
        /// <param name="pdmVault"></param>
        void Refresh(PdmVault pdmVault);
    }
}
