// Stand-in for the SolidWorks API (a CAD system, not rebuilt): SolidWorks PDM (EPDM.Interop.epdm).
// The vault is a local folder: the environment variable SOLIDWORKS_STANDIN_PDM_VAULT names it (no
// vault when it is not set), or the folder is handed to new EdmVault5(folder). The vault's name is the
// folder's name. The files under the folder when the vault is first used are in the vault at version
// 1, checked in; later files join with AddFile2. Lock = check-out (the file becomes writable), unlock
// = check-in (version + 1, the file becomes read-only), undo lock = check-in without a new version.
// The vault's record (ids, versions, who holds a file) is the file .vault.json in the folder.
// Failures are COMExceptions whose ErrorCode is an EdmResultErrorCodes_e value (see VaultErrors).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using EPDM.Interop.EPDMResultCode;
using SolidWorks.StandIn;

namespace SolidWorks.StandIn
{
    /// <summary>The error codes the stand-in vault fails with.</summary>
    public static class VaultErrors
    {
        public const EdmResultErrorCodes_e FileNotFound = EdmResultErrorCodes_e.E_EDM_FILE_NOT_FOUND;
        public const EdmResultErrorCodes_e NotLoggedIn = (EdmResultErrorCodes_e)2;
        public const EdmResultErrorCodes_e LoginFailed = (EdmResultErrorCodes_e)4;
        /// <summary>The file is checked out already (by anyone).</summary>
        public const EdmResultErrorCodes_e FileLocked = (EdmResultErrorCodes_e)8;
        /// <summary>The file is not checked out, or not by this user.</summary>
        public const EdmResultErrorCodes_e FileNotLocked = (EdmResultErrorCodes_e)16;
        public const EdmResultErrorCodes_e FileExists = (EdmResultErrorCodes_e)32;

        internal static COMException Error(EdmResultErrorCodes_e code, string message) => new(message, (int)code);
    }

