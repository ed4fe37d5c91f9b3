using System.Runtime.CompilerServices;
using LicenceServers;
using PrivaLor.Licensing.HttpClient.Services;

namespace SolidQueue.Tests;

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
