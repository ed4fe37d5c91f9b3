/*
 * Tests ApplicationLicensing and the IProductLicenseService the program registers, against the
 * refusing licensing HTTP server and against small scripted local servers. Tests that touch the
 * machine-wide licence folder take LicenceFolderLock and compare the folder's file list before and
 * after, to show that a refusal leaves no file behind. ServicesFor builds a separate service
 * provider with an in-memory base URL. This lets a test aim the services at an unreachable address
 * or a scripted listener without the shared server.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.HttpClient.Services;
using PrivaLor.Licensing.HttpClient.Services.Enums;

namespace PrivaLor.Licensing.Tests;

/// <summary>
/// The start-up check and the licence services as the program builds them, against the refusing
/// licensing server. These tests share the machine's licence folder, so they run one at a time.
/// </summary>
public class ApplicationLicensingTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test builds its own
    /// ApplicationLicensing.
    /// </summary>
    private readonly ApplicationLicensing _licensing = new();

    /// <summary>
    /// Returns an empty array while the folder does not exist, so before and after lists compare
    /// equal in that case.
    /// </summary>
    private static string[] LicenceFiles() => Directory.Exists(TestLicences.LicenseDirectory)
        ? Directory.GetFiles(TestLicences.LicenseDirectory)
        : [];

    [Fact]
    public async Task NoLicenceFileMeansNoLicence()
    {
        // With no usable licence file for the product, the check ends as ErrorRetrievingLicense
        // and carries no file.
        var result = await _licensing.IsFixedProductLicensedAsync("SolidQueue");

        Assert.Null(result.LicenseFile);
        Assert.Equal(LicenseCheckCode.ErrorRetrievingLicense, result.Code);
    }

    [Fact]
    public async Task TamperedLicenceFileIsRefreshedThenActivatedAndRefused()
    {
        using var folderLock = await LicenceFolderLock.TakeAsync();
        var id = Guid.NewGuid();
        var path = Path.Combine(TestLicences.LicenseDirectory, $"test {id}.lic");
        Directory.CreateDirectory(TestLicences.LicenseDirectory);
        // The file carries this machine's device id but is signed with a key the product does not
        // trust, so it fails validation and the check goes to the server.
        File.WriteAllText(path, TestLicences.Make(id, "SolidQueue", DateTime.UtcNow.AddDays(30), new MachineIdentificationService().DeviceId, "2"));
        var before = LicenceFiles();
        try
        {
            // The lower-case name still finds the file: the result is the server's refusal rather
            // than the no-file ErrorRetrievingLicense.
            var result = await _licensing.IsFixedProductLicensedAsync("solidqueue");

            Assert.Null(result.LicenseFile);
            Assert.Equal(LicenseCheckCode.HttpSuccessInvalidLicense, result.Code);
            Assert.Contains("MaxActivations", result.ErrorMessage);
            // The refused licence is neither replaced nor deleted, and no file is added; the
            // finally block removes the test's own file even when an assert fails.
            Assert.Equal(before, LicenceFiles());
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task KeyRequestsAreRefusedAndNothingIsWritten()
    {
        var service = ServiceHolder.Services.GetRequiredService<IProductLicenseService>();
        // A fresh random id, so every call asks about a licence the server has never seen.
        var id = Guid.NewGuid();
        var before = LicenceFiles();

        var activation = await service.ActivateLicenseById(id);
        var refresh = await service.RefreshLicenseById(id);
        var returned = await service.ReturnLicenseById(id);
        var serverLicense = await service.GetServerLicense(id);
        var refreshOrActivate = await _licensing.RefreshOrActivateLicense(id);

        Assert.Equal(ResponseCode.MaxActivations, activation.ResponseCase.Code);
        Assert.Equal("No activation is available for this licence", activation.ResponseCase.Message);
        Assert.Null(activation.Content);
        Assert.Equal(ResponseCode.NotActivated, refresh.ResponseCase.Code);
        Assert.Equal(ResponseCode.NotActivated, returned.Code);
        Assert.Equal(ResponseCode.LicenseNotFoundOnServer, serverLicense.ResponseCase.Code);
        // RefreshOrActivateLicense ends with the activation's MaxActivations, not the refresh's
        // NotActivated, so it fell back to activating after the refresh was refused.
        Assert.Equal(ResponseCode.MaxActivations, refreshOrActivate.ResponseCase.Code);
        Assert.Equal(before, LicenceFiles());
    }

    /// <summary>
    /// Each call builds a new container holding only the base-URL setting, logging and the
    /// licensing registrations, independent of the host the program builds.
    /// </summary>
    private static IProductLicenseService ServicesFor(string baseUrl) => new ServiceCollection()
        .AddSingleton<IConfiguration>(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { [HttpClient.Services.Setup.BASE_URL_SETTING] = baseUrl }).Build())
        .AddLogging()
        .AddCaldavioLicensing()
        .BuildServiceProvider()
        .GetRequiredService<IProductLicenseService>();

    [Fact]
    public async Task UnreachableServerIsAnUnexpectedError()
    {
        // Port 1 on loopback normally has no listener, so the connection fails before any HTTP
        // reply.
        var response = await ServicesFor("http://127.0.0.1:1").ActivateLicenseById(Guid.NewGuid());

        Assert.True(response.ResponseCase.IsUnexpectedErrorCode);
        Assert.Null(response.Content);
    }

    /// <summary>
    /// A non-JSON body and a 200 reply with a null licenseRequest both map to Unknown; a 400 reply
    /// with error code 5 maps to NotActivated.
    /// </summary>
    [Theory]
    [InlineData(400, "not json", ResponseCode.Unknown)]
    [InlineData(200, "{\"licenseRequest\":null}", ResponseCode.Unknown)]
    [InlineData(400, "{\"licenseRequestErrorCode\":5,\"message\":\"Bound elsewhere\"}", ResponseCode.NotActivated)]
    public async Task MalformedOrUnexpectedRefreshReplies(int status, string body, ResponseCode code)
    {
        // Sign-in succeeds; every licence request gets the given reply. A licence bound to another
        // machine is retried with the old device id, which this machine does not have.
        using var listener = new System.Net.HttpListener();
        // Binding port 0 lets the OS choose a free port; the test reads that port, then releases
        // it so the HttpListener can take it.
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        var baseUrl = $"http://127.0.0.1:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}";
        port.Stop();
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // Paths ending in Authorize are the sign-in and get a token; every other request
                // gets the status and body under test.
                var signIn = context.Request.Url!.AbsolutePath.EndsWith("Authorize");
                context.Response.StatusCode = signIn ? 200 : status;
                var reply = System.Text.Encoding.UTF8.GetBytes(signIn ? "{\"token\":\"t\"}" : body);
                await context.Response.OutputStream.WriteAsync(reply);
                // Closing the response sends it, and the loop then waits for the next request, so
                // the client's retry is answered too.
                context.Response.Close();
            }
        });

        var response = await ServicesFor(baseUrl).RefreshLicenseByIdDontWriteLocally(Guid.NewGuid());

        Assert.Equal(code, response.ResponseCase.Code);
        Assert.Null(response.Content);
    }
}
