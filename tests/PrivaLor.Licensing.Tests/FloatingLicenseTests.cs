/*
 * Tests FloatingLicenseServerClient, FloatingLicenseConsumer, ApplicationLicensing's fallback to
 * the floating server, and the stored floating-server configuration, all over TCP on loopback.
 * Each test instance starts its own RefusingFloatingLicenseServer and disposes it afterwards;
 * Client builds a client for that server or for any other port. Tests of malformed or silent
 * replies use AnswerOnce or a bare TcpListener instead, where messages are UTF-16 text ending in
 * an "<EOF>" marker. The asserts fix how each failure maps to a LicenseCheckCode and error text,
 * and the server's Requests list records which kinds of request arrived.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using LicenceServers;
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Floating.Client;

namespace PrivaLor.Licensing.Tests;

public class FloatingLicenseTests : IDisposable
{
    private readonly RefusingFloatingLicenseServer _server = new();
    private readonly MachineIdentificationService _machine = new();

    /// <summary>
    /// xUnit calls Dispose after each test, so each test's server stops when the test ends.
    /// </summary>
    public void Dispose() => _server.Dispose();

    /// <summary>
    /// A null port means the refusing server's own port.
    /// </summary>
    private FloatingLicenseServerClient Client(int? port = null) => new(_server.ServerName, port ?? _server.Port, _machine);

    [Fact]
    public async Task CheckOutHeartbeatAndCheckInAreRefused()
    {
        var client = Client();
        var request = new FloatingLicenseRequest("SolidQueue", _machine.DeviceId, 2);

        var checkOut = await client.CheckOutLicenseAsync(request);
        var heartbeat = client.SendHeartbeat(request, out var heartbeatError);
        var checkIn = client.CheckInLicense(request, out var checkInError);

        Assert.Null(checkOut.LicenseFile);
        Assert.Equal(LicenseCheckCode.LicenseConflict, checkOut.Code);
        Assert.Equal(RefusingFloatingLicenseServer.REFUSAL, checkOut.ErrorMessage);
        Assert.False(heartbeat);
        Assert.Equal("No license checked-out", heartbeatError);
        Assert.False(checkIn);
        Assert.Equal("License already released", checkInError);
        // Requests holds one entry per request, in arrival order: the check-out, heartbeat and
        // check-in calls above were recorded as 0, 2 and 1.
        Assert.Equal([0, 2, 1], _server.Requests);
    }

    [Fact]
    public void ConsumerDoesNotStartWithoutALicence()
    {
        var consumer = new FloatingLicenseConsumer(Client(), "SolidQueue");

        // Without a checked-out licence the consumer reports failure with an empty status and does
        // not start consuming.
        Assert.False(consumer.StartConsumingLicense(out var status));
        Assert.Equal(string.Empty, status);
        Assert.False(consumer.IsConsumingFloatingLicense);
    }

    /// <summary>
    /// The start's check (SolidQueue's Program.Main): with no fixed licence it asks the floating server, and
    /// with no floating server it answers that there is no licence without asking.
    /// </summary>
    [Fact]
    public async Task AvailableLicenceCheckFallsBackToTheFloatingServer()
    {
        var licensing = new ApplicationLicensing();
        var configuration = FloatingLicenseServerConfiguration.Load();

        configuration.ServerName = " ";
        // A whitespace-only server name counts as no server: this call sends nothing, and Requests
        // ends up holding only the second call's check-out.
        var noServer = await licensing.CheckForAvailableLicenseAsync("SolidQueue", configuration: configuration);
        configuration.ServerName = _server.ServerName;
        configuration.PortNumber = _server.Port;
        var refused = await licensing.CheckForAvailableLicenseAsync("SolidQueue", configuration: configuration);

        Assert.Equal((LicenseCheckCode.ErrorRetrievingLicense, null), (noServer.Code, noServer.LicenseFile));
        Assert.Null(refused.LicenseFile);
        Assert.Equal(LicenseCheckCode.LicenseConflict, refused.Code);
        Assert.Equal(RefusingFloatingLicenseServer.REFUSAL, refused.ErrorMessage);
        Assert.Equal([0], _server.Requests);
    }

    [Fact]
    public void ConfigurationRoundTrip()
    {
        // Keeps the file's bytes, or null when there is no file, so that finally can restore the
        // machine's configuration exactly.
        var saved = File.Exists(FloatingLicenseServerConfiguration.FilePath) ? File.ReadAllBytes(FloatingLicenseServerConfiguration.FilePath) : null;
        try
        {
            var configuration = FloatingLicenseServerConfiguration.Load();
            configuration.ServerName = "licence-host";
            configuration.PortNumber = 28123;

            Assert.True(configuration.Save());
            var loaded = FloatingLicenseServerConfiguration.Load();

            Assert.Equal(("licence-host", 28123), (loaded.ServerName, loaded.PortNumber));
            // Broken JSON, written as UTF-16, loads as the defaults: no server name and port
            // 28000.
            File.WriteAllText(FloatingLicenseServerConfiguration.FilePath, "{ not json", Encoding.Unicode);
            Assert.Equal((null, 28000), (FloatingLicenseServerConfiguration.Load().ServerName, FloatingLicenseServerConfiguration.Load().PortNumber));
        }
        finally
        {
            if (saved == null)
            {
                File.Delete(FloatingLicenseServerConfiguration.FilePath);
            }
            else
            {
                File.WriteAllBytes(FloatingLicenseServerConfiguration.FilePath, saved);
            }
        }
    }

    [Fact]
    public void UnreachableServerIsASetupError()
    {
        // Takes a free port from the OS and releases it at once, so it most likely has no listener
        // when the client connects.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var result = Client(port).CheckOutLicense(new FloatingLicenseRequest("SolidQueue", _machine.DeviceId), out var error);

        // A failed connection is a SetupError, and the out parameter carries a non-empty message.
        Assert.Equal(LicenseCheckCode.SetupError, result.Code);
        Assert.NotEmpty(error);
    }

    /// <summary>
    /// An empty reply never delivers the marker, so the client times out with SetupError; text
    /// followed by "&lt;EOF&gt;" that is not a licence is a LicenseConflict whose message is the
    /// text without the marker.
    /// </summary>
    [Theory]
    [InlineData("", LicenseCheckCode.SetupError)]
    [InlineData("Not a licence<EOF>", LicenseCheckCode.LicenseConflict)]
    public async Task MalformedRepliesToACheckOut(string reply, LicenseCheckCode code)
    {
        var port = await AnswerOnce(reply);

        var result = Client(port).CheckOutLicense(new FloatingLicenseRequest("SolidQueue", _machine.DeviceId), out var error);

        Assert.Equal(code, result.Code);
        Assert.Null(result.LicenseFile);
        Assert.Equal(code == LicenseCheckCode.SetupError ? "Timed out waiting for a response from the server" : "Not a licence", result.ErrorMessage);
    }

    [Fact]
    public async Task HeartbeatReplyThatIsNotABooleanIsAnError()
    {
        var port = await AnswerOnce("Server busy<EOF>");

        var (alive, error) = await Client(port).SendHeartbeatAsync(new FloatingLicenseRequest("SolidQueue", _machine.DeviceId));

        Assert.False(alive);
        // A heartbeat reply that is neither true nor false comes back as not alive, with the
        // reply's text, marker removed, as the error.
        Assert.Equal("Server busy", error);
    }

    [Fact]
    public async Task HeartbeatToAServerThatNeverAnswersTimesOut()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The connection is accepted but never read or answered, so the client waits for a reply
        // that never comes.
        var silent = listener.AcceptTcpClientAsync();

        var heartbeat = Client(((IPEndPoint)listener.LocalEndpoint).Port).SendHeartbeatAsync(new FloatingLicenseRequest("SolidQueue", _machine.DeviceId));

        // WhenAny returns the heartbeat only if it finishes within 30 seconds, which shows that
        // the client's own timeout fires first.
        Assert.Same(heartbeat, await Task.WhenAny(heartbeat, Task.Delay(TimeSpan.FromSeconds(30))));
        Assert.Equal((false, "Timed out waiting for a response from the server"), await heartbeat);
        (await silent).Dispose();
        listener.Stop();
    }

    /// <summary>A server on 127.0.0.1 that reads one request and answers the given text.</summary>
    private static Task<int> AnswerOnce(string reply)
    {
        // Port 0 gets a free port. The port is returned at once, while the background task waits
        // to accept one connection.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _ = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            var stream = client.GetStream();
            var buffer = new byte[4096];
            var received = string.Empty;
            // Decodes each chunk as UTF-16 and appends it, until the request's end marker has
            // arrived.
            while (!received.Contains("<EOF>"))
            {
                received += Encoding.Unicode.GetString(buffer, 0, await stream.ReadAsync(buffer));
            }
            await stream.WriteAsync(Encoding.Unicode.GetBytes(reply));
            // Only one exchange is served; after it, the accepted connection is closed when the
            // task ends.
            listener.Stop();
        });
        // No awaiting happens here, so the finished port is wrapped in a completed task.
        return Task.FromResult(((IPEndPoint)listener.LocalEndpoint).Port);
    }
}
