using System;
using System.Collections.Generic;
using System.Linq;

using EPDM.Interop.epdm;


namespace PrivaLor.SolidWorks.PDM
{
	/// <summary>
	/// Wraps a PDM vault. <see cref="GetPdmVault"/> makes one through the PDM client; it must be
	/// logged in to before its files and folders can be read.
	/// </summary>
	public class PdmVault : SolidWorksObject<IEdmVault8>
	{
		private PdmFolder _rootFolder;

		public PdmVault(IEdmVault5 vault)
			: base((IEdmVault8)vault)
		{ }

		/// <summary>
		/// Makes a new vault object through the PDM client. Returns null when the client cannot
		/// make one, e.g. when PDM is not installed on this machine.
		/// </summary>
		public static PdmVault GetPdmVault()
		{
			try
			{
				return new PdmVault(new EdmVault5());
			}
			catch (Exception)
			{
				return null;
			}
		}

		public bool IsLoggedIn { get { return _baseObject.IsLoggedIn; } }
		public string Name { get { return _baseObject.Name; } }
		/// <summary>
		/// The root folder is read after login and kept; it is null before login.
		/// </summary>
		public PdmFolder RootFolder { get { return _rootFolder ?? (_rootFolder = _baseObject.RootFolder == null ? null : new PdmFolder(_baseObject.RootFolder)); } }
		public string RootFolderPath { get { return _baseObject.RootFolderPath; } }

		/// <summary>
		/// Logs in to the named vault with a user name and password.
		/// </summary>
		/// <returns>True when logged in; otherwise pdmError tells why.</returns>
		public bool LoginEx(string userName, string password, string vaultName, out PdmError pdmError)
		{
			return PdmHelpers.TryAction(() => _baseObject.Login(userName, password, vaultName), out pdmError);
		}

		/// <summary>
		/// Logs in to the named vault as the Windows user.
		/// </summary>
		public bool LoginAuto(string vaultName, out PdmError pdmError, int parentWindowHwnd = 0)
		{
			return PdmHelpers.TryAction(() => _baseObject.LoginAuto(vaultName, parentWindowHwnd), out pdmError);
		}

		/// <summary>
		/// Gets the name of the vault a local path lies in. Returns null when the path is in no
		/// vault view; no login is needed.
		/// </summary>
		public string GetVaultNameFromPath(string path, out PdmError pdmError)
		{
			return PdmHelpers.TryGetObject(() => _baseObject.GetVaultNameFromPath(path), out pdmError);
		}

		/// <summary>
		/// Gets a file of the vault by its local path, and the folder it was found in. Returns null
		/// when the file is not in the vault.
		/// </summary>
		public PdmFile GetFileFromPath(string filePath, out PdmFolder folder, out PdmError pdmError)
		{
			IEdmFolder5 parentFolder = null;
			var file = PdmHelpers.TryGetObject(() => _baseObject.GetFileFromPath(filePath, out parentFolder), out pdmError);

			folder = parentFolder == null ? null : new PdmFolder(parentFolder);
			return file == null ? null : new PdmFile(file);
		}

		/// <summary>
		/// Gets a folder of the vault by its local path. Returns null when the folder is not in
		/// the vault.
		/// </summary>
		public PdmFolder GetFolderFromPath(string folderPath, out PdmError pdmError)
		{
			var folder = PdmHelpers.TryGetObject(() => _baseObject.GetFolderFromPath(folderPath), out pdmError);
			return folder == null ? null : new PdmFolder(folder);
		}

		/// <summary>
		/// Gets the vault views set up on this machine.
		/// </summary>
		/// <param name="loggedInOnly">True for only the views this user is logged in to.</param>
		public List<PdmVaultViewInfo> GetVaultViews(bool loggedInOnly)
		{
			_baseObject.GetVaultViews(out EdmViewInfo[] views, loggedInOnly);
			return views?.Select(v => new PdmVaultViewInfo(v.mbsVaultName, v.mbsPath)).ToList() ?? new List<PdmVaultViewInfo>();
		}

		public override string ToString() => Name;
	}
}
