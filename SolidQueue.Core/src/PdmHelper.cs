using System;
using System.IO;

using PrivaLor.SolidWorks.PDM;

namespace SolidQueue
{
    /// <summary>
    /// Vault checks and check-outs for the queue and its tasks. Every member accepts a missing or
    /// logged-out vault, in which case files are treated as plain files on disk.
    /// </summary>
    public class PdmHelper
    {
        #region Public methods

        /// <summary>
        /// Whether the file is in the logged-in vault, with the name of the vault its path lies in.
        /// Without a logged-in vault the file is never in it and the name is empty.
        /// </summary>
        public static ExistsInPdmResult ExistsInPdm(PdmVault pdmVault, string filePath)
        {
            if (pdmVault?.IsLoggedIn != true || string.IsNullOrWhiteSpace(filePath))
            {
                return new ExistsInPdmResult(false, string.Empty);
            }

            string vaultName = pdmVault.GetVaultNameFromPath(filePath, out PdmError _);
            if (string.IsNullOrEmpty(vaultName))
            {
                return new ExistsInPdmResult(false, string.Empty);
            }

            return new ExistsInPdmResult(pdmVault.GetFileFromPath(filePath, out PdmFolder _, out PdmError _) != null, vaultName);
        }

        /// <summary>
        /// A vault file can be overwritten unless it is checked out on another computer; its
        /// check-out follows in CheckoutFile. A file outside the vault must not be read-only nor
        /// held open by another program. A file that does not exist can always be written.
        /// </summary>
        public bool CanFileBeOverwritten(PdmVault pdmVault, string filePath, IReportLogger logger)
        {
            if (ExistsInPdm(pdmVault, filePath).ExistsInLoggedInPdm)
            {
                PdmFile pdmFile = pdmVault.GetFileFromPath(filePath, out PdmFolder _, out PdmError _);
                if (pdmFile.IsLocked && !IsLockedOnThisComputer(pdmFile))
                {
                    logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The file '{filePath}' cannot be overwritten as it is checked out on '{pdmFile.LockedOnComputer}'"));
                    return false;
                }

                return true;
            }

            if (!File.Exists(filePath))
            {
                return true;
            }

            if (File.GetAttributes(filePath).HasFlag(FileAttributes.ReadOnly))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The file '{filePath}' cannot be overwritten as it is read-only"));
                return false;
            }

            // Opening the file without sharing fails while another program holds it open.
            try
            {
                using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The file '{filePath}' cannot be overwritten as it is in use: {ex.Message}"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a vault file out so it can be written. A file outside the logged-in vault, or
        /// already checked out on this computer, needs nothing and is reported as processed but not
        /// checked out, so the caller does not check it in afterwards.
        /// </summary>
        /// <param name="parentFolder">Folder to check the file out into; null takes the folder the
        /// file is found in.</param>
        public CheckOutFileResult CheckoutFile(PdmVault pdmVault, string filePath, IReportLogger logger, PdmFolder parentFolder)
        {
            if (!ExistsInPdm(pdmVault, filePath).ExistsInLoggedInPdm)
            {
                return new CheckOutFileResult(true);
            }

            PdmFile pdmFile = pdmVault.GetFileFromPath(filePath, out PdmFolder folder, out PdmError _);
            if (pdmFile.IsLocked)
            {
                if (IsLockedOnThisComputer(pdmFile))
                {
                    return new CheckOutFileResult(true);
                }

                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"The file '{filePath}' cannot be checked out as it is checked out on '{pdmFile.LockedOnComputer}'"));
                return new CheckOutFileResult(false);
            }

            if (!pdmFile.LockFile((parentFolder ?? folder).Id, out PdmError pdmError))
            {
                logger.Log(new ReportEntry(ReportEntryTypeE.Error, $"Failed to check out '{filePath}': {pdmError}"));
                return new CheckOutFileResult(false);
            }

            logger.Log(new ReportEntry(ReportEntryTypeE.PDM, $"Checked out '{filePath}'"));
            return new CheckOutFileResult(true, true);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// A lock without a computer name counts as this computer's.
        /// </summary>
        private static bool IsLockedOnThisComputer(PdmFile pdmFile)
        {
            return string.IsNullOrEmpty(pdmFile.LockedOnComputer)
                || pdmFile.LockedOnComputer.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion Private methods
    }
}
