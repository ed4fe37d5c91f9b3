/*
 * Opens a new TCP connection for each request, sends the text as UTF-16 followed by an <EOF>
 * marker, and reads the reply in chunks until the same marker arrives. Each exchange returns the
 * reply without the marker, or an empty string with a message when connecting, sending or reading
 * throws. The client methods treat an empty reply as failure. The connection checks open and close
 * a connection without sending anything.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace PrivaLor.Licensing.Floating.Client
{
    public abstract class ServerServiceClientBase
    {
        public ServerServiceClientBase(string serverName, int port)
        {
            // Only the name is checked here; TcpClient throws on an out-of-range port inside each
            // call, and the catch blocks turn that into a message.
            if (string.IsNullOrWhiteSpace(serverName))
            {
                throw new ArgumentNullException(nameof(serverName));
            }

            ServerName = serverName;
            Port = port;
        }

        public string ServerName { get; }
        public int Port { get; }

        protected string GetServiceResponse(string data, out string errorMessage)
        {
            try
            {
                using var client = new TcpClient(ServerName, Port);
                var buffer = Encoding.Unicode.GetBytes(data + "<EOF>");
                using var stream = client.GetStream();
                stream.Write(buffer, 0, buffer.Length);

                errorMessage = String.Empty;

                var response = string.Empty;
                // A single read may return fewer bytes than the server sent, so the text is
                // rebuilt across reads before the marker is searched.
                var buf = new byte[256];

                do
                {
                    // A read that waits longer than 10000 ms throws, and the general catch below
                    // returns an empty string with that exception's message.
                    stream.ReadTimeout = 10000;
                    var length = stream.Read(buf, 0, buf.Length);
                    // Zero bytes means the server closed the connection before sending the marker;
                    // whatever arrived so far is returned with the timed-out message.
                    if (length == 0)
                    {
                        errorMessage = "Timed out waiting for a response from the server";
                        break;
                    }

                    response += Encoding.Unicode.GetString(buf, 0, length);

                    // Example: a reply "true<EOF>" decodes to a string with the marker at index 4,
                    // leaving "true"; anything after the marker in the same chunk is dropped.
                    var index = response.IndexOf("<EOF>");
                    if (index == -1)
                    {
                        continue;
                    }

                    response = response.Substring(0, index);
                    break;
                } while (true);

                return response;
            }
            catch (ArgumentNullException ex)
            {
                errorMessage = ex.Message;
            }
            catch (SocketException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            // Reached only after an exception, so every failure returns an empty string with a
            // message.
            return string.Empty;
        }

        protected async Task<(string, string)> GetServiceResponseAsync(string data)
        {
            string errorMessage;

            try
            {
                using var client = new TcpClient();
                await client.ConnectAsync(ServerName, Port).ConfigureAwait(false);
                
                var buffer = Encoding.Unicode.GetBytes(data + "<EOF>");
                using var stream = client.GetStream();
                await stream.WriteAsync(buffer, 0, buffer.Length).ConfigureAwait(false);

                errorMessage = String.Empty;

                var response = string.Empty;
                var buf = new byte[256];

                do
                {
                    // ReadTimeout does not apply to ReadAsync, so the wait is bounded by a delay
                    // and the connection is closed on leaving this method.
                    stream.ReadTimeout = 10000;
                    var readTask = stream.ReadAsync(buf, 0, buf.Length);
                    // If the 10-second delay finishes first, the TimeoutException is caught by the
                    // general handler, giving an empty reply with its message.
                    if (await Task.WhenAny(readTask, Task.Delay(10000)).ConfigureAwait(false) != readTask)
                    {
                        throw new TimeoutException("Timed out waiting for a response from the server");
                    }

                    var length = await readTask.ConfigureAwait(false);
                    if (length == 0)
                    {
                        errorMessage = "Timed out waiting for a response from the server";
                        break;
                    }

                    response += Encoding.Unicode.GetString(buf, 0, length);

                    var index = response.IndexOf("<EOF>");
                    if (index == -1)
                    {
                        continue;
                    }

                    response = response.Substring(0, index);
                    break;
                } while (true);

                return (response, errorMessage);
            }
            catch (ArgumentNullException ex)
            {
                errorMessage = ex.Message;
            }
            catch (SocketException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return (string.Empty, errorMessage);
        }

        /// <summary>
        /// Success proves only that a connection could be opened; nothing is sent, so the server's
        /// request handling is not exercised.
        /// </summary>
        public bool CheckConnection(out string errorMessage)
        {
            try
            {
                using var _ = new TcpClient(ServerName, Port);
                errorMessage = string.Empty;
                return true;
            }
            catch (SocketException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Returns (true, empty string) when the connection opens, otherwise (false, the
        /// exception's message).
        /// </summary>
        public async Task<(bool, string)> CheckConnectionAsync()
        {
            string errorMessage;

            try
            {
                using var client = new TcpClient();
                await client.ConnectAsync(ServerName, Port).ConfigureAwait(false);
                return (true, string.Empty);
            }
            catch (SocketException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return (false, errorMessage);
        }
    }
}
