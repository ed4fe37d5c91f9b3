/*
 * Drives the two licence-screen view models through their commands against local servers that
 * refuse every request, and checks that each screen shows the refusal and leaves saved state
 * alone. One view model adds a licence by key; the other sets a floating licence server. A module
 * initializer starts one licensing HTTP server and points the program's base-URL setting at it
 * before any test builds the licensing host. Commands finish after Execute returns, so each test
 * polls a busy flag with WaitUntil before it asserts.
 */
using System.Runtime.CompilerServices;
using LicenceServers;
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Client.Wpf.ViewModels;
using PrivaLor.Licensing.Floating.Client;
using PrivaLor.Licensing.Tests;

namespace PrivaLor.Licensing.Client.Wpf.Tests;

/// <summary>
/// The licence screens' view models against the refusing licence servers, after the licensing host
/// is built as the program builds it at start.
/// </summary>
public class LicenceScreenTests
{
    /// <summary>
    /// Static, so one server serves every test instance in the run.
    /// </summary>
    private static RefusingLicensingHttpServer _httpServer;

    /// <summary>
    /// Runs once when the assembly loads, before any test class is created.
    /// </summary>
    [ModuleInitializer]
    internal static void StartServer()
    {
        _httpServer = new RefusingLicensingHttpServer();
        // Environment variables spell the configuration section separator ':' as '__', so this
        // variable overrides the base-URL key; it must be set before the host first reads its
        // configuration.
        Environment.SetEnvironmentVariable(HttpClient.Services.Setup.BASE_URL_SETTING.Replace(":", "__"), _httpServer.BaseUrl);
    }

    public LicenceScreenTests()
    {
        // Builds the licensing host as the program does at start; the instance is discarded, so
        // only what building it sets up matters to the tests.
        _ = new ApplicationLicensing();
    }

    /// <summary>
    /// Polls every 50 ms, at most 200 times, so it gives up after about 10 seconds without failing;
    /// the asserts that follow then report whatever state was reached.
    /// </summary>
    private static async Task WaitUntil(Func<bool> done)
    {
        for (var i = 0; i < 200 && !done(); i++)
        {
            await Task.Delay(50);
        }
    }

    [Fact]
    public async Task AddLicenceByKeyShowsTheRefusal()
    {
        // Another test project may write licence files at the same time; holding the lock keeps
        // the before/after comparison of the folder meaningful.
        using var folderLock = await LicenceFolderLock.TakeAsync();
        var viewModel = new AddLicenseControlViewModel();
        var succeeded = false;
        viewModel.SuccessAction = _ => succeeded = true;
        var licenceFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PrivaLor", "Licensing", "Licenses");
        // A missing folder counts as no files, so the comparison still works if the refusal leaves
        // the folder uncreated.
        var before = Directory.Exists(licenceFolder) ? Directory.GetFiles(licenceFolder) : [];

        // An empty key and a short key both leave the command disabled; only the GUID-form key
        // below enables it.
        viewModel.LicenseKey = "";
        Assert.False(viewModel.AddLicenseCommand.CanExecute(null));
        viewModel.LicenseKey = "ABCD-1234";
        Assert.False(viewModel.AddLicenseCommand.CanExecute(null));

        viewModel.LicenseKey = Guid.NewGuid().ToString();
        Assert.True(viewModel.AddLicenseCommand.CanExecute(null));
        viewModel.AddLicenseCommand.Execute(null);
        // Execute does not wait for the server's answer, so the test waits for AddingLicense to
        // clear.
        await WaitUntil(() => !viewModel.AddingLicense);

        // The message is the response code in brackets, a dash, then the code's text.
        Assert.Equal("[LicenseNotFoundOnServer] - License was not found on server.", viewModel.ErrorMessage);
        Assert.False(succeeded);
        Assert.Equal(before, Directory.Exists(licenceFolder) ? Directory.GetFiles(licenceFolder) : []);
    }

    [Fact]
    public async Task FloatingServerThatRefusesIsNotSaved()
    {
        using var server = new RefusingFloatingLicenseServer();
        // Read before anything runs, so the final assert can show that the refused server was not
        // stored.
        var saved = FloatingLicenseServerConfiguration.Load();
        var viewModel = new SetFloatingLicenseServerControlViewModel { ProductName = "SolidQueue" };
        FloatingLicenseServerConfiguration configured = null;
        viewModel.SuccessAction = c => configured = c;

        // A whitespace-only name disables the command, and so does port 65536, which is one past
        // the highest TCP port.
        viewModel.LicenseServer = " ";
        Assert.False(viewModel.ConnectToServerCommand.CanExecute(null));
        viewModel.LicenseServer = server.ServerName;
        viewModel.PortNumber = 65536;
        Assert.False(viewModel.ConnectToServerCommand.CanExecute(null));

        viewModel.PortNumber = server.Port;
        viewModel.ConnectToServerCommand.Execute(null);
        // Both conditions are needed: a request must have reached the server, and the view model
        // must have finished handling its reply.
        await WaitUntil(() => server.Requests.Count > 0 && !viewModel.ConnectingToServer);

        Assert.Equal($"The floating license server did not give a valid license: {RefusingFloatingLicenseServer.REFUSAL}", viewModel.ErrorMessage);
        Assert.Null(configured);
        // Only the name and port are compared, not the whole configuration object.
        Assert.Equal((saved.ServerName, saved.PortNumber), (FloatingLicenseServerConfiguration.Load().ServerName, FloatingLicenseServerConfiguration.Load().PortNumber));
    }
}
