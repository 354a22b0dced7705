// Stand-in for the update server that UpdaterService downloads from (it can't be had here).
// Usage: UpdateServer.exe FOLDER PORT CERTIFICATE.pfx PASSWORD
// Serves the files of FOLDER by the request's path (/teds/np.txt is FOLDER/teds/np.txt) on
// 127.0.0.1:PORT. It is reached as a proxy: the program's proxy setting (WebRequest.DefaultWebProxy,
// or defaultProxy in the program's .config) points at http://127.0.0.1:PORT/, so a request for
// https://any-host/... arrives as CONNECT and is answered inside TLS with the given certificate,
// which the client has to trust.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace UpdateServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var root = Path.GetFullPath(args[0]);
            var certificate = new X509Certificate2(args[2], args[3]);
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            listener.Start();
            Console.WriteLine("Serving {0} on port {1}", root, args[1]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(o => Serve(client, root, certificate));
            }
        }

        private static void Serve(TcpClient client, string root, X509Certificate2 certificate)
        {
            using (client)
            {
                try
                {
                    // Only HTTPS is served: the connection opens with CONNECT, and the request
                    // itself comes inside TLS.
                    if (!ReadRequestLine(client.GetStream()).StartsWith("CONNECT "))
                    {
                        Write(client.GetStream(), "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        return;
                    }
                    Write(client.GetStream(), "HTTP/1.1 200 Connection established\r\n\r\n");
                    var stream = new SslStream(client.GetStream());
                    stream.AuthenticateAsServer(certificate);
                    var target = new Uri(new Uri("https://localhost/"), ReadRequestLine(stream).Split(' ')[1]);
                    var path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(target.AbsolutePath).TrimStart('/')));
                    if (File.Exists(path))
                    {
                        var bytes = File.ReadAllBytes(path);
                        Write(stream, "HTTP/1.1 200 OK\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        Write(stream, "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    }
                    stream.Flush();
                }
                catch (Exception)
                {
                    // The client went away or refused the certificate.
                }
            }
        }

        /// <summary>Reads a request's head byte by byte, so nothing after it is taken, and returns its first line.</summary>
        private static string ReadRequestLine(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    throw new IOException("The request ended early.");
                }
                head.Append((char)b);
            }
            return head.ToString().Split('\r')[0];
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
