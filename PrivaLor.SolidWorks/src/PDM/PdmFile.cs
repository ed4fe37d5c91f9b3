using System;
using EPDM.Interop.epdm;


namespace PrivaLor.SolidWorks.PDM
{
	/// <summary>
	/// Wraps a vault file. Related objects are created on first access and cached until
	/// ClearCachedData runs.
	/// </summary>
	public class PdmFile : PdmObject<IEdmFile15>
	{
		private PdmCategory _category;
		private PdmState _currentState;
		private PdmUser _lockedByUser;
		private PdmFolder _lockedInFolder;



		public PdmFile(IEdmFile5 file)
			: base((IEdmFile15)file)
		{ }



		/// <summary>
		/// Category, state and lock folder are cached after first read; a null from the vault stays
		/// uncached and is fetched again next time.
		/// </summary>
		public PdmCategory Category { get { return _category ?? (_category = _baseObject.Category == null ? null : new PdmCategory(_baseObject.Category)); } }
		public int CategoryID { get { return _baseObject.CategoryID; } }
		public string CurrentRevision { get { return _baseObject.CurrentRevision; } }
		public PdmState CurrentState { get { return _currentState ?? (_currentState = _baseObject.CurrentState == null ? null : new PdmState(_baseObject.CurrentState)); } }
		public int CurrentVersion { get { return _baseObject.CurrentVersion; } }
		public EdmFileType FileType { get { return _baseObject.FileType; } }
		public bool IsLocked { get { return _baseObject.IsLocked; } }
		public PdmUser LockedByUser
		{
			get
			{
				// Not cached: each read asks the vault again, and any error is dropped so the
				// result is null.
				return PdmHelpers.TryGetPdmObject<IEdmUser10, PdmUser>(() => (IEdmUser10)_baseObject.LockedByUser, out PdmError pdmError);
			}
		}
		public int LockedByUserID { get { return _baseObject.LockedByUserID; } }
		public PdmFolder LockedInFolder { get { return _lockedInFolder ?? (_lockedInFolder = _baseObject.LockedInFolder == null ? null : new PdmFolder(_baseObject.LockedInFolder)); } }
		public int LockedInFolderID { get { return _baseObject.LockedInFolderID; } }
		public string LockedOnComputer { get { return _baseObject.LockedOnComputer; } }
		public string LockPath { get { return _baseObject.LockPath; } }
		public bool PrivateStateFile { get { return _baseObject.PrivateStateFile; } }



		/// <summary>
		/// Each action below returns true on success; on failure it returns false and pdmError
		/// holds the cause.
		/// </summary>
		public bool IncrementRevision(int parentFolderId, string comment, out PdmError pdmError, EdmIncRevFlags revisionFlags = EdmIncRevFlags.EdmIncFlag_Nothing, int parentWindowHwnd = 0)
		{
			return PdmHelpers.TryAction(() => _baseObject.IncrementRevision(parentWindowHwnd, parentFolderId, comment, (int)revisionFlags), out pdmError);
		}

		public bool LockFile(int parentFolderId, out PdmError pdmError, EdmLockFlag lockFlags = EdmLockFlag.EdmLock_Simple, int parentWindowHwnd = 0)
		{
			return PdmHelpers.TryAction(() => _baseObject.LockFile(parentFolderId, parentWindowHwnd, (int)lockFlags), out pdmError);
		}

		/// <summary>
		/// By default the latest version is fetched after the lock is undone.
		/// </summary>
		public bool UndoLockFile(out PdmError pdmError, bool getLatestVersion = true, int parentWindowHwnd = 0)
		{
			return PdmHelpers.TryAction(() => _baseObject.UndoLockFile(parentWindowHwnd, getLatestVersion), out pdmError);
		}

		public bool UnlockFile(string comment, out PdmError pdmError, EdmUnlockFlag unlockFlags = EdmUnlockFlag.EdmUnlock_Simple, int parentWindowHwnd = 0)
		{
			return PdmHelpers.TryAction(() => _baseObject.UnlockFile(parentWindowHwnd, comment, (int)unlockFlags, null), out pdmError);
		}

		/// <summary>
		/// A folderId of 0 is sent as null, and the version argument stays null, so the underlying
		/// call is given no version or folder.
		/// </summary>
		public bool GetLatestVersion(out PdmError pdmError, int folderId = 0, EdmGetFlag flags = EdmGetFlag.EdmGet_Simple, int parentWindowHwnd = 0)
		{
			return PdmHelpers.TryAction(() =>
			{
				object nextVersionNumber = null;
				object folderIdObject = (folderId == 0 ? null : (object)folderId);
				_baseObject.GetFileCopy(parentWindowHwnd, ref nextVersionNumber, ref folderIdObject, (int)flags, "");
			}, out pdmError);
		}

