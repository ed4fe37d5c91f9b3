// Stand-in for the PrivaLor HTTP licensing server, which cannot be had here. It listens on
// 127.0.0.1 and never issues a licence: sign-in gives a token, every licence request is refused
// with a licence-request error code, and product licences and their attributes are not found.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace LicenceServers
{
    public sealed class RefusingLicensingHttpServer : IDisposable
    {
        /// <summary>Licence-request error codes as the client numbers them.</summary>
        public const int DEVICE_NOT_ACTIVATED = 2;
        public const int MAX_ACTIVATIONS = 3;

        private readonly HttpListener _listener = new();

        public RefusingLicensingHttpServer()
        {
            BaseUrl = $"http://127.0.0.1:{FreePort.Next()}";
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            _ = Task.Run(ServeAsync);
        }

        /// <summary>The address to hand to the client, without a trailing slash.</summary>
        public string BaseUrl { get; }

        /// <summary>Paths of the requests received, in order.</summary>
        public List<string> Requests { get; } = new();

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var path = context.Request.Url!.AbsolutePath;
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }

                lock (Requests)
                {
                    Requests.Add($"{context.Request.HttpMethod} {path}");
                }

                var (status, reply) = Answer(path, body);
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        private static (int, string) Answer(string path, string body)
        {
            if (path.EndsWith("/api/v2/Account/Authorize", StringComparison.OrdinalIgnoreCase))
            {
                return (200, JsonSerializer.Serialize(new { token = Guid.NewGuid().ToString("N"), expiration = DateTimeOffset.UtcNow.AddHours(1) }));
            }

            if (path.EndsWith("/api/v2/LicenseRequests", StringComparison.OrdinalIgnoreCase))
            {
                // 0 is an activation: refused for want of a free activation; any other request is
                // refused because this machine holds no activation.
                var requestType = -1;
                try
                {
                    using var json = JsonDocument.Parse(body);
                    requestType = json.RootElement.GetProperty("licenseRequestTypeClient").GetInt32();
                }
                catch (Exception)
                {
                    return (400, JsonSerializer.Serialize(new { licenseRequestErrorCode = DEVICE_NOT_ACTIVATED, message = "Malformed licence request" }));
                }

                return requestType == 0
                    ? (400, JsonSerializer.Serialize(new { licenseRequestErrorCode = MAX_ACTIVATIONS, message = "No activation is available for this licence" }))
                    : (400, JsonSerializer.Serialize(new { licenseRequestErrorCode = DEVICE_NOT_ACTIVATED, message = "This machine has no activation for this licence" }));
            }

            return (404, "Not found");
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }

    internal static class FreePort
    {
        /// <summary>A port on 127.0.0.1 that nothing listens on at the time of asking.</summary>
        internal static int Next()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
