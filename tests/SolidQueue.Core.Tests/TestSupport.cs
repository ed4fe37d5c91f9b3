using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using PrivaLor.SolidWorks;
using PrivaLor.SolidWorks.DocumentManager;
using PrivaLor.SolidWorks.PDM;
using SolidWorks.StandIn;

namespace SolidQueue.Tests;

internal static class TestEnvironment
{
    /// <summary>
    /// Settings live in the user's application data folder; the tests keep theirs in a folder of
    /// their own (set before anything reads the settings path).
    /// </summary>
    [ModuleInitializer]
    internal static void Initialise()
    {
        // On Unix-like systems .NET resolves SpecialFolder.ApplicationData from XDG_CONFIG_HOME,
        // so settings paths built after this point fall inside a new temporary folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("sq-config").FullName);
    }
}

internal sealed class TempFolder : IDisposable
{
    /// <summary>
    /// Each instance creates its own new folder under the system temp path, with the prefix "sq".
    /// </summary>
    public string Path { get; } = Directory.CreateTempSubdirectory("sq").FullName;

    /// <summary>
    /// Joins the parts under the folder. System.IO.Path is written out in full because the Path
    /// property hides the type's name inside this class.
    /// </summary>
    public string Combine(params string[] parts) => System.IO.Path.Combine([Path, .. parts]);

    /// <summary>
    /// The recursive delete removes every file the test wrote.
    /// </summary>
    public void Dispose() => Directory.Delete(Path, true);
}

/// <summary>
/// A task as a task library writes one: exports to a path built from special variables, after
/// ValidateSavePath.
/// </summary>
[SolidQueueTask("Export Test", null, "Model", "Exports the model to a file named from special variables")]
public class ExportTask : SolidQueueTask
{
    /// <summary>
    /// The same id strings register each parameter in the constructor and look it up again in
    /// Execute, TryGetExportPath and SetValues.
    /// </summary>
    public const string FolderId = "Export.Folder";
    public const string FileNameId = "Export.FileName";
    public const string OverwriteId = "Export.Overwrite";

    public ExportTask()
    {
        TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(FolderId, "Folder", "Export folder"));
        TaskParameters.RegisterParameter(new SolidQueueSpecialVariableParameter(FileNameId, "File name", "Export file name"));
        TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(OverwriteId, "Overwrite", "Overwrite an existing export"));
    }

    public override bool IsIncludedInTier(SolidQueueTierE tier) => true;

    public override void Execute(SwProcessingFile file, IReportLogger logger)
    {
        // Builds a ".pdf" path from the folder and file-name parameters and the open model. The
        // file is written only when this returns true; the second out value is discarded.
        if (ValidateSavePath(FolderId, FileNameId, ".pdf", OverwriteId, file.ModelDoc, logger, out string path, out _))
        {
            // The export's content is the source file's path, so a test can tell which model
            // produced it.
            File.WriteAllText(path, file.File.FilePath);
            // Records the written file in the document store against this task and its source
            // file.
            DocumentManager.RegisterExportFile(path, this, file.File, logger);
        }
    }

    /// <summary>
    /// Runs the same validation from given special variables instead of an open model, so tests can
    /// check naming and overwrite rules without a document.
    /// </summary>
    public bool TryGetExportPath(SpecialVariables specialVariables, IReportLogger logger, out string path) =>
        ValidateSavePath(FolderId, FileNameId, ".pdf", OverwriteId, specialVariables, logger, out path, out _);

    /// <summary>
    /// Overwrite defaults to false, so an existing export is left alone unless a test allows it.
    /// </summary>
    public void SetValues(List<SpecialVariableItem> folder, List<SpecialVariableItem> fileName, bool overwrite = false)
    {
        TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(FolderId).Value = folder;
        TaskParameters.GetParameter<SolidQueueSpecialVariableParameter>(FileNameId).Value = fileName;
        TaskParameters.GetParameter<SolidQueueBooleanParameter>(OverwriteId).Value = overwrite;
    }
}

/// <summary>
/// Plain settings object that serves as both the queue settings and the PDM settings. PDM stays off
/// unless a test sets it on.
/// </summary>
internal sealed class QueueSettings : ISolidWorksProcessingQueueSettings, IPdmSettings
{
    public bool OpenFilesReadOnly { get; set; }
    public int MaxAttemptsPerModel { get; set; } = 2;
    public int FilesBetweenRestart { get; set; }
    public bool CloseApplicationAfterProcessing { get; set; } = true;
    public bool SaveVirtualComponents { get; set; }
    public SolidWorksVersionRegistryKey SolidWorksVersion { get; set; }
    public int TimeoutForLaunch { get; set; } = 30;
    public int MinutesWithoutResponse { get; set; } = 1;
    public bool PdmEnabled { get; set; }
    public string PdmVaultName { get; set; }
    public string PdmUsername { get; set; }
    /// <summary>
    /// The password can be set but not read back, and GetPdmPassword always returns an empty
    /// string.
    /// </summary>
    public string EncryptedPdmPassword { private get; set; }
    public bool PdmCheckIn { get; set; }
    public bool PdmCheckInReferencedFiles { get; set; }
    public bool PdmCheckInExportedFiles { get; set; }
    public string PdmCheckInComment { get; set; }
    public string GetPdmPassword() => string.Empty;
}

