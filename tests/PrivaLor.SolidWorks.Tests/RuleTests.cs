/*
 * Pins down how the wrappers refuse operations that cannot apply, and the exact messages
 * ErrorChecking gives for each load, save, activation, Document Manager and vault error. Every
 * test builds its own Workspace, so attributes, locks and open documents don't leak between tests.
 * The vault-setting test changes the process-wide EdmVault5.RootFolderVariable and clears it in a
 * finally block. The dependency tests show how GetOrderedDocumentDependencies ranks files by
 * depth, handles a missing file, and merges paths that differ only in case.
 */
using EPDM.Interop.epdm;
using PrivaLor.SolidWorks.DocumentManager;
using PrivaLor.SolidWorks.PDM;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using SolidWorks.StandIn;

namespace PrivaLor.SolidWorks.Tests;

/// <summary>
/// The rules and error paths under the jobs: read-only documents, unknown configurations, locked
/// files, and the errors of opening, activating, saving and the vault.
/// </summary>
public sealed class RuleTests : IDisposable
{
    private readonly Workspace _work = new();
    private readonly DMApplication _dm = new(SolidWorksStandIn.CreateDocumentManager());

    public void Dispose() => _work.Dispose();

    private PdmVault Vault(string user)
    {
        var vault = new PdmVault(new EdmVault5(_work.Folder));
        // Only the login result is checked; the error is discarded.
        Assert.True(vault.LoginEx(user, "", Path.GetFileName(_work.Folder), out _));
        return vault;
    }

    [Fact]
    public void A_read_only_file_opens_read_only_and_is_not_saved()
    {
        // The read-only attribute is set on disk before opening; Workspace.Dispose clears it again
        // so the folder can be deleted.
        File.SetAttributes(_work.Plate, FileAttributes.ReadOnly);

        // Opening still returns a model, and the read-only state arrives as a warning rather than
        // an error.
        var model = _work.Application.OpenModel(_work.Plate, out _, out var warnings);
        // The in-memory edit is accepted, but the save below is refused, and
        // SetReadOnlyState(false) cannot lift a read-only attribute set on the file itself.
        model.Extension.CustomPropertyManager().Set("PartNo", "P-9", out _);
        Assert.Equal(["The document is readonly"], ErrorChecking.GetFileLoadWarningMessages(warnings));
        Assert.True(model.IsOpenedReadOnly());
        Assert.False(model.SetReadOnlyState(false));
        Assert.False(model.Save(out var errors, out _));
        Assert.Equal(["File is read only"], ErrorChecking.GetFileSaveErrorMessages(errors));

        // Document Manager also returns a document here, but sets the read-only open error, and
        // its Save then fails.
        var document = _dm.GetDocument(_work.Plate, false, out var openError);
        Assert.Equal("File is read only", ErrorChecking.GetDocumentOpenErrorMessage(openError));
        Assert.Equal("Failed; file was opened as read-only", ErrorChecking.GetDocumentSaveErrorMessage(document.Save()));
        // Reading the file afresh still gives P-100, so neither the P-9 edit nor the failed saves
        // reached the disk.
        Assert.Equal("P-100", _dm.GetDocument(_work.Plate, true, out _).GetCustomProperty("PartNo").EvaluatedValue);
    }

    [Fact]
    public void A_vault_file_is_saved_only_while_checked_out()
    {
        // Once a vault is logged in on the workspace folder, its files can't be saved until they
        // are checked out.
        var vault = Vault("alice");
        var file = vault.GetFileFromPath(_work.Plate, out var folder, out _);

        var checkedIn = _work.Open(_work.Plate);
        Assert.False(checkedIn.Save(out _, out _));
        // Closing matters: opening an already open path returns the same model with a warning, so
        // without it the next Open would not pick up the checked-out state.
        _work.Application.CloseDoc(checkedIn);

        Assert.True(file.LockFile(folder.Id, out _));
        var checkedOut = _work.Open(_work.Plate);
        Assert.False(checkedOut.IsOpenedReadOnly());
        Assert.True(checkedOut.Save(out _, out _));
        Assert.True(file.UnlockFile("saved", out _));
        // Checking in sets the read-only attribute on the file again.
        Assert.True(File.GetAttributes(_work.Plate).HasFlag(FileAttributes.ReadOnly));
    }

    [Fact]
    public void An_unknown_configuration_is_refused()
    {
        var model = _work.Open(_work.Plate);

        // An unknown name leaves the active configuration at Default and yields null wherever a
        // configuration or its property manager is asked for.
        Assert.False(model.ShowConfiguration("Nope"));
        Assert.Equal("Default", model.ConfigurationManager.ActiveConfiguration.Name);
        Assert.Null(model.GetConfigurationByName("Nope"));
        Assert.Null(model.Extension.CustomPropertyManager("Nope"));
        // Adding a configuration under an existing name gives null; Default, the active one, can't
        // be deleted, while Thick can.
        Assert.Null(model.ConfigurationManager.AddConfiguration("Thick", "", ""));
        Assert.False(model.DeleteConfiguration("Default"));
        Assert.True(model.DeleteConfiguration("Thick"));
        Assert.Null(_dm.GetDocument(_work.Plate, true, out _).ConfigurationManager.GetConfigurationByName("Nope"));
    }

