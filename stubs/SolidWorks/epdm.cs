// Stand-in for the SolidWorks API (a CAD system, not rebuilt): the SolidWorks PDM interop.
// Only the members that PrivaLor.SolidWorks calls; coclass names are interfaces deriving from their
// I-form, and versioned interfaces derive from the version before them.
namespace EPDM.Interop.epdm
{
    public enum EdmAddFlag
    {
        EdmAdd_Simple = 0,
    }

    public enum EdmFileType
    {
    }

    public enum EdmGetFlag
    {
        EdmGet_Simple = 0,
    }

    public enum EdmIncRevFlags
    {
        EdmIncFlag_Nothing = 0,
    }

    public enum EdmLockFlag
    {
        EdmLock_Simple = 0,
    }

    /// <summary>
    /// Empty in this stub, unlike the PDM interop, which names each object kind (file, folder, user
    /// and others). So IsKindOf and ObjectType can only be checked against cast integers.
    /// </summary>
    public enum EdmObjectType
    {
    }

    public enum EdmUnlockFlag
    {
        EdmUnlock_Simple = 0,
    }

    /// <summary>
    /// The PDM vault, made with new. Its members are in Behaviour/PdmVault.cs: a vault rooted in a
    /// local folder.
    /// </summary>
    public partial class EdmVault5 : IEdmVault8
    {
    }

    public interface IEdmCategory6 : IEdmObject5
    {
        string Description { get; }
    }

    public interface IEdmFile15 : IEdmFile5
    {
        IEdmCategory6 Category { get; }
        int CategoryID { get; }
        string CurrentRevision { get; }
        IEdmState5 CurrentState { get; }
        int CurrentVersion { get; }
        EdmFileType FileType { get; }
        void GetFileCopy(int parentWindowHwnd, ref object nextVersionNumber, ref object folderIdObject, int arg3, string arg4);
        string GetLocalRevisionName(ref object folder);
        int GetLocalVersionNo2(ref object folder, out bool isObsolete);
        void IncrementRevision(int parentWindowHwnd, int parentFolderId, string comment, int arg3);
        bool IsLocked { get; }
        void LockFile(int parentFolderId, int parentWindowHwnd, int arg2);
        string LockPath { get; }
        object LockedByUser { get; }
        int LockedByUserID { get; }
        IEdmFolder5 LockedInFolder { get; }
        int LockedInFolderID { get; }
        string LockedOnComputer { get; }
        bool PrivateStateFile { get; }
        void UndoLockFile(int parentWindowHwnd, bool getLatestVersion);
        void UnlockFile(int parentWindowHwnd, string comment, int arg2, object arg3);
    }

    /// <summary>
    /// Empty in this stub. The PDM interop already declares members such as LockFile, UnlockFile,
    /// IsLocked and CurrentVersion on IEdmFile5, so here a file reference must be cast to
    /// IEdmFile15 to reach them.
    /// </summary>
    public interface IEdmFile5 : IEdmObject5
    {
    }

    public interface IEdmFolder11 : IEdmFolder5
    {
        int AddFile2(int parentWindowHwnd, string filePath, out int resultSuccessCodeInt, string newFileName, int arg4);
        object CreateFolderPath(string folderPath, int parentWindowHwnd);
        IEdmPos5 GetFirstFilePosition();
        IEdmPos5 GetFirstLabelPosition();
        IEdmPos5 GetFirstSubFolderPosition();
        IEdmFile5 GetNextFile(IEdmPos5 position);
        IEdmFolder5 GetNextSubFolder(IEdmPos5 position);
        string LocalPath { get; }
        IEdmFolder5 ParentFolder { get; }
    }

    public interface IEdmFolder5 : IEdmObject5
    {
    }

    public interface IEdmObject5
    {
        int ID { get; }
        bool IsKindOf(EdmObjectType type);
        string Name { get; }
        EdmObjectType ObjectType { get; }
        void Refresh();
        IEdmVault5 Vault { get; }
    }

    public interface IEdmPos5
    {
        bool IsNull { get; }
    }

    public interface IEdmState5 : IEdmObject5
    {
    }

    public interface IEdmState7 : IEdmState5
    {
        string IconName { get; }
        int WorkflowID { get; }
    }

    public interface IEdmUser10 : IEdmUser5
    {
        string Email { get; }
        string FullName { get; }
        string Initials { get; }
        bool IsLoggedIn { get; }
        string UserData { get; set; }
    }

    public interface IEdmUser5 : IEdmObject5
    {
    }

    /// <summary>
    /// Empty in this stub. The PDM interop already declares vault members such as Login,
    /// GetFileFromPath and RootFolder on IEdmVault5; here only IEdmVault8 carries them.
    /// </summary>
    public interface IEdmVault5
    {
    }

    public interface IEdmVault8 : IEdmVault5
    {
        IEdmFile5 GetFileFromPath(string filePath, out IEdmFolder5 parentFolder);
        IEdmFolder5 GetFolderFromPath(string folderPath);
        string GetVaultNameFromPath(string path);
        void GetVaultViews(out EdmViewInfo[] views, bool loggedInOnly);
        bool IsLoggedIn { get; }
        void Login(string userName, string password, string vaultName);
        void LoginAuto(string vaultName, int parentWindowHwnd);
        string Name { get; }
        IEdmFolder5 RootFolder { get; }
        string RootFolderPath { get; }
    }

    /// <summary>
    /// One vault view on this machine.
    /// </summary>
    public struct EdmViewInfo
    {
        public string mbsVaultName;
        public string mbsPath;
    }
}