/// <summary>
/// The program's SolidWorks manager behind the host attach: it is handed the stand-in SolidWorks,
/// and a child process stands for SolidWorks' own, so the monitor, kill and restart work on it.
/// </summary>
internal sealed class StandInSolidWorksManager : SolidWorksApplicationManager
{
    public StandInSolidWorksManager(ISolidWorksProcessingQueueSettings settings) : base(settings)
    {
    }

    /// <summary>
    /// Counts calls to StartApplication, so tests can see how often the application was started
    /// again.
    /// </summary>
    public int Starts { get; private set; }

    protected override int StartApplication(out string errorMessage)
    {
        Starts++;
        // Application is assigned before the process id is returned.
        Application = new SolidWorksApplication(SolidWorksStandIn.CreateSolidWorks());
        errorMessage = string.Empty;
        // A "sleep 300" child process gives the manager a real process id to monitor and kill.
        // This relies on a sleep command being on the PATH.
        return Process.Start("sleep", "300").Id;
    }
}

/// <summary>
/// The Document Manager manager behind the host attach: the stand-in application instead of the
/// licensed factory.
/// </summary>
internal sealed class StandInDocumentManagerManager : SolidWorksDocumentManagerApplicationManager
{
    public StandInDocumentManagerManager(IFileProcessingQueueSettings settings) : base(settings)
    {
    }

    protected override bool StartApplication(out string errorMessage)
    {
        // Always succeeds, with an empty error message.
        Application = new DMApplication(SolidWorksStandIn.CreateDocumentManager());
        errorMessage = string.Empty;
        return true;
    }
}

/// <summary>
/// Records what the run loop does; a hook per processed file can pause, cancel or fail.
/// </summary>
internal interface IRecordingQueue
{
    /// <summary>
    /// Holds the UserState of each progress report. It is a ConcurrentQueue, so it can be filled on
    /// one thread while a test reads it on another.
    /// </summary>
    ConcurrentQueue<object> Progress { get; }
    /// <summary>
    /// File names in the order the run loop processed them.
    /// </summary>
    List<string> Processed { get; }
    RunWorkerCompletedEventArgs Completion { get; }
    /// <summary>
    /// Set once the queue reports completion.
    /// </summary>
    ManualResetEventSlim Completed { get; }
}

/// <summary>
/// The same settings object is passed twice, as queue settings and as PDM settings. The hook, when
/// given, runs inside every ProcessModel call.
/// </summary>
internal sealed class RecordingSolidWorksQueue(IEnumerable<IProcessingFile> files, QueueSettings settings, Func<SolidWorksApplicationManager> managerCreator, Action<RecordingSolidWorksQueue, IFile> hook = null)
    : SolidWorksFileProcessingQueue(files, managerCreator, settings, settings), IRecordingQueue
{
    public ConcurrentQueue<object> Progress { get; } = new();
    public List<string> Processed { get; } = new();
    public RunWorkerCompletedEventArgs Completion { get; private set; }
    public ManualResetEventSlim Completed { get; } = new();
    /// <summary>
    /// Every vault the queue initialises, kept so tests can inspect the PDM setup.
    /// </summary>
    public List<PdmVault> PdmVaults { get; } = new();

    protected override bool PdmInitialised(PdmVault pdmVault, IReportLogger logger)
    {
        // Records the vault and reports success without contacting any vault.
        PdmVaults.Add(pdmVault);
        return true;
    }

    protected override void ProcessModel(SolidWorksApplication solidworksApplication, Model model, IFile file, bool readOnly, IReportLogger fileLogger, out bool fileSaved)
    {
        // The name is recorded before the hook runs, so a file whose hook throws or cancels still
        // appears in Processed.
        Processed.Add(Path.GetFileName(model.FilePath));
        hook?.Invoke(this, file);
        // Read-only files are never saved. Otherwise fileSaved reports whether Save succeeded, and
        // both of its out values are dropped.
        fileSaved = !readOnly && model.Save(out _, out _);
    }

    protected override void ReportProgress(object sender, ProgressChangedEventArgs e) => Progress.Enqueue(e.UserState);

    protected override void QueueCompleted(RunWorkerCompletedEventArgs e)
    {
        // Completion is stored before Completed is set, so a thread woken by the event sees it.
        Completion = e;
        Completed.Set();
    }
}

/// <summary>
/// The Document Manager counterpart, always built with StandInDocumentManagerManager and with no
/// per-file hook.
/// </summary>
internal sealed class RecordingDocumentManagerQueue(IEnumerable<IProcessingFile> files, QueueSettings settings)
    : SolidWorksDocumentManagerFileProcessingQueue(files, () => new StandInDocumentManagerManager(settings), settings, settings), IRecordingQueue
{
    public ConcurrentQueue<object> Progress { get; } = new();
    public List<string> Processed { get; } = new();
    public RunWorkerCompletedEventArgs Completion { get; private set; }
    public ManualResetEventSlim Completed { get; } = new();

    protected override void ProcessDocument(DMApplication dmApplication, DMDocument document, IFile file, bool readOnly, IReportLogger logger, out bool fileSaved)
    {
        Processed.Add(Path.GetFileName(file.FilePath));
        // Records the file and never saves it.
        fileSaved = false;
    }

    protected override void ReportProgress(object sender, ProgressChangedEventArgs e) => Progress.Enqueue(e.UserState);

    protected override void QueueCompleted(RunWorkerCompletedEventArgs e)
    {
        Completion = e;
        Completed.Set();
    }
}
