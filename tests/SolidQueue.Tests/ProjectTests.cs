using System.Text;
using SolidQueue.Tasks;

namespace SolidQueue.Tests;

/// <summary>
/// Saving and opening a project as the main window does (MainWindowViewModel.SaveProjectFile
/// writes Project.ToJson as UTF-16; LoadProjectFile reads it with Project.LoadFromJsonFile).
/// </summary>
public class ProjectTests
{
    [Fact]
    public void Saved_project_opens_with_its_files_tasks_and_report()
    {
        using var folder = new TempFolder();
        var file = new ProcessingFileItem(new BatchFileItem(folder.Combine("Bracket.sldprt")));
        var task = new ReadParametersTask();
        var documents = new DocumentManager();
        documents.RegisterExportFile(folder.Combine("Bracket.pdf"), task, file.File, new ReportLogger(_ => { }));
        var report = new SolidQueueReport("Processing Report",
            [new SolidQueueReportItem(new ReportEntry(ReportEntryTypeE.Warning, "Bracket is old"), file.File, task)],
            null, documents.ExportFiles);
        var project = new Project([file, new ProcessingFileItem(new BatchFileItem(folder.Combine("Frame.sldasm")))], [task], report);

        string path = folder.Combine("Job.sldqproj");
        File.WriteAllText(path, project.ToJson(SolidQueueTierE.Professional), Encoding.Unicode);
        var progress = new List<double>();
        var loaded = Project.LoadFromJsonFile(path, SolidQueueTierE.Professional, out string error, progress.Add);

        Assert.Equal(string.Empty, error);
        Assert.Equal([folder.Combine("Bracket.sldprt"), folder.Combine("Frame.sldasm")], loaded.Files.Select(f => f.File.FilePath));
        Assert.IsType<ReadParametersTask>(Assert.Single(loaded.Tasks));
        Assert.False(loaded.IsProjectServicePackLower());
        Assert.Equal(100, progress.Last());

        // The report keeps its items and export files, and they point at the loaded file and task
        // objects (references are kept); the statuses are rebuilt from it on load.
        var item = Assert.Single(loaded.Report.ReportItems);
        Assert.Equal("Bracket is old", item.ReportEntry.Message);
        Assert.Same(loaded.Tasks[0], item.Task);
        var exportFile = Assert.Single(loaded.Report.ExportFiles);
        Assert.Equal(folder.Combine("Bracket.pdf"), exportFile.FilePath);
        Assert.Same(loaded.Tasks[0], exportFile.Task);
        Assert.Equal(1, loaded.Files[0].Warnings);
    }

    /// <summary>
    /// ExportFileTypeMovedConverter and SolidQueueReportJsonConverter: a report saved when the
    /// export file class lived in another assembly, and before reports kept documents, still opens.
    /// </summary>
    [Fact]
    public void Report_of_an_older_version_opens_with_moved_export_file_type()
    {
        using var folder = new TempFolder();
        string json = """
            {"$id":"1","$type":"SolidQueue.Project, SolidQueue","Report":{"$id":"2","$type":"SolidQueue.SolidQueueReport, SolidQueue","Title":"Old run",
              "ReportItems":[],
              "ExportFiles":[{"$id":"3","$type":"SolidQueue.Shared.ExportFile, SolidQueue.Shared","FilePath":"C:\\out\\a.step","Task":null,"File":null}]},
             "Files":[],"Tasks":[],"Version":"0.9.0.0"}
            """;
        string path = folder.Combine("Old.sldqproj");
        File.WriteAllText(path, json, Encoding.Unicode);

        var loaded = Project.LoadFromJsonFile(path, SolidQueueTierE.Standard, out string error);

        Assert.Equal(string.Empty, error);
        Assert.Equal("Old run", loaded.Report.Title);
        Assert.Equal(@"C:\out\a.step", Assert.Single(loaded.Report.ExportFiles).FilePath);
        Assert.Empty(loaded.Report.Documents);
        Assert.True(loaded.IsProjectServicePackLower());
    }

    [Fact]
    public void File_that_is_no_project_gives_the_reason()
    {
        using var folder = new TempFolder();
        string path = folder.Combine("Broken.sldqproj");
        File.WriteAllText(path, "{ not json", Encoding.Unicode);

        Assert.Null(Project.LoadFromJsonFile(path, SolidQueueTierE.Standard, out string error));
        Assert.NotEmpty(error);
    }
}
