using System;
using System.Collections.Generic;
using System.IO;

using EPDM.Interop.epdm;
using EPDM.Interop.EPDMResultCode;


namespace PrivaLor.SolidWorks.PDM
{
	/// <summary>
	/// Wraps a vault folder; its parent folder is cached after first read.
	/// </summary>
	public class PdmFolder : PdmObject<IEdmFolder11>
	{
		private PdmFolder _parentFolder;

		public PdmFolder(IEdmFolder5 folder)
			: base((IEdmFolder11)folder)
		{ }

		public string LocalPath { get { return _baseObject.LocalPath; } }
		public PdmFolder ParentFolder { get { return _parentFolder ?? (_parentFolder = _baseObject.ParentFolder == null ? null : new PdmFolder(_baseObject.ParentFolder)); } }

		/// <summary>
		/// Adds a new file to this folder.
		/// </summary>
		/// <param name="filePath">Full path of the file to add.</param>
		/// <param name="successCode">Returns how the new file was added.</param>
		/// <param name="pdmError">Returns any errors that could occur while trying to add the file.</param>
		/// <param name="flag">Specifies the options for adding a file.</param>
		/// <param name="newFileName">Used with the flag parameter set to EdmAddFlag.EdmAdd_PreventAutoName to give the new file in the vault a different name than the file on disk.</param>
		/// <param name="parentWindowHwnd">Window handle of the parent window for any dialog boxes that the method displays.</param>
		/// <returns>The file ID of the file that was added, or 0 if the file was not added because a file with the same name is already in the vault.</returns>
		public int AddFile(string filePath, out EdmResultSuccessCodes_e successCode, out PdmError pdmError, EdmAddFlag flag = EdmAddFlag.EdmAdd_Simple, string newFileName = "", int parentWindowHwnd = 0)
		{
			try
			{
				// Both the new file ID and the success code are returned from one call so they
				// come from the same attempt.
				var (addedFileId, resultSuccessCode) = PdmHelpers.TryGetObject(() =>
				{
					int resultSuccessCodeInt;
					int fileId = _baseObject.AddFile2(parentWindowHwnd, filePath, out resultSuccessCodeInt, newFileName, (int)flag);
					return (fileId, successCode: (EdmResultSuccessCodes_e)resultSuccessCodeInt);
				}, out pdmError);

				successCode = resultSuccessCode;
				return addedFileId;
			}
			catch (FileNotFoundException ex)
			{
				pdmError = new PdmError(EPDM.Interop.EPDMResultCode.EdmResultErrorCodes_e.E_EDM_FILE_NOT_FOUND, ex.Message);
				successCode = 0;
				return 0;
			}
		}

		public PdmFolder CreateFolderPath(string folderPath, out PdmError pdmError, int parentWindowHwnd = 0)
		{
			// A full path under this folder is cut to a relative one, e.g. LocalPath "C:\V\A" and
			// "C:\V\A\B\C" becomes "\B\C".
			if (folderPath.StartsWith(LocalPath))
				folderPath = folderPath.Substring(LocalPath.Length);
			return PdmHelpers.TryGetPdmObject<IEdmFolder11, PdmFolder>(() => (IEdmFolder11)_baseObject.CreateFolderPath(folderPath, parentWindowHwnd), out pdmError);
		}

		public IEdmPos5 GetFirstFilePosition()
		{
			return _baseObject.GetFirstFilePosition();
		}

		public IEdmPos5 GetFirstLabelPosition()
		{
			return _baseObject.GetFirstLabelPosition();
		}

		public IEdmPos5 GetFirstSubFolderPosition()
		{
			return _baseObject.GetFirstSubFolderPosition();
		}

		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="position"/> is null or invalid.</exception>
		public PdmFolder GetNextSubFolder(IEdmPos5 position)
		{
			// A null or finished position is refused before the vault call.
			if (position == null || position.IsNull) throw new ArgumentNullException(nameof(position));
			IEdmFolder5 folder = _baseObject.GetNextSubFolder(position);
			if (folder == null) return null;
			return new PdmFolder(folder);
		}

		public List<PdmFolder> GetSubFolders(bool recursive)
		{
			List<PdmFolder> subFolders = new List<PdmFolder>();

			var position = GetFirstSubFolderPosition();
			// GetNextSubFolder moves the position forward, which ends the loop once it reaches the
			// end.
			while (!position.IsNull)
			{
				var subFolder = GetNextSubFolder(position);
				subFolders.Add(subFolder);
				if (recursive)
				{
					// With recursive set, each subfolder's descendants come right after it, so the
					// order is depth-first.
					subFolders.AddRange(subFolder.GetSubFolders(true));
				}
			}

			return subFolders;
		}

		/// <exception cref="System.ArgumentNullException">Thrown when the <paramref name="position"/> is null or invalid.</exception>
		public PdmFile GetNextFile(IEdmPos5 position)
		{
			if (position == null || position.IsNull) throw new ArgumentNullException(nameof(position));
			IEdmFile5 file = _baseObject.GetNextFile(position);
			if (file == null) return null;
			return new PdmFile(file);
		}

		public List<PdmFile> GetFiles()
		{
			List<PdmFile> files = new List<PdmFile>();

			var position = GetFirstFilePosition();
			// GetNextFile moves the position forward; files are listed in vault order.
			while (!position.IsNull)
			{
				var file = GetNextFile(position);
				files.Add(file);
			}

			return files;
		}

		protected override void ClearCachedData()
		{
			_parentFolder = null;
		}
	}
}
