// Stand-in for the game's server: the public port. Plain HTTP and TLS share it, as the client calls
// http and https paths on the same host: each connection's first byte is peeked, a TLS handshake
// (0x16) is answered with a self-signed certificate for 127.0.0.1 made at start, and the plain or
// decrypted bytes are passed to the HttpListener on an internal loopback port.
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Front : IDisposable
    {
        private readonly TcpListener listener;
        private readonly int target;
        private readonly X509Certificate2 certificate;
        private volatile bool stopping;

        public Front(int port, int target)
        {
            this.target = target;
            certificate = MakeCertificate();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var thread = new Thread(Loop) { IsBackground = true, Name = "GameServer front" };
            thread.Start();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static X509Certificate2 MakeCertificate()
        {
            using (var rsa = RSA.Create(2048)) {
                var req = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var san = new SubjectAlternativeNameBuilder();
                san.AddIpAddress(IPAddress.Loopback);
                san.AddDnsName("localhost");
                req.CertificateExtensions.Add(san.Build());
                req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (var cert = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1))) {
                    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
                }
            }
        }

        private void Loop()
        {
            while (!stopping) {
                TcpClient client;
                try {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception) {
                    if (stopping) { return; }
                    continue;
                }
                Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            using (var upstream = new TcpClient()) {
                try {
                    var first = new byte[1];
                    if (client.Client.Receive(first, 0, 1, SocketFlags.Peek) == 0) { return; }
                    await upstream.ConnectAsync(IPAddress.Loopback, target);
                    System.IO.Stream down = client.GetStream();
                    if (first[0] == 0x16) {
                        var ssl = new SslStream(down, false);
                        await ssl.AuthenticateAsServerAsync(certificate, false, false);
                        down = ssl;
                    }
                    var up = upstream.GetStream();
                    await Task.WhenAny(down.CopyToAsync(up), up.CopyToAsync(down));
                    down.Dispose();
                }
                catch (Exception) {
                    // A closed or failed connection ends here.
                }
            }
        }

        public void Dispose()
        {
            stopping = true;
            try { listener.Stop(); } catch (Exception) { }
        }
    }
}
