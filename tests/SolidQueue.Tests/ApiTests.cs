using System.Text;

namespace SolidQueue.Tests;

/// <summary>
/// The program's shared project state (API), as the file commands and the drop handler use it.
/// One class, as API is static.
/// </summary>
public class ApiTests
{
    [Fact]
    public void Files_are_queued_in_order_at_the_drop_position_without_repeats_or_other_files()
    {
        using var folder = new TempFolder();
        API.SetActiveProject(string.Empty, new Project());

        API.AddFiles(-1, folder.Combine("A.sldprt"), folder.Combine("notes.txt"), folder.Combine("B.SLDASM"), folder.Combine("a.SLDPRT"));
        API.AddFiles(1, folder.Combine("C.slddrw"), folder.Combine("D.sldlfp"));
        API.AddFiles(99, folder.Combine("E.sldprt"));

        Assert.Equal(["A.sldprt", "C.slddrw", "D.sldlfp", "B.SLDASM", "E.sldprt"], API.ActiveProject.Files.Select(f => Path.GetFileName(f.File.FilePath)));
        Assert.All(API.ActiveProject.Files, f => Assert.True(f.ToProcess));
    }

    /// <summary>
    /// What New, Exit and Change License ask before discarding: a new project is unchanged until
    /// it holds something; after a save (the file written, then the path set, as
    /// MainWindowViewModel.SaveProjectFile does) it is unchanged until edited again. (The lock the
    /// active project holds on its file keeps other writers out on Windows only.)
    /// </summary>
    [Fact]
    public void Unsaved_changes_are_those_a_save_would_write()
    {
        using var folder = new TempFolder();
        string path = folder.Combine("Job.sldqproj");
        string changedPath = null;
        Action<string> pathChanged = p => changedPath = p;
        API.ActiveProjectFilePathChanged += pathChanged;
        try
        {
            API.SetActiveProject(string.Empty, new Project());
            Assert.False(API.ActiveProjectHasUnsavedChanges(SolidQueueTierE.Standard));

            API.AddFiles(-1, folder.Combine("A.sldprt"));
            Assert.True(API.ActiveProjectHasUnsavedChanges(SolidQueueTierE.Standard));

            API.ActiveProjectFileStreamLock?.Close();
            File.WriteAllText(path, API.ActiveProject.ToJson(SolidQueueTierE.Standard), Encoding.Unicode);
            API.ActiveProjectFilePath = path;
            Assert.Equal(path, changedPath);
            Assert.False(API.ActiveProjectHasUnsavedChanges(SolidQueueTierE.Standard));

            API.AddFiles(-1, folder.Combine("B.sldasm"));
            Assert.True(API.ActiveProjectHasUnsavedChanges(SolidQueueTierE.Standard));
        }
        finally
        {
            API.ActiveProjectFilePathChanged -= pathChanged;
            API.SetActiveProject(string.Empty, new Project());
        }
    }
}
