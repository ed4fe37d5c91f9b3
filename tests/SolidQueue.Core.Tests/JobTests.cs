/*
 * Runs each job of the SolidQueue core through its classes as the program wires them together:
 * task persistence and cloning, export naming, pre-open conditions, the SolidWorks and Document
 * Manager queues, the application manager, reports, shared task documents and plug-in discovery.
 * Helpers do the wiring: InitialiseTask links a task to a document manager and PdmHelper
 * callbacks, NewDocument writes an empty document and wraps it for a queue, and Run starts a
 * recording queue, waits up to 30 seconds and collects its report entries. Queue tests steer
 * behaviour through callbacks that throw, pause or cancel on given file names.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using Newtonsoft.Json;
using OfficeOpenXml;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.PDM;
using SolidQueue.Documents;
using SolidWorks.StandIn;

namespace SolidQueue.Tests;

/// <summary>
/// One test per job the core offers, through its classes as the program joins them.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The program's project settings (Project.GetJsonSerializerSettings) without the program's own
    /// binder and converters.
    /// </summary>
    internal static JsonSerializerSettings ProjectJsonSettings() => new()
    {
        TypeNameHandling = TypeNameHandling.Objects,
        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
        Converters = { new SolidQueueTaskJsonConverter(new ApplicationData(SolidQueueTierE.Professional, () => null)) }
    };

    /// <summary>
    /// What the program's PdmInitialised does for each task (SolidQueueFileProcessingQueueData.InitialiseTasks).
    /// </summary>
    internal static void InitialiseTask(ISolidQueueTask task, IDocumentManager documents, PdmVault vault = null)
    {
        // All three callbacks pass the same vault, null when none is given, to PdmHelper for the
        // overwrite, check-out and exists-in-PDM questions the task asks.
        var pdmHelper = new PdmHelper();
        ((ISolidQueueTaskInternal)task).InitialiseTask(documents, (path, logger) => pdmHelper.CanFileBeOverwritten(vault, path, logger),
            (path, logger) => pdmHelper.CheckoutFile(vault, path, logger, null), path => PdmHelper.ExistsInPdm(vault, path));
    }

    internal static ProcessingFileItem NewDocument(TempFolder folder, string name)
    {
        // An empty DocumentFile is enough for the queue to open the file.
        new DocumentFile().Save(folder.Combine(name));
        return new ProcessingFileItem(new BatchFileItem(folder.Combine(name)));
    }

    internal static List<IReportEntry> Run(IRecordingQueue queue)
    {
        ((IFileProcessingQueue)queue).Start();
        // Completion must come within 30 seconds and carry no error.
        Assert.True(queue.Completed.Wait(TimeSpan.FromSeconds(30)), "the queue did not finish");
        Assert.Null(queue.Completion.Error);
        return Entries(queue);
    }

    /// <summary>
    /// Progress arrives on pool threads, so the last reports may land just after completion.
    /// </summary>
    internal static List<IReportEntry> Entries(IRecordingQueue queue)
    {
        Thread.Sleep(200);
        // Progress holds report entries directly or report items wrapping them, and anything else
        // is dropped.
        return queue.Progress.Select(p => p as IReportEntry ?? (p as IReportItem)?.ReportEntry).Where(e => e != null).ToList();
    }

    [Fact]
    public void Task_parameters_round_trip_through_json_and_clone()
    {
        var task = new ExportTask();
        // The folder is the file's directory, and the name is the file name followed by "-export".
        task.SetValues([new(SpecialVariableE.FileDirectory)], [new(SpecialVariableE.FileName), new(SpecialVariableE.None, "-export")], overwrite: true);
        task.TaskParameters.GetParameter<SolidQueueStringParameter>(SolidQueueTask._titleParameterId).Value = "My export";
        task.RunOnDrawings = false;
        var condition = new DirectoryCondition();
        condition.ConditionParameters.GetParameter<SolidQueueFolderBrowserParameter>("DirectoryPath").Value = [new(SpecialVariableE.None, "/parts")];
        condition.ConditionParameters.GetParameter<SolidQueueBooleanParameter>("MatchSubDirectories").Value = false;
        task.ConditionManager.Conditions.Add(condition);

        // The list holds the same task twice, so reference preservation must give one instance
        // back after loading.
        string json = JsonConvert.SerializeObject(new List<ISolidQueueTask> { task, task }, ProjectJsonSettings());
        var loaded = JsonConvert.DeserializeObject<List<ISolidQueueTask>>(json, ProjectJsonSettings());

        Assert.Same(loaded[0], loaded[1]);
        // The deserialized copy and the clone must each be a new object that keeps every setting
        // made above.
        foreach (var copy in new[] { (ExportTask)loaded[0], (ExportTask)task.Clone() })
        {
            Assert.NotSame(task, copy);
            // ToString gives the title followed by the task's name in parentheses.
            Assert.Equal("My export (Export Test)", copy.ToString());
            Assert.Equal("-export", copy.TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(ExportTask.FileNameId).Value[1].Text);
            Assert.True(copy.TaskParameters.GetParameter<SolidQueueBooleanParameter>(ExportTask.OverwriteId).Value);
            Assert.False(copy.RunOnDrawings);
            var copiedParameters = Assert.IsType<DirectoryCondition>(Assert.Single(copy.ConditionManager.Conditions)).ConditionParameters;
            Assert.Equal("/parts", copiedParameters.GetParameter<SolidQueueFolderBrowserParameter>("DirectoryPath").Value[0].Text);
            Assert.False(copiedParameters.GetParameter<SolidQueueBooleanParameter>("MatchSubDirectories").Value);
        }
    }

    [Fact]
    public void Special_variables_name_the_export_and_ValidateSavePath_checks_it()
    {
        using var folder = new TempFolder();
        var document = new DocumentFile();
        document.Properties.Add(new PropertyEntry { Name = "Material", Value = "Steel" });
        document.Save(folder.Combine("Bracket.SLDPRT"));
        var application = new SolidWorksApplication(SolidWorksStandIn.CreateSolidWorks());
        var model = application.OpenModel(folder.Combine("Bracket.SLDPRT"), out _, out _);
        // SwProcessingFile is built from the raw COM objects, not from the wrappers.
        var file = new SwProcessingFile(new BatchFileItem(folder.Combine("Bracket.SLDPRT")), application.COMObject, model.COMObject);
        var material = new SpecialVariableItem(SpecialVariableE.CustomProperty) { Data = new SpecialVariableCustomPropertyConfigurationData("Material", false, true) };
        var task = new ExportTask();
        var documents = new DocumentManager();
        InitialiseTask(task, documents);
        // The path is the file's directory plus "/out", and the name joins file name, active
        // configuration and the Material property with underscores, so Bracket, Default and Steel
        // give Bracket_Default_Steel.pdf.
        task.SetValues([new(SpecialVariableE.FileDirectory), new(SpecialVariableE.None, "/out")],
            [new(SpecialVariableE.FileName), new(SpecialVariableE.None, "_"), new(SpecialVariableE.ActiveConfigurationName), new(SpecialVariableE.None, "_"), material]);
        var log = new List<IReportEntry>();

        task.Execute(file, new ReportLogger(log.Add));
        Assert.Equal(folder.Combine("out", "Bracket_Default_Steel.pdf"), Assert.Single(documents.ExportFiles).FilePath);
        Assert.True(File.Exists(folder.Combine("out", "Bracket_Default_Steel.pdf")));

        // Overwrite is not set here, so the second run finds the file already there, logs a
        // warning and records no second export.
        task.Execute(file, new ReportLogger(log.Add));
        // A folder of just "relative" is not a qualified path, so TryGetExportPath returns false
        // and logs an error.
        task.SetValues([new(SpecialVariableE.None, "relative")], [new(SpecialVariableE.FileName)]);
        Assert.False(task.TryGetExportPath(new SpecialVariables(new FileNameVariable(file.File.FilePath), null, null, null), new ReportLogger(log.Add), out _));

        Assert.Single(documents.ExportFiles);
        Assert.Contains(log, e => e.ReportEntryType == ReportEntryTypeE.Warning && e.Message.Contains("already exists"));
        Assert.Contains(log, e => e.ReportEntryType == ReportEntryTypeE.Error && e.Message.Contains("not a qualified path"));
    }

    [Fact]
    public void Pre_open_conditions_decide_before_the_file_is_opened()
    {
        var task = new ExportTask();
        var inParts = new DirectoryCondition();
        inParts.ConditionParameters.GetParameter<SolidQueueFolderBrowserParameter>("DirectoryPath").Value = [new(SpecialVariableE.None, "/data/parts")];
        var namedBracket = new ValueComparisonCondition();
        namedBracket.ConditionParameters.GetParameter<SolidQueueSpecialVariableParameter>("Value.ToCheck").Value = [new(SpecialVariableE.FileName)];
        namedBracket.ConditionParameters.GetParameter<SolidQueueSpecialVariableParameter>("Value.ToCompare").Value = [new(SpecialVariableE.None, "Bracket")];
        task.ConditionManager.Conditions.AddRange([inParts, namedBracket]);
        var items = new List<ISolidQueueReportItem>();

        // Match runs the conditions on a BatchFileItem and its non-model variables, without
        // opening any file.
        bool Match(string path)
        {
            var file = new BatchFileItem(path);
            return task.ConditionManager.PreOpenIsMatch(file, SpecialVariablesNonModelData.GetSpecialVariablesNonModelData(file), new SolidQueueReportItemLogger(items.Add));
        }

        // Both conditions must hold: the file is in /data/parts or below, and its name matches
        // "Bracket" even though it is spelt "bracket" here.
        Assert.True(Match("/data/parts/bracket.sldprt"));
        Assert.True(Match("/data/parts/sub/bracket.sldprt"));
        Assert.False(Match("/data/parts/plate.sldprt"));
        Assert.False(Match("/data/other/bracket.sldprt"));
        // /data/partsOld only shares a prefix with /data/parts and does not match.
        Assert.False(Match("/data/partsOld/bracket.sldprt"));

        // Inverting the directory condition turns the other-folder case into a match and adds a
        // report item saying it was inverted.
        inParts.ConditionParameters.GetParameter<SolidQueueBooleanParameter>("SolidQueueCondition.Invert").Value = true;
        Assert.True(Match("/data/other/bracket.sldprt"));
        Assert.Contains(items, i => i.Condition == inParts && i.ReportEntry.Message.Contains("inverted"));
    }

    [Fact]
    public void SolidWorks_queue_processes_files_in_order_retrying_a_failure_and_restarting()
    {
        using var folder = new TempFolder();
        var files = new[] { "a.sldprt", "b.sldasm", "c.slddrw" }.Select(n => NewDocument(folder, n)).ToList();
        // Each model gets two attempts, and SolidWorks restarts after every two files.
        var settings = new QueueSettings { MaxAttemptsPerModel = 2, FilesBetweenRestart = 2 };
        StandInSolidWorksManager manager = null;
        int failures = 0;
        // The callback throws on b only the first time, so the retry succeeds.
        var queue = new RecordingSolidWorksQueue(files, settings, () => manager = new StandInSolidWorksManager(settings), (q, file) =>
        {
            if (file.FileName == "b" && failures++ == 0)
            {
                throw new InvalidOperationException("rebuild failed");
            }
        });

        var entries = Run(queue);

        // b appears twice, once for the failed attempt and once for the retry, and order is
        // otherwise kept.
        Assert.Equal(["a.sldprt", "b.sldasm", "b.sldasm", "c.slddrw"], queue.Processed);
        // SolidWorks is started three times over the run and is shut down at the end.
        Assert.Equal(3, manager.Starts);
        Assert.False(manager.IsRunning);
        Assert.Equal(100, queue.ProgressPercentage);
        // No vault was set up, so the only vault recorded is null.
        Assert.Null(Assert.Single(queue.PdmVaults));
        Assert.Equal(3, queue.Progress.OfType<IFile>().Distinct().Count());
        Assert.Contains(queue.Progress.OfType<IReportItem>(), i => i.File == files[1].File && i.ReportEntry.Message == "Attempt 1 of 2 failed: rebuild failed");
        Assert.Contains(entries, e => e.ReportEntryType == ReportEntryTypeE.Progress && e.Message.StartsWith("Restarting SolidWorks") && e.Message.EndsWith("after 2 files"));
        // The only error entries are those of b's first attempt.
        Assert.DoesNotContain(entries, e => e.ReportEntryType == ReportEntryTypeE.Error && !e.Message.StartsWith("Attempt 1"));
        Assert.All(files, f => Assert.False(f.IsProcessing));
    }

    [Fact]
    public void SolidWorks_queue_closes_a_model_whose_processing_failed()
    {
        using var folder = new TempFolder();
        // One attempt and a callback that always throws: the failed model must still be closed, so
        // SolidWorks shuts down without the open-documents message.
        var settings = new QueueSettings { MaxAttemptsPerModel = 1 };
        StandInSolidWorksManager manager = null;
        var queue = new RecordingSolidWorksQueue([NewDocument(folder, "a.sldprt")], settings, () => manager = new StandInSolidWorksManager(settings),
            (q, file) => throw new InvalidOperationException("rebuild failed"));

        var entries = Run(queue);

        Assert.Contains(entries, e => e.Message == "Attempt 1 of 1 failed: rebuild failed");
        Assert.DoesNotContain(entries, e => e.Message == "SolidWorks will not be closed as there are open documents");
        Assert.False(manager.IsRunning);
    }

    [Fact]
    public void Queue_pauses_after_the_current_file_and_stops_when_cancelled()
    {
        using var folder = new TempFolder();
        var files = new[] { "a.sldprt", "b.sldprt", "c.sldprt" }.Select(n => NewDocument(folder, n)).ToList();
        var settings = new QueueSettings();
        var queue = new RecordingSolidWorksQueue(files, settings, () => new StandInSolidWorksManager(settings), (q, file) =>
        {
            // Pausing in a's callback stops the queue after a; cancelling in b's lets b finish,
            // and c never runs.
            if (file.FileName == "a") q.Pause();
            if (file.FileName == "b") q.Cancel();
        });

        queue.Start();
        Assert.True(SpinWait.SpinUntil(() => queue.IsPaused, TimeSpan.FromSeconds(30)));
        Assert.Equal(["a.sldprt"], queue.Processed);
        // Resume lets the queue go on to b, where the cancel ends it.
        queue.Resume();

        Assert.True(queue.Completed.Wait(TimeSpan.FromSeconds(30)));
        Assert.True(queue.Completion.Cancelled);
        Assert.Equal(["a.sldprt", "b.sldprt"], queue.Processed);
        Assert.False(queue.IsRunning || queue.IsPaused || queue.PauseRequested);
    }

    [Fact]
    public void Document_manager_queue_opens_each_file_and_reports_one_it_cannot_open()
    {
        using var folder = new TempFolder();
        // missing.sldprt is never written, so opening it fails; it is reported against that file
        // and left out of Processed.
        var files = new List<ProcessingFileItem> { NewDocument(folder, "a.sldprt"), new(new BatchFileItem(folder.Combine("missing.sldprt"))) };
        var queue = new RecordingDocumentManagerQueue(files, new QueueSettings());

        Run(queue);
        Assert.Equal(["a.sldprt"], queue.Processed);
        Assert.Contains(queue.Progress.OfType<IReportItem>(), i => i.File == files[1].File && i.ReportEntry.Message.StartsWith("Failed to open model. Document Manager reported"));
    }

    [Fact]
    public void Application_manager_reports_an_exit_restarts_and_kills_the_process()
    {
        var manager = new StandInSolidWorksManager(new QueueSettings());
        var closes = new ConcurrentQueue<ApplicationClosedReason>();
        manager.ApplicationClosed += (sender, e) => closes.Enqueue(e.Reason);

        // Killing the started process from outside raises ApplicationClosed with ProcessExited,
        // and the manager stops counting itself as running.
        Assert.True(manager.StartApp(out _));
        using (var first = Process.GetProcessById(manager.ProcessId))
        {
            first.Kill();
        }

        Assert.True(SpinWait.SpinUntil(() => closes.Contains(ApplicationClosedReason.ProcessExited), TimeSpan.FromSeconds(10)));
        Assert.False(manager.IsRunning);

        // Restart brings up a new process with a fresh application.
        manager.Restart();
        Assert.True(manager.IsRunning);
        Assert.NotNull(manager.Application);
        Assert.StartsWith("SolidWorks", manager.GetApplicationInformation());

        using var second = Process.GetProcessById(manager.ProcessId);
        // KillProcess raises UserCalled, so the two close reasons arrive in this order.
        manager.KillProcess();
        Assert.True(second.WaitForExit(5000));
        Assert.False(manager.IsRunning);
        Assert.Null(manager.Application);
        Assert.Equal([ApplicationClosedReason.ProcessExited, ApplicationClosedReason.UserCalled], closes);
        manager.Dispose();
    }

    [Fact]
    public void Report_saves_to_each_format_and_loads_back()
    {
        using var folder = new TempFolder();
        var file = new BatchFileItem(folder.Combine("a.sldprt"));
        var task = new ExportTask();
        var report = new SolidQueueReport("Run",
        [
            new SolidQueueReportItem(new ReportEntry(ReportEntryTypeE.Error, "Export failed"), file, task),
            new SolidQueueReportItem(new ReportEntry(ReportEntryTypeE.Warning, "Slow rebuild"), file, task),
            new SolidQueueReportItem(new ReportEntry("Queue started")),
        ]);

        // The extension chooses the format, and each save must succeed or the error text becomes
        // the failure message.
        foreach (string extension in new[] { ".csv", ".tsv", ".txt", ".xlsx", ".sldqreport" })
        {
            Assert.True(report.SaveReport(folder.Combine("report" + extension), out string error), error);
        }

        // The CSV is read as UTF-16; a general log entry has empty file and task columns and type
        // Log, and Time is last, so rows are checked with StartsWith.
        string[] csv = File.ReadAllLines(folder.Combine("report.csv"), Encoding.Unicode);
        Assert.Equal("FilePath,Task,Type,Message,Time", csv[0]);
        Assert.StartsWith($"{file.FilePath},Export Test,Error,Export failed,", csv[1]);
        Assert.StartsWith(",,Log,Queue started,", csv[3]);
        // TSV rows are the CSV rows with tabs, and the .txt file holds exactly the TSV text.
        Assert.Equal(csv[2].Replace(',', '\t'), File.ReadAllLines(folder.Combine("report.tsv"), Encoding.Unicode)[2]);
        Assert.Equal(File.ReadAllText(folder.Combine("report.tsv")), File.ReadAllText(folder.Combine("report.txt")));
        using (var package = new ExcelPackage(new FileInfo(folder.Combine("report.xlsx"))))
        {
            // Row 1 holds the headers, so row 3, column 4 is the second item's message.
            Assert.Equal("Slow rebuild", package.Workbook.Worksheets["SolidQueue Report"].Cells[3, 4].Value);
        }

        var progress = new List<double>();
        // The progress callback finishes at 100.
        var loaded = JsonSerialise<SolidQueueReport>.LoadFromJsonFile(folder.Combine("report.sldqreport"), progress.Add, out string loadError, ProjectJsonSettings());

        Assert.Equal(string.Empty, loadError);
        // One error and one warning give Status Errors.
        Assert.Equal(("Run", 1, 1, ReportStatusE.Errors), (loaded.Title, loaded.Errors, loaded.Warnings, loaded.Status));
        Assert.Equal(file, loaded.ReportItems[0].File);
        // Both items share one task instance after loading, as the reference-preserving settings
        // intend.
        Assert.Same(loaded.ReportItems[0].Task, loaded.ReportItems[1].Task);
        Assert.Equal(100, progress.Last());
    }

    [Fact]
    public void Task_documents_are_shared_within_a_task_and_saved_at_the_end()
    {
        using var folder = new TempFolder();
        var task = new ExportTask();
        var documents = new DocumentManager();
        string workbook = folder.Combine("properties.xlsx");
        // GetDocument is keyed by task and the name "Properties"; the factory only runs when no
        // such document exists yet, and created tells which happened.
        ExcelDocument OpenWorkbook(bool overwrite, out bool created) =>
            documents.GetDocument(task, "Properties", workbook, overwrite, () => new ExcelDocument(task, "Properties", workbook, "Parts"), out created);

        var excel = OpenWorkbook(true, out bool createdFirst);
        excel.Worksheet.Cells[1, 1].Value = "a.sldprt";
        // The second call returns the same workbook and sets created to false.
        Assert.Same(excel, OpenWorkbook(true, out bool createdSecond));
        Assert.Equal((true, false), (createdFirst, createdSecond));

        File.WriteAllLines(folder.Combine("import.csv"), ["Name,Material", "a,Steel"]);
        var csv = documents.GetDocument(task, "import", folder.Path, false, () => new CsvDocument(task, "import.csv", folder.Combine("import.csv")), out _);
        // Indexes are zero-based, so [1, 1] is Steel on the data row, and RowCount counts the
        // header too.
        Assert.Equal(("Steel", 2), (csv[1, 1], csv.RowCount));

        var log = new List<IReportEntry>();
        // Both documents are saved and closed, each logging a success entry, and the manager ends
        // up empty.
        documents.SaveAndCloseAllDocuments(new ReportLogger(log.Add));

        Assert.Empty(documents.Documents);
        Assert.Equal(2, log.Count(e => e.ReportEntryType == ReportEntryTypeE.Information && e.Message.StartsWith("Successfully saved document")));
        using (var package = new ExcelPackage(new FileInfo(workbook)))
        {
            Assert.Equal("a.sldprt", package.Workbook.Worksheets["Parts"].Cells[1, 1].Value);
        }

        // With overwrite false and the workbook now on disk, GetDocument returns null.
        Assert.Null(OpenWorkbook(false, out _));
    }

    [Fact]
    public void Plug_ins_are_found_beside_the_program()
    {
        // A subfolder counts as a plug-in when it holds a dll named after the folder, so MyTasks
        // is found and the empty NotAPlugIn is not.
        string plugInFolder = Path.Combine(PlugInLoader.PlugInsFolder, "MyTasks");
        Directory.CreateDirectory(Path.Combine(plugInFolder, "lib"));
        Directory.CreateDirectory(Path.Combine(PlugInLoader.PlugInsFolder, "NotAPlugIn"));
        File.Copy(typeof(ExportTask).Assembly.Location, Path.Combine(plugInFolder, "MyTasks.dll"), true);
        // The empty dll in lib is still listed among the plug-in's dll paths; they are sorted with
        // Ordinal before comparing.
        File.WriteAllText(Path.Combine(plugInFolder, "lib", "Dependency.dll"), string.Empty);

        try
        {
            var plugIn = Assert.Single(PlugInLoader.GetPlugIns());

            Assert.Equal(("MyTasks", Path.Combine(plugInFolder, "MyTasks.dll")), (plugIn.Name, plugIn.DllPath));
            Assert.Equal([Path.Combine(plugInFolder, "MyTasks.dll"), Path.Combine(plugInFolder, "lib", "Dependency.dll")], plugIn.GetAllDllFilePaths().Order(StringComparer.Ordinal));
            Assert.Contains(System.Reflection.Assembly.LoadFile(plugIn.DllPath).ExportedTypes, t => t.Name == nameof(ExportTask) && typeof(ISolidQueueTask).IsAssignableFrom(t));
        }
        finally
        {
            // The whole plug-ins folder is deleted so later runs find no plug-ins.
            Directory.Delete(PlugInLoader.PlugInsFolder, true);
        }
    }
}
