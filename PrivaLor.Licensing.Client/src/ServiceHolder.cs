/*
 * Holds one process-wide generic host for the licensing client. BuildHost creates it on the first
 * call and leaves the existing host in place afterwards, and Services stays null until then. The
 * host registers the licensing services and logs through a Serilog logger writing to the console
 * and to a report file under the machine-wide application data folder.
 */
namespace PrivaLor.Licensing.Client;

using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.HttpClient.Services;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using Serilog;
using Serilog.Core;

public static class ServiceHolder
{
    private static IHost? _host;

    public static IServiceProvider? Services => _host?.Services;
    
    public static void BuildHost()
    {
        if (_host == null)
        {
            _host = Host.CreateDefaultBuilder()
                .ConfigureAppConfiguration(builder =>
                {
                    builder.SetBasePath(Directory.GetCurrentDirectory());
                })
                .ConfigureServices((services) =>
                {
                    services
                        .AddCaldavioLicensing()
                        .AddLicensingCore()
                        .AddSerilog();
                })
                .UseSerilog(GetLogger())
                .Build();
        }
    }

    // Get the shared licensing directory
    private static string _licensingDirectory =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "PrivaLor",
            "Licensing");
    

    private static Logger GetLogger()
    {
        // A Debug minimum lets every event but Verbose through. Destructured objects are cut off
        // at depth 4, strings at 100 characters and collections at 10 items. Each event also
        // carries the thread id, the machine name and a fixed Application property.
        return new LoggerConfiguration()
        .MinimumLevel.Debug()
        .WriteTo.Console()
        .WriteTo.File(Path.Combine(_licensingDirectory, "ExceptionReport.txt"))
        .Enrich.FromLogContext()
        .Enrich.WithThreadId()
        .Enrich.WithMachineName()
        .Destructure.ToMaximumDepth(4)
        .Destructure.ToMaximumStringLength(100)
        .Destructure.ToMaximumCollectionCount(10)
        .Enrich.WithProperty("Application", "Sample")
        .CreateLogger();
    }
    
}