    [Fact]
    public void A_file_checked_out_by_one_user_is_locked_for_another()
    {
        // Two vault objects logged in as different users on the same folder see each other's
        // locks.
        var alice = Vault("alice");
        var bob = Vault("bob");
        var aliceFile = alice.GetFileFromPath(_work.Frame, out var folder, out _);
        var bobFile = bob.GetFileFromPath(_work.Frame, out _, out _);

        Assert.True(aliceFile.LockFile(folder.Id, out _));
        Assert.False(bobFile.LockFile(folder.Id, out var lockError));
        Assert.Equal(VaultErrors.FileLocked, lockError.ErrorCode);
        // Bob cannot check in a file that Alice holds; the error is FileNotLocked even though
        // IsLocked is true for him.
        Assert.False(bobFile.UnlockFile("", out var unlockError));
        Assert.Equal(VaultErrors.FileNotLocked, unlockError.ErrorCode);
        Assert.True(bobFile.IsLocked);
        // Undoing the check-out releases the lock without a new version, so Bob still sees version
        // 1, and a second undo fails with FileNotLocked.
        Assert.True(aliceFile.UndoLockFile(out _));
        Assert.Equal(1, bobFile.CurrentVersion);
        Assert.False(aliceFile.UndoLockFile(out var undoError));
        Assert.Equal(VaultErrors.FileNotLocked, undoError.ErrorCode);
    }

    [Fact]
    public void The_vault_needs_its_setting_and_a_login()
    {
        // With the variable cleared, GetPdmVault still returns a vault, but it resolves no vault
        // name, can't log in and lists no views.
        Environment.SetEnvironmentVariable(EdmVault5.RootFolderVariable, null);
        var none = PdmVault.GetPdmVault();
        Assert.Null(none.GetVaultNameFromPath(_work.Plate, out _));
        Assert.False(none.LoginEx("alice", "", "Vault", out var loginError));
        Assert.Equal(VaultErrors.LoginFailed, loginError.ErrorCode);
        Assert.Empty(none.GetVaultViews(false));

        Environment.SetEnvironmentVariable(EdmVault5.RootFolderVariable, _work.Folder);
        try
        {
            var vault = PdmVault.GetPdmVault();
            Assert.Equal(_work.Folder, vault.RootFolderPath);
            // With the variable set, the root path is known, but file lookups fail with
            // NotLoggedIn and RootFolder stays null until the login.
            Assert.Null(vault.GetFileFromPath(_work.Plate, out _, out var error));
            Assert.Equal(VaultErrors.NotLoggedIn, error.ErrorCode);
            Assert.Null(vault.RootFolder);
            Assert.True(vault.LoginEx("alice", "", vault.Name, out _));
            Assert.Equal([vault.Name], vault.GetVaultViews(true).Select(v => v.VaultName));
            // A path outside the vault folder gives no vault name.
            Assert.Null(vault.GetVaultNameFromPath(Path.GetTempPath(), out _));
            // AddFile on a path that doesn't exist returns 0 with FileNotFound; if it succeeded
            // instead, the expression would give 0 and the assert would fail.
            Assert.Equal(VaultErrors.FileNotFound, vault.RootFolder.AddFile(_work.PathOf("none.pdf"), out _, out var addError) == 0 ? addError.ErrorCode : 0);
        }
        finally
        {
            // The variable is cleared even when an assert throws, so later tests in the same
            // process start with no vault setting.
            Environment.SetEnvironmentVariable(EdmVault5.RootFolderVariable, null);
        }
    }

    [Theory]
    [InlineData("wrong type", "File type argument is not valid")]
    [InlineData("same title", "A document with the same name is already open")]
    [InlineData("not a document", "Generic error encountered")]
    public void Opening_errors_are_reported(string problem, string message)
    {
        // Each case starts from a plate opened as a part and changes a single thing.
        var path = _work.Plate;
        var type = swDocumentTypes_e.swDocPART;
        switch (problem)
        {
            case "wrong type":
                // plate.sldprt is a part, so asking for an assembly is an invalid file type.
                type = swDocumentTypes_e.swDocASSEMBLY;
                break;
            case "same title":
                // A second plate.sldprt in another folder has the same title as the one already
                // open, so it is refused.
                _work.Open(_work.Plate);
                path = _work.Write("other/plate.sldprt", new DocumentFile());
                break;
            case "not a document":
                path = _work.PathOf("broken.sldprt");
                // Contents that can't be read as a document give the generic error.
                File.WriteAllText(path, "not json");
                break;
        }

        var model = _work.Application.OpenDoc(path, type, swOpenDocOptions_e.swOpenDocOptions_Silent, "", out var errors, out _);

        Assert.Null(model);
        Assert.Equal([message], ErrorChecking.GetFileLoadErrorMessages(errors));
    }

