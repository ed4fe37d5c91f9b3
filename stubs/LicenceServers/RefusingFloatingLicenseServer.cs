// Stand-in for the PrivaLor floating licence server (a TCP service), which cannot be had here. It
// listens on 127.0.0.1, reads one UTF-16 request ending in <EOF> per connection, and refuses every
// check-out; heartbeats and check-ins answer False and a pool query an empty list.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace LicenceServers
{
    public sealed class RefusingFloatingLicenseServer : IDisposable
    {
        public const string REFUSAL = "No floating licence is available";

        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

        public RefusingFloatingLicenseServer()
        {
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = Task.Run(ServeAsync);
        }

        public string ServerName => "127.0.0.1";

        public int Port { get; }

        /// <summary>The request types received (0 check-out, 1 check-in, 2 heartbeat, 3 pool), in order.</summary>
        public List<int> Requests { get; } = new();

        private async Task ServeAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => AnswerAsync(client));
            }
        }

        private async Task AnswerAsync(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var request = new StringBuilder();
                var buffer = new byte[256];
                while (!request.ToString().Contains("<EOF>"))
                {
                    var length = await stream.ReadAsync(buffer);
                    if (length == 0)
                    {
                        return;
                    }

                    request.Append(Encoding.Unicode.GetString(buffer, 0, length));
                }

                var requestType = -1;
                try
                {
                    using var json = JsonDocument.Parse(request.ToString().Split("<EOF>")[0]);
                    requestType = json.RootElement.GetProperty("RequestType").GetInt32();
                }
                catch (Exception)
                {
                }

                lock (Requests)
                {
                    Requests.Add(requestType);
                }

                var reply = requestType switch
                {
                    0 => REFUSAL,
                    1 or 2 => "False",
                    3 => "[]",
                    _ => "Malformed request"
                };
                var bytes = Encoding.Unicode.GetBytes(reply + "<EOF>");
                await stream.WriteAsync(bytes);
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
