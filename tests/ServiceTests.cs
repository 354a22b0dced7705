/*
 * Tests two services. HidWrapperService is checked with no reader attached. UpdaterService is
 * checked against a local server process that serves a temporary folder holding teds/np.txt over
 * TLS. The constructor points the process-wide default web proxy at that server and replaces the
 * process-wide certificate callback. Dispose restores both, stops the server and deletes the
 * folder. Each test gets a new instance, so each run has its own folder, certificate, port and
 * server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Core.Services;
using Xunit;

namespace TedsBasic.Tests
{
    public class HidWrapperServiceTests
    {
        [Fact]
        public void WithNoReaderNothingIsSentAndNoEventIsRaised()
        {
            var service = new HidWrapperService();
            var raised = false;
            service.DataFetched += data => raised = true;
            service.Timeout += message => raised = true;

            service.ReadData('z');
            service.WriteData(new byte[41]);

            // With no reader, the read and the 41-byte write return without raising DataFetched or
            // Timeout.
            Assert.False(service.IsTedsAttached);
            Assert.False(raised);
        }
    }

    /// <summary>
    /// UpdaterService against the update server's stand-in, reached through the proxy setting and
    /// answering over TLS with a certificate made for the test, which only this test trusts.
    /// </summary>
    public class UpdaterServiceTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Process _server;
        /// <summary>
        /// The default proxy and the certificate callback are process-wide, so both are kept here
        /// and put back in Dispose.
        /// </summary>
        private readonly IWebProxy _proxy = WebRequest.DefaultWebProxy;
        private readonly RemoteCertificateValidationCallback _validation = ServicePointManager.ServerCertificateValidationCallback;

        public UpdaterServiceTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "teds"));
            OpenSsl("req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=updates.example");
            OpenSsl("pkcs12 -export -inkey key.pem -in cert.pem -out cert.pfx -passout pass:teds -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            var thumbprint = new X509Certificate2(Path.Combine(_folder, "cert.pfx"), "teds").GetCertHashString();
            // Accepts a server certificate only when its hash equals that of the one just
            // generated; chain and name errors don't count.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => certificate.GetCertHashString() == thumbprint;
            // Binding port 0 makes the system pick a free port; the listener stops at once so the
            // server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var exe = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "UpdateServer.exe");
            _server = Process.Start(new ProcessStartInfo(exe, "\"" + _folder + "\" " + port + " \"" + Path.Combine(_folder, "cert.pfx") + "\" teds") { UseShellExecute = false });
            // Requests that use the default proxy now go to the local server's port.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port + "/");
            WaitForServer(port);
        }

        private void OpenSsl(string arguments)
        {
            using (var openssl = Process.Start(new ProcessStartInfo("openssl", arguments) { WorkingDirectory = _folder, UseShellExecute = false, RedirectStandardError = true }))
            {
                // Standard error is drained before waiting, so a full pipe can't keep openssl from
                // exiting.
                openssl.StandardError.ReadToEnd();
                openssl.WaitForExit();
            }
        }

        private static void WaitForServer(int port)
        {
            // Tries up to 100 connections 100 ms apart, about ten seconds in all, and returns
            // silently if none succeeds.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = _proxy;
            ServicePointManager.ServerCertificateValidationCallback = _validation;
            _server.Kill();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void UpdateIsAvailableOnlyForAHigherBuild()
        {
            var running = Assembly.GetEntryAssembly().GetName().Version.Build;
            var latest = Path.Combine(_folder, "teds", "np.txt");

            // np.txt holds one build number: one above the running build must report an update, an
            // equal number must not.
            File.WriteAllText(latest, (running + 1).ToString());
            Assert.True(new UpdaterService().UpdateAvailable());

            File.WriteAllText(latest, running.ToString());
            Assert.False(new UpdaterService().UpdateAvailable());
        }
    }
}
