// Stands in for the game's CDN servers: an HTTP proxy on the loopback address that serves a folder of
// this machine, one subfolder per CDN host (root/<host>/<url path>). Point a client's proxy setting at
// ProxyUrl. A host with no subfolder is down: the connection is closed without an answer; a host with one
// answers its root with 200. An https request (CONNECT) is answered over TLS with a certificate that the
// stand-in makes for that host; while it runs, this process trusts its certificates (and no other
// that fails the system's checks) through ServicePointManager's validation callback.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace CdnStandIn
{
    public sealed class CdnServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string _root;
        private readonly ConcurrentDictionary<string, X509Certificate2> _certificates = new ConcurrentDictionary<string, X509Certificate2>();
        private readonly RemoteCertificateValidationCallback _trust;

        public CdnServer(string root)
        {
            _root = Path.GetFullPath(root);
            _trust = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = Trusts;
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
                    Stream stream = client.GetStream();
                    string host;
                    string[] request = ReadHead(stream, out host);
                    if (request[0] == "CONNECT" && request.Length > 1)
                    {
                        host = request[1].Split(':')[0];
                        if (!Directory.Exists(Path.Combine(_root, host))) return;
                        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(_certificates.GetOrAdd(host, MakeCertificate));
                        request = ReadHead(stream = tls, out host);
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

        // The request line, split, and the Host header.
        private static string[] ReadHead(Stream stream, out string host)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
            string line;
            host = null;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
            }
            return request;
        }

        private static X509Certificate2 MakeCertificate(string host)
        {
            using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
            {
                var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
                var names = new SubjectAlternativeNameBuilder();
                names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                using (var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)))
                {
                    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
                }
            }
        }

        // Passes what the system's checks pass, and this stand-in's own certificates for the host they name.
        private bool Trusts(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None) return true;
            if (errors == SslPolicyErrors.RemoteCertificateChainErrors && certificate != null && _certificates.Values.Any(c => c.RawData.AsSpan().SequenceEqual(certificate.GetRawCertData()))) return true;
            return _trust != null && _trust(sender, certificate, chain, errors);
        }

        public void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback = _trust;
            _listener.Stop();
        }
    }
}
