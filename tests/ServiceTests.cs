using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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

            Assert.False(service.IsTedsAttached);
            Assert.False(raised);
        }
    }

    /// <summary>UpdaterService against the update server's stand-in, reached through the proxy setting.</summary>
    public class UpdaterServiceTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Process _server;
        private readonly IWebProxy _proxy = WebRequest.DefaultWebProxy;

        public UpdaterServiceTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "teds"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var exe = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "UpdateServer.exe");
            _server = Process.Start(new ProcessStartInfo(exe, "\"" + _folder + "\" " + port) { UseShellExecute = false });
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port + "/");
            WaitForServer(port);
        }

        private static void WaitForServer(int port)
        {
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
            _server.Kill();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void UpdateIsAvailableOnlyForAHigherBuild()
        {
            var running = Assembly.GetEntryAssembly().GetName().Version.Build;
            var latest = Path.Combine(_folder, "teds", "np.txt");

            File.WriteAllText(latest, (running + 1).ToString());
            Assert.True(new UpdaterService().UpdateAvailable());

            File.WriteAllText(latest, running.ToString());
            Assert.False(new UpdaterService().UpdateAvailable());
        }
    }
}
