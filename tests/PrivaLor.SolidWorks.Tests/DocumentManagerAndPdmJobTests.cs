/*
 * Runs the DMApplication and PdmVault wrappers against the documents that a fresh Workspace writes
 * into its own temporary folder. Each test gets a new Workspace and Document Manager application,
 * and Dispose deletes the folder, so tests never share files. Document opens a file and fails the
 * test with the decoded open error, and Vault roots a vault at the workspace folder and logs in
 * under that folder's name. Changes are then checked by opening the file again, through Document
 * or Workspace.Open, to prove they reached the disk.
 */
using EPDM.Interop.epdm;
using PrivaLor.SolidWorks.DocumentManager;
using PrivaLor.SolidWorks.PDM;
using SolidWorks.Interop.swdocumentmgr;
using SolidWorks.StandIn;

namespace PrivaLor.SolidWorks.Tests;

/// <summary>
/// The Document Manager and PDM jobs, on the stand-in's Document Manager application and a vault
/// in the workspace folder.
/// </summary>
public sealed class DocumentManagerAndPdmJobTests : IDisposable
{
    private readonly Workspace _work = new();
    private readonly DMApplication _dm = new(SolidWorksStandIn.CreateDocumentManager());

    public void Dispose() => _work.Dispose();

    /// <summary>
    /// When GetDocument returns null, the test fails with the text ErrorChecking gives for the out
    /// error code; readOnly defaults to false so callers can edit and save.
    /// </summary>
    private DMDocument Document(string path, bool readOnly = false)
    {
        var document = _dm.GetDocument(path, readOnly, out var error);
        Assert.True(document != null, ErrorChecking.GetDocumentOpenErrorMessage(error));
        return document;
    }

    /// <summary>
    /// The vault name given to LoginEx is the folder's own name, the same value
    /// GetVaultNameFromPath is expected to return; the password is empty.
    /// </summary>
    private PdmVault Vault(string user)
    {
        var vault = new PdmVault(new EdmVault5(_work.Folder));
        Assert.True(vault.LoginEx(user, "", Path.GetFileName(_work.Folder), out var error), error?.Message);
        return vault;
    }

    [Fact]
    public void Document_manager_reads_and_writes_properties_and_saves()
    {
        var document = Document(_work.Plate);
        var thick = document.ConfigurationManager.GetConfigurationByName("Thick");

        Assert.Equal(["Default", "Thick"], document.ConfigurationManager.GetConfigurationNames());
        Assert.Equal("Plate 5 mm", document.GetCustomProperty("Description").EvaluatedValue);
        Assert.True(document.AddCustomProperty("Revision", SwDmCustomInfoType.swDmCustomInfoText, "B"));
        Assert.True(document.SetCustomProperty("PartNo", "P-300"));
        Assert.True(document.DeleteCustomProperty("Description"));
        Assert.True(thick.SetCustomProperty("Thickness", "15"));
        // File-level properties are now PartNo P-300, Thickness 5 and Revision B; evaluating
        // against Thick gives "P-300 15", so Thick's Thickness of 15 wins over the file's 5, while
        // PartNo falls back to the file level.
        Assert.Equal("P-300 15", document.EvaluateSyntax("$PRP:\"PartNo\" $PRP:\"Thickness\"", thick));
        Assert.True(thick.AddCustomProperty("Label", SwDmCustomInfoType.swDmCustomInfoText, "T$PRP:\"Thickness\""));
        var label = thick.GetAllCustomPropertiesWithValues().Single(p => p.Name == "Label");
        // LinkedProperty keeps the expression as written, while EvaluatedValue substitutes Thick's
        // Thickness of 15 to give T15.
        Assert.Equal(("T$PRP:\"Thickness\"", "T15"), (label.LinkedProperty, label.EvaluatedValue));
        Assert.Equal(SwDmDocumentSaveError.swDmDocumentSaveErrorNone, document.Save());

        // The names come back in a fixed order: PartNo and Thickness stay where they were,
        // Revision is appended, and the deleted Description is gone.
        var model = _work.Open(_work.Plate);
        Assert.Equal(["PartNo", "Thickness", "Revision"], model.Extension.CustomPropertyManager().GetNames());
        Assert.Equal("15", model.GetConfigurationByName("Thick").CustomPropertyManager.Get("Thickness").Value);
    }