    [Fact]
    public void Opening_an_open_document_again_gives_it_with_a_warning_and_activating_a_closed_one_fails()
    {
        var first = _work.Open(_work.Plate);
        var again = _work.Application.OpenModel(_work.Plate, out _, out var warnings);

        // Reopening an open path hands back the same model, with the already-open warning.
        Assert.Equal(first, again);
        Assert.Equal(["The document is already open"], ErrorChecking.GetFileLoadWarningMessages(warnings));
        // Bolt was never opened, so activating it by path gives null and the unspecified
        // activation error.
        Assert.Null(_work.Application.ActivateModel(_work.Bolt, out var errors));
        Assert.Equal(["An unspecified error was encountered, and the document was not activated"], ErrorChecking.GetActivationErrorMessages(errors));
    }

    [Fact]
    public void Custom_property_changes_that_do_not_apply_are_refused()
    {
        var properties = _work.Open(_work.Plate).Extension.CustomPropertyManager();

        // With overwriteExisting set to 0, Add refuses a name that already exists and the old
        // value stays.
        Assert.False(properties.Add("PartNo", "X", out _, overwriteExisting: 0));
        Assert.Equal("P-100", properties.Get("PartNo").Value);
        Assert.False(properties.Set("Nope", "X", out _));
        Assert.False(properties.Delete("Nope", out _));
        Assert.Null(properties.Get("Nope"));
        // A link to a property that doesn't exist evaluates to empty, which leaves just the
        // brackets "[]".
        Assert.True(properties.Add("Link", "[$PRP:\"Nope\"]", out _));
        Assert.Equal("[]", properties.Get("Link").Value);
    }

    [Theory]
    [InlineData("frame.slddrw", "export.step", "Save As file type is not valid")]
    [InlineData("plate.sldprt", "plate.slddrw", "Save As file type is not valid")]
    [InlineData("plate.sldprt", "plate.edrw", "Save As file type is not valid")]
    [InlineData("plate.sldprt", "missing/plate.pdf", "Unknown error has occurred while saving the file")]
    [InlineData("plate.sldprt", "locked.pdf", "The document is locked by another process")]
    public void Saving_as_errors_are_reported(string name, string target, string message)
    {
        var model = _work.Open(_work.PathOf(name));
        // locked.pdf is created read-only in every case, but only the last row saves to it.
        File.WriteAllText(_work.PathOf("locked.pdf"), "");
        File.SetAttributes(_work.PathOf("locked.pdf"), FileAttributes.ReadOnly);

        // By row: drawing to STEP, part to a drawing extension and part to eDrawings are invalid
        // types, a missing folder gives the unknown error, and a read-only target is reported as
        // locked.
        Assert.False(model.Extension.SaveAs(_work.PathOf(target), out var errors, out _));
        Assert.Equal([message], ErrorChecking.GetFileSaveErrorMessages(errors));
    }

    [Theory]
    [InlineData("missing.sldprt", "File not found")]
    [InlineData("notes.txt", "Non-SOLIDWORKS file was opened")]
    public void Document_manager_opening_errors_are_reported(string name, string message)
    {
        // notes.txt is written in both rows, but only the second opens it.
        File.WriteAllText(_work.PathOf("notes.txt"), "text");

        Assert.Null(_dm.GetDocument(_work.PathOf(name), true, out var error));
        Assert.Equal(message, ErrorChecking.GetDocumentOpenErrorMessage(error));
    }

    [Fact]
    public void A_missing_reference_is_listed_and_ends_the_walk_there()
    {
        // top references the real frame and gone.sldprt, which is never written.
        var assembly = _work.Write("top.sldasm", new DocumentFile { References = [new() { Path = "frame.sldasm" }, new() { Path = "gone.sldprt" }] });

        var ordered = _work.Application.GetOrderedDocumentDependencies([assembly], out var error);

        Assert.Equal(string.Empty, error);
        // Keys are ordered by depth: top at 0, frame and the missing gone.sldprt at 1, plate and
        // bolt under the frame at 2; the missing file is listed without children and the error
        // stays empty.
        Assert.Equal([assembly, _work.Frame, _work.PathOf("gone.sldprt"), _work.Plate, _work.Bolt], ordered.Keys);
        Assert.Equal([0, 1, 1, 2, 2], ordered.Values);
    }

    [Fact]
    public void Dependency_paths_differing_only_in_case_are_one_file()
    {
        // frame2 refers to the plate as PLATE.sldprt while Workspace wrote plate.sldprt.
        var frame = _work.Write("frame2.sldasm", new DocumentFile { References = [new() { Path = "PLATE.sldprt" }] });

        var ordered = _work.Application.GetOrderedDocumentDependencies([_work.Plate, frame], out var error);

        Assert.Equal(string.Empty, error);
        // The two spellings count as one entry, and the plate takes depth 1 under frame2 even
        // though it was also passed in as a root.
        Assert.Equal([0, 1], new[] { frame, _work.Plate }.Select(f => ordered[f]));
        Assert.Equal(2, ordered.Count);
    }
}
