using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Bootsrapper
{
    /// <summary>
    /// Finishes an update that UpdaterService downloaded into the program's folder: once no
    /// TedsBasic process is left, tb.exe replaces TedsBasic.exe and c.dll replaces Core.dll, and
    /// TedsBasic.exe is started again.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            while (Process.GetProcessesByName("TedsBasic").Length > 0)
            {
                Thread.Sleep(500);
            }
            Replace("tb.exe", "TedsBasic.exe");
            Replace("c.dll", "Core.dll");
            Process.Start("TedsBasic.exe");
        }

        private static void Replace(string downloaded, string target)
        {
            File.Delete(target);
            File.Move(downloaded, target);
        }
    }
}