    [Fact]
    public void Document_manager_lists_and_replaces_references_and_finds_where_used()
    {
        var frame = Document(_work.Frame);
        var bolt2 = _work.Write("bolt2.sldprt", new DocumentFile());

        // Frame references plate twice (Default and Thick) and bolt once, yet plate is listed only
        // once, in reference order.
        Assert.Equal([_work.Plate, _work.Bolt], frame.GetAllExternalReferences(_dm.GetSearchOption()).Select(r => r.FilePath));
        // WhereUsed works upward: bolt is used only by the frame, and the frame only by the
        // drawing.
        Assert.Equal([_work.Frame], Document(_work.Bolt).WhereUsed(_dm.GetSearchOption()));
        Assert.Equal([_work.Drawing], Document(_work.Frame).WhereUsed(_dm.GetSearchOption()));
        // The replacement is held as an (old, new) pair in GetChangedReferences and reaches the
        // file only through the Save below.
        frame.ReplaceReference(_work.Bolt, bolt2);
        Assert.Equal([(_work.Bolt, bolt2)], frame.GetChangedReferences());
        Assert.Equal(SwDmDocumentSaveError.swDmDocumentSaveErrorNone, frame.Save());
        Assert.Equal([_work.Plate, bolt2], Document(_work.Frame).GetAllExternalReferences(_dm.GetSearchOption()).Select(r => r.FilePath));
    }

    [Fact]
    public void Pdm_finds_a_file_checks_it_out_and_in_with_a_new_version()
    {
        var vault = Vault("alice");

        var file = vault.GetFileFromPath(_work.Plate, out var folder, out var error);
        Assert.Null(error);
        Assert.Equal(Path.GetFileName(_work.Folder), vault.GetVaultNameFromPath(_work.Plate, out _));
        Assert.Equal(_work.Folder, folder.LocalPath);
        // Before any check-out the file is at version 1 and unlocked.
        Assert.Equal(1, file.CurrentVersion);
        Assert.False(file.IsLocked);

        Assert.True(file.LockFile(folder.Id, out error), error?.Message);
        Assert.True(file.IsLocked);
        Assert.Equal("alice", file.LockedByUser.Name);
        // Checking in with a comment raises CurrentVersion from 1 to 2, and the local copy follows
        // it.
        Assert.True(file.UnlockFile("checked", out error), error?.Message);
        Assert.False(file.IsLocked);
        Assert.Equal(2, file.CurrentVersion);
        Assert.Equal(2, file.GetLocalVersionNumber(folder.Id, out _, out _));
        // Root files are listed by name (bolt, frame.sldasm, frame.slddrw, plate), not in the
        // order Workspace wrote them.
        Assert.Equal(["bolt.sldprt", "frame.sldasm", "frame.slddrw", "plate.sldprt"], vault.RootFolder.GetFiles().Select(f => f.Name));
    }

    [Fact]
    public void Pdm_adds_a_new_file_which_joins_at_its_first_check_in()
    {
        var vault = Vault("alice");
        var export = _work.PathOf("exports/frame.pdf");
        Directory.CreateDirectory(Path.GetDirectoryName(export)!);
        File.WriteAllText(export, "pdf");

        // A file written to disk but never added is unknown to the vault, so the lookup gives
        // null.
        Assert.Null(vault.GetFileFromPath(export, out _, out _));
        var folder = vault.GetFolderFromPath(Path.GetDirectoryName(export), out _);
        // AddFile returns a nonzero value on success and leaves the new file checked out, as the
        // next assert shows.
        Assert.NotEqual(0, folder.AddFile(export, out _, out var error));
        var file = vault.GetFileFromPath(export, out _, out _);
        Assert.True(file.IsLocked);
        Assert.True(file.UnlockFile("exported", out error), error?.Message);
        // The first check-in of an added file gives version 1, not 2.
        Assert.Equal(1, file.CurrentVersion);
        // The folder made for the export now shows up as the vault's only subfolder.
        Assert.Equal(["exports"], vault.RootFolder.GetSubFolders(false).Select(f => f.Name));
    }
}