		/// <summary>
		/// Gets the version number for the copy of the file in the specified folder.
		/// </summary>
		/// <param name="folderId">The ID of the folder that contains the file.</param>
		/// <param name="localVersionIsObsolete">When this method returns, gets set to true if the local version is older than the vault version; otherwise, false.</param>
		/// <param name="pdmError">When this method returns, contains PdmError if an error occurs.</param>
		/// <returns>The version number.</returns>
		public int GetLocalVersionNumber(int folderId, out bool localVersionIsObsolete, out PdmError pdmError)
		{
			return GetLocalVersionNumberPrivate(folderId, out localVersionIsObsolete, out pdmError);
		}

		/// <summary>
		/// Gets the version number for the copy of the file in the specified folder.
		/// </summary>
		/// <param name="folderPath">The full path of the folder that contains the file.</param>
		/// <param name="localVersionIsObsolete">When this method returns, gets set to true if the local version is older than the vault version; otherwise, false.</param>
		/// <param name="pdmError">When this method returns, contains PdmError if an error occurs.</param>
		/// <returns>The version number.</returns>
		public int GetLocalVersionNumber(string folderPath, out bool localVersionIsObsolete, out PdmError pdmError)
		{
			if (string.IsNullOrWhiteSpace(folderPath))
				throw new ArgumentNullException(nameof(folderPath));
			// A trailing backslash is added so "C:\Vault\A" and "C:\Vault\A\" are both sent as
			// "C:\Vault\A\".
			if (!folderPath.EndsWith("\\"))
				folderPath += "\\";
			return GetLocalVersionNumberPrivate(folderPath, out localVersionIsObsolete, out pdmError);
		}

		/// <summary>
		/// Takes either an int ID or a path string, because the underlying call accepts either
		/// through one ref object.
		/// </summary>
		private int GetLocalVersionNumberPrivate(object folderIdOrPath, out bool localVersionIsObsolete, out PdmError pdmError)
		{
			var result = PdmHelpers.TryGetObject(() =>
			{
				object folder = folderIdOrPath;
				int version = _baseObject.GetLocalVersionNo2(ref folder, out bool isObsolete);
				return (version, isObsolete);
			}, out pdmError);

			// On error the tuple holds defaults, so the result is 0 and obsolete is false, with
			// pdmError set.
			localVersionIsObsolete = result.isObsolete;
			return result.version;
		}

		/// <summary>
		/// Gets the revision name for the local copy of the file in the specified folder.
		/// </summary>
		/// <param name="folderId">The ID of the folder that contains the local copy.</param>
		/// <param name="pdmError">When this method returns, contains PdmError if an error occurs.</param>
		/// <returns>The revision name.</returns>
		/// <remarks>
		/// If the folder contains multiple copies of the file, the revision name is of the most recent version.
		/// </remarks>
		public string GetLocalRevisionName(int folderId, out PdmError pdmError)
		{
			return GetLocalRevisionNamePrivate(folderId, out pdmError);
		}

		/// <summary>
		/// Gets the revision name for the local copy of the file in the specified folder.
		/// </summary>
		/// <param name="folderPath">The full path of the folder that contains the local copy.</param>
		/// <param name="pdmError">When this method returns, contains PdmError if an error occurs.</param>
		/// <returns>The revision name.</returns>
		/// <remarks>
		/// If the folder contains multiple copies of the file, the revision name is of the most recent version.
		/// </remarks>
		public string GetLocalRevisionName(string folderPath, out PdmError pdmError)
		{
			if (string.IsNullOrWhiteSpace(folderPath))
				throw new ArgumentNullException(nameof(folderPath));
			// Same trailing-backslash rule as GetLocalVersionNumber.
			if (!folderPath.EndsWith("\\"))
				folderPath += "\\";
			return GetLocalRevisionNamePrivate(folderPath, out pdmError);
		}

		private string GetLocalRevisionNamePrivate(object folderIdOrPath, out PdmError pdmError)
		{
			return PdmHelpers.TryGetObject(() =>
			{
				object folder = folderIdOrPath;
				return _baseObject.GetLocalRevisionName(ref folder);
			}, out pdmError);
		}



		/// <summary>
		/// Drops every cached related object so the next access reads from the vault again.
		/// </summary>
		protected override void ClearCachedData()
		{
			_currentState = null;
			_category = null;
			_lockedByUser = null;
			_lockedInFolder = null;
		}
	}
}