    internal class VaultRecord
    {
        public int NextId { get; set; } = 1;
        public Dictionary<string, int> Folders { get; set; } = new(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, VaultFileRecord> Files { get; set; } = new(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, int> Users { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    }

    internal class VaultFileRecord
    {
        public int Id { get; set; }
        public int Version { get; set; }
        public string LockedBy { get; set; }
        public string LockedOn { get; set; }
        public int LockedInFolder { get; set; }
    }

    /// <summary>The vault's folder and record; every change is written back at once.</summary>
    internal class VaultStore
    {
        public const string RecordName = ".vault.json";
        private static readonly JsonSerializerOptions Json = new() { WriteIndented = true };

        public VaultStore(string root) { Root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }

        public string Root { get; }
        public string Name => Path.GetFileName(Root);
        public string User { get; set; }

        private string RecordPath => Path.Combine(Root, RecordName);

        public bool Contains(string path)
        {
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(full, Root, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        public string Relative(string path) => Path.GetRelativePath(Root, Path.GetFullPath(path));

        public string Full(string relative) => relative == "." ? Root : Path.Combine(Root, relative);

        /// <summary>The record; the first read takes in every file under the folder, checked in.</summary>
        public VaultRecord Read()
        {
            if (File.Exists(RecordPath))
            {
                var record = JsonSerializer.Deserialize<VaultRecord>(File.ReadAllText(RecordPath), Json);
                record.Folders = new Dictionary<string, int>(record.Folders, StringComparer.OrdinalIgnoreCase);
                record.Files = new Dictionary<string, VaultFileRecord>(record.Files, StringComparer.OrdinalIgnoreCase);
                record.Users = new Dictionary<string, int>(record.Users, StringComparer.OrdinalIgnoreCase);
                return record;
            }
            var first = new VaultRecord();
            FolderId(first, ".");
            foreach (var file in Directory.EnumerateFiles(Root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileName(file) == RecordName)
                {
                    continue;
                }
                FolderId(first, Relative(Path.GetDirectoryName(file)));
                first.Files[Relative(file)] = new VaultFileRecord { Id = first.NextId++, Version = 1 };
                SetReadOnly(file, true);
            }
            Write(first);
            return first;
        }

        public void Write(VaultRecord record) => File.WriteAllText(RecordPath, JsonSerializer.Serialize(record, Json));

        public int FolderId(VaultRecord record, string relative)
        {
            if (!record.Folders.TryGetValue(relative, out var id))
            {
                id = record.NextId++;
                record.Folders[relative] = id;
            }
            return id;
        }

        public int UserId(VaultRecord record, string user)
        {
            if (!record.Users.TryGetValue(user, out var id))
            {
                id = record.Users.Count + 1;
                record.Users[user] = id;
            }
            return id;
        }

        public static void SetReadOnly(string path, bool readOnly)
        {
            if (!File.Exists(path))
            {
                return;
            }
            var attributes = File.GetAttributes(path);
            File.SetAttributes(path, readOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly);
        }

        public void RequireLogin()
        {
            if (User == null)
            {
                throw VaultErrors.Error(VaultErrors.NotLoggedIn, "Not logged in to the vault.");
            }
        }
    }

    internal partial class VaultFolder : ComObject
    {
        private readonly EPDM.Interop.epdm.EdmVault5 _vault;
        private readonly VaultStore _store;
        private readonly string _relative;

        public VaultFolder(EPDM.Interop.epdm.EdmVault5 vault, VaultStore store, string relative)
        {
            _vault = vault;
            _store = store;
            _relative = relative;
        }

        protected override Type ComInterface => typeof(EPDM.Interop.epdm.IEdmFolder11);

        public int ID
        {
            get
            {
                var record = _store.Read();
                var id = _store.FolderId(record, _relative);
                _store.Write(record);
                return id;
            }
        }

        public string Name => _relative == "." ? _store.Name : Path.GetFileName(LocalPath);
        public string LocalPath => _store.Full(_relative);
        public object Vault => _vault;
        /// <summary>
        /// Does nothing here, while PDM's Refresh reloads the folder from the database; every
        /// member here reads .vault.json afresh instead.
        /// </summary>
        public void Refresh() { }

        public object ParentFolder => _relative == "." ? null : new VaultFolder(_vault, _store, _store.Relative(Path.GetDirectoryName(LocalPath))).Com;

        /// <summary>
        /// Adds a file to this folder (copying it here when it is elsewhere); it stays checked out
        /// to the user at version 0 until its first check-in.
        /// </summary>
        public int AddFile2(int parentWindowHwnd, string filePath, out int successCode, string newFileName, int flags)
        {
            successCode = 0;
            _store.RequireLogin();
            if (!File.Exists(filePath))
            {
                throw VaultErrors.Error(VaultErrors.FileNotFound, $"The file '{filePath}' was not found.");
            }
            var target = Path.Combine(LocalPath, string.IsNullOrEmpty(newFileName) ? Path.GetFileName(filePath) : newFileName);
            var record = _store.Read();
            var relative = _store.Relative(target);
            if (record.Files.ContainsKey(relative))
            {
                throw VaultErrors.Error(VaultErrors.FileExists, $"The file '{target}' is in the vault already.");
            }
            if (!string.Equals(Path.GetFullPath(filePath), target, StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(filePath, target);
            }
            var file = new VaultFileRecord
            {
                Id = record.NextId++,
                Version = 0,
                LockedBy = _store.User,
                LockedOn = Environment.MachineName,
                LockedInFolder = _store.FolderId(record, _relative),
            };
            record.Files[relative] = file;
            _store.Write(record);
            return file.Id;
        }

        public object CreateFolderPath(string folderPath, int parentWindowHwnd)
        {
            _store.RequireLogin();
            var full = Path.IsPathRooted(folderPath) && _store.Contains(folderPath)
                ? Path.GetFullPath(folderPath)
                : Path.GetFullPath(Path.Combine(LocalPath, folderPath.TrimStart('\\', '/')));
            if (!_store.Contains(full))
            {
                throw VaultErrors.Error(VaultErrors.FileNotFound, $"'{folderPath}' is not in the vault.");
            }
            Directory.CreateDirectory(full);
            var record = _store.Read();
            _store.FolderId(record, _store.Relative(full));
            _store.Write(record);
            return new VaultFolder(_vault, _store, _store.Relative(full)).Com;
        }

        public object GetFirstFilePosition()
        {
            var record = _store.Read();
            var files = record.Files.Keys
                .Where(f => string.Equals(_store.Relative(Path.GetDirectoryName(_store.Full(f))), _relative, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Select(f => (object)new VaultFile(_vault, _store, f).Com)
                .ToList();
            return new VaultPosition(files).Com;
        }

        public object GetFirstSubFolderPosition() =>
            new VaultPosition(Directory.GetDirectories(LocalPath).OrderBy(d => d, StringComparer.OrdinalIgnoreCase)
                .Select(d => (object)new VaultFolder(_vault, _store, _store.Relative(d)).Com).ToList()).Com;

        /// <summary>
        /// Always empty here, unlike PDM, which lists the folder's labels.
        /// </summary>
        public object GetFirstLabelPosition() => new VaultPosition(new List<object>()).Com;

        public object GetNextFile(object position) => ComObject.From<VaultPosition>(position)?.Next();

        public object GetNextSubFolder(object position) => ComObject.From<VaultPosition>(position)?.Next();
    }

    internal partial class VaultPosition : ComObject
    {
        private readonly List<object> _items;
        private int _index;

        public VaultPosition(List<object> items) { _items = items; }

        protected override Type ComInterface => typeof(EPDM.Interop.epdm.IEdmPos5);

        public bool IsNull => _index >= _items.Count;

        public object Next() => IsNull ? null : _items[_index++];
    }

    internal partial class VaultUser : ComObject
    {
        public VaultUser(string name, int id)
        {
            Name = name;
            ID = id;
        }

        protected override Type ComInterface => typeof(EPDM.Interop.epdm.IEdmUser10);

        public string Name { get; }
        public int ID { get; }
        public string FullName => Name;
    }

    internal partial class VaultFile : ComObject
    {
        private readonly EPDM.Interop.epdm.EdmVault5 _vault;
        private readonly VaultStore _store;
        private readonly string _relative;

        public VaultFile(EPDM.Interop.epdm.EdmVault5 vault, VaultStore store, string relative)
        {
            _vault = vault;
            _store = store;
            _relative = relative;
        }

        protected override Type ComInterface => typeof(EPDM.Interop.epdm.IEdmFile15);

        private VaultFileRecord Record => _store.Read().Files[_relative];
        private string FullPath => _store.Full(_relative);

        public int ID => Record.Id;
        public string Name => Path.GetFileName(_relative);
        public object Vault => _vault;
        /// <summary>
        /// Does nothing here, while PDM's Refresh reloads the file's data from the database; every
        /// property here goes back to .vault.json on each read, so nothing is held between calls.
        /// </summary>
        public void Refresh() { }
        public int CurrentVersion => Record.Version;
        /// <summary>
        /// Always empty in this stub, unlike PDM, where a file that has been given a revision
        /// reports its revision name.
        /// </summary>
        public string CurrentRevision => string.Empty;
        public bool IsLocked => Record.LockedBy != null;
        public string LockedOnComputer => Record.LockedOn ?? string.Empty;
        public string LockPath => IsLocked ? FullPath : string.Empty;
        public int LockedInFolderID => Record.LockedInFolder;

        public object LockedInFolder => IsLocked ? new VaultFolder(_vault, _store, _store.Relative(Path.GetDirectoryName(FullPath))).Com : null;

        public int LockedByUserID
        {
            get
            {
                var record = _store.Read();
                var user = record.Files[_relative].LockedBy;
                return user == null ? 0 : _store.UserId(record, user);
            }
        }

        public object LockedByUser
        {
            get
            {
                var user = Record.LockedBy;
                return user == null ? null : new VaultUser(user, LockedByUserID).Com;
            }
        }

        /// <summary>
        /// The local copy is the vault file itself, so this gives the current version and
        /// isObsolete is always false, unlike PDM, where the local cache can hold an older version
        /// than the vault.
        /// </summary>
        public int GetLocalVersionNo2(ref object folder, out bool isObsolete)
        {
            isObsolete = false;
            return Record.Version;
        }

        public string GetLocalRevisionName(ref object folder) => string.Empty;

        /// <summary>Check-out: the file must be on disk and checked out by no one.</summary>
        public void LockFile(int parentFolderId, int parentWindowHwnd, int flags)
        {
            // parentFolderId, flags and the window handle are ignored: the folder recorded as the
            // lock folder is always the file's own folder, whereas PDM takes the parent folder
            // argument into account.
            _store.RequireLogin();
            var record = _store.Read();
            var file = record.Files[_relative];
            if (!File.Exists(FullPath))
            {
                throw VaultErrors.Error(VaultErrors.FileNotFound, $"The file '{FullPath}' was not found.");
            }
            if (file.LockedBy != null)
            {
                throw VaultErrors.Error(VaultErrors.FileLocked, $"The file '{Name}' is checked out by {file.LockedBy}.");
            }
            file.LockedBy = _store.User;
            file.LockedOn = Environment.MachineName;
            file.LockedInFolder = _store.FolderId(record, _store.Relative(Path.GetDirectoryName(FullPath)));
            _store.Write(record);
            VaultStore.SetReadOnly(FullPath, false);
        }

        /// <summary>Check-in: a new version.</summary>
        public void UnlockFile(int parentWindowHwnd, string comment, int flags, object arg3) => Release(true);

        /// <summary>Undo check-out: no new version.</summary>
        public void UndoLockFile(int parentWindowHwnd, bool getLatestVersion) => Release(false);

        /// <summary>
        /// The check-in comment passed to UnlockFile is dropped and no version history is kept,
        /// only the version number; PDM stores the comment with the new version. Undo check-out
        /// here also ignores getLatestVersion.
        /// </summary>
        private void Release(bool newVersion)
        {
            _store.RequireLogin();
            var record = _store.Read();
            var file = record.Files[_relative];
            if (file.LockedBy == null || !string.Equals(file.LockedBy, _store.User, StringComparison.OrdinalIgnoreCase))
            {
                throw VaultErrors.Error(VaultErrors.FileNotLocked, $"The file '{Name}' is not checked out by {_store.User}.");
            }
            if (newVersion)
            {
                file.Version++;
            }
            file.LockedBy = null;
            file.LockedOn = null;
            file.LockedInFolder = 0;
            _store.Write(record);
            VaultStore.SetReadOnly(FullPath, true);
        }
    }
}

namespace EPDM.Interop.epdm
{
    public partial class EdmVault5
    {
        /// <summary>The setting naming the vault's folder.</summary>
        public const string RootFolderVariable = "SOLIDWORKS_STANDIN_PDM_VAULT";

        private readonly VaultStore _store;

        /// <summary>The vault in the folder the setting names; none when it is not set.</summary>
        public EdmVault5() : this(Environment.GetEnvironmentVariable(RootFolderVariable)) { }

        /// <summary>The vault in a folder; null or empty gives no vault.</summary>
        public EdmVault5(string rootFolder)
        {
            _store = string.IsNullOrWhiteSpace(rootFolder) || !Directory.Exists(rootFolder) ? null : new VaultStore(rootFolder);
        }

        public bool IsLoggedIn => _store?.User != null;

        public string Name => _store?.Name;

        public string RootFolderPath => _store?.Root;

        public IEdmFolder5 RootFolder => IsLoggedIn ? (IEdmFolder5)new VaultFolder(this, _store, ".").Com : null;

        /// <summary>
        /// The password is never checked here, unlike PDM, which rejects a wrong one; any non-blank
        /// user name logs in to a vault of the right name.
        /// </summary>
        public void Login(string userName, string password, string vaultName)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw VaultErrors.Error(VaultErrors.LoginFailed, "No user name.");
            }
            Enter(userName, vaultName);
        }

        public void LoginAuto(string vaultName, int parentWindowHwnd) => Enter(Environment.UserName, vaultName);

        private void Enter(string userName, string vaultName)
        {
            if (_store == null || !string.Equals(vaultName, _store.Name, StringComparison.OrdinalIgnoreCase))
            {
                throw VaultErrors.Error(VaultErrors.LoginFailed, $"There is no vault '{vaultName}'.");
            }
            _store.User = userName;
            _store.Read();
        }

        public string GetVaultNameFromPath(string path) =>
            _store != null && !string.IsNullOrWhiteSpace(path) && _store.Contains(path) ? _store.Name : null;

        /// <summary>A file in the vault, or null; parentFolder is its folder when that is in the vault.</summary>
        public IEdmFile5 GetFileFromPath(string filePath, out IEdmFolder5 parentFolder)
        {
            parentFolder = null;
            _store?.RequireLogin();
            if (_store == null || !_store.Contains(filePath))
            {
                return null;
            }
            var folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (Directory.Exists(folder))
            {
                parentFolder = (IEdmFolder5)new VaultFolder(this, _store, _store.Relative(folder)).Com;
            }
            var relative = _store.Relative(filePath);
            return _store.Read().Files.ContainsKey(relative) ? (IEdmFile5)new VaultFile(this, _store, relative).Com : null;
        }

        public IEdmFolder5 GetFolderFromPath(string folderPath)
        {
            _store?.RequireLogin();
            if (_store == null || !_store.Contains(folderPath) || !Directory.Exists(folderPath))
            {
                return null;
            }
            return (IEdmFolder5)new VaultFolder(this, _store, _store.Relative(folderPath)).Com;
        }

        public void GetVaultViews(out EdmViewInfo[] views, bool loggedInOnly)
        {
            views = _store == null || (loggedInOnly && !IsLoggedIn)
                ? Array.Empty<EdmViewInfo>()
                : new[] { new EdmViewInfo { mbsVaultName = _store.Name, mbsPath = _store.Root } };
        }
    }
}
