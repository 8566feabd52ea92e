// Stands in for the game's CDN servers: an HTTP proxy on the loopback address that serves a folder of
// this machine, one subfolder per CDN host (root/<host>/<url path>). Point a client's proxy setting at
// ProxyUrl. A host with no subfolder is down: the connection is closed without an answer; a host with one
// answers its root with 200.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CdnStandIn
{
    public sealed class CdnServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string _root;

        public CdnServer(string root)
        {
            _root = Path.GetFullPath(root);
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public string ProxyUrl { get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/"; } }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = client.SendTimeout = 5000;
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    string host = null, line;
                    while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                        if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
                    }
                    if (request.Length < 2) return;
                    var uri = Uri.IsWellFormedUriString(request[1], UriKind.Absolute) ? new Uri(request[1]) : new Uri("http://" + host + request[1]);
                    string hostDir = Path.Combine(_root, uri.Host);
                    if (!Directory.Exists(hostDir)) return;
                    string file = Path.GetFullPath(Path.Combine(hostDir, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
                    bool root = file == hostDir, found = root || file.StartsWith(hostDir + Path.DirectorySeparatorChar) && File.Exists(file);
                    byte[] body = root ? new byte[0] : found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not Found");
                    string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: application/octet-stream\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    if (request[0] != "HEAD") stream.Write(body);
                }
                catch (Exception)
                {
                    // A broken connection ends only that exchange.
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
