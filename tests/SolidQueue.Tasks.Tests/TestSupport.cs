using System.Runtime.CompilerServices;
using LicenceServers;
using PrivaLor.Licensing.HttpClient.Services;
using PrivaLor.SolidWorks;
using SolidWorks.StandIn;

namespace SolidQueue.Tasks.Tests;

internal static class TestEnvironment
{
    internal static RefusingLicensingHttpServer LicensingServer { get; private set; }

    /// <summary>
    /// Settings live in a folder of the tests' own, and the tasks' licence checks
    /// (ApplicationLicensing) are pointed at a refusing licensing server on this machine before
    /// the licensing host is first built.
    /// </summary>
    [ModuleInitializer]
    internal static void Initialise()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("sq-config").FullName);
        LicensingServer = new RefusingLicensingHttpServer();
        Environment.SetEnvironmentVariable(Setup.BASE_URL_SETTING.Replace(":", "__"), LicensingServer.BaseUrl);
    }
}

internal sealed class TempFolder : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("sq").FullName;

    public string Combine(params string[] parts) => System.IO.Path.Combine([Path, .. parts]);

    public void Dispose() => Directory.Delete(Path, true);
}

/// <summary>
/// A task run as the SolidWorks queue runs it: documents written into a temporary folder, one
/// opened in a stand-in SolidWorks, the task's Execute, then the document saved and read back.
/// </summary>
internal sealed class StandInRun : IDisposable
{
    public TempFolder Folder { get; } = new();
    public SolidWorksApplication Application { get; } = new(SolidWorksStandIn.CreateSolidWorks());
    public List<IReportEntry> Log { get; } = [];

    public string Write(string name, DocumentFile content)
    {
        var path = Folder.Combine(name);
        content.Save(path);
        return path;
    }

    /// <summary>Runs the task on the document at path and gives the saved document.</summary>
    public DocumentFile Execute(ISolidQueueTask task, string path)
    {
        var model = Application.OpenModel(path, out var errors, out _);
        Assert.True(model != null, errors.ToString());
        task.Execute(new SwProcessingFile(new BatchFileItem(path), Application.COMObject, model.COMObject), new ReportLogger(Log.Add));
        Assert.True(model.Save(out var saveErrors, out _), saveErrors.ToString());
        return DocumentFile.Load(path);
    }

    public void Dispose() => Folder.Dispose();
}
