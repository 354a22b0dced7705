// Stand-in for the update server that UpdaterService downloads from (it can't be had here).
// Usage: UpdateServer.exe FOLDER PORT
// Serves the files of FOLDER by the request's path (/teds/np.txt is FOLDER/teds/np.txt). It also
// answers requests that reach it as a proxy, with an absolute URL of any host, so the program's
// own address reaches it when the proxy setting (WebRequest.DefaultWebProxy, or defaultProxy in
// the program's .config) points at http://127.0.0.1:PORT/.
using System;
using System.IO;
using System.Net;

namespace UpdateServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var root = Path.GetFullPath(args[0]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + args[1] + "/");
            listener.Start();
            Console.WriteLine("Serving {0} on port {1}", root, args[1]);
            while (true)
            {
                var context = listener.GetContext();
                var path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
                if (File.Exists(path))
                {
                    var bytes = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }
    }
}
