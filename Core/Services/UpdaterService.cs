/*
 * Compares a version number fetched from a remote text file with the running program's build
 * number. When the remote number is higher, it downloads an executable and a library to local
 * files and then starts a separate bootstrapper program. LatestVersion fetches and parses the
 * number, UpdateAvailable compares it, and Update starts the downloads. The completion handler
 * counts successful downloads, fetching the library after the first and launching the bootstrapper
 * after the second. One WebClient is shared by all calls, and its progress is forwarded through
 * ProgressChanged.
 */
using System;
using Core.Services.Interfaces;
using System.Net;
using System.Reflection;
using System.Diagnostics;


namespace Core.Services
{
    public class UpdaterService : IUpdaterService
    {
        private WebClient wc;
        /// <summary>
        /// Counts successful downloads since the last Update call; the completion handler acts on
        /// the values 1 and 2.
        /// </summary>
        private int _numberOfFiles;
        /// <summary>
        /// Stays 0 until LatestVersion parses a value; a failed fetch keeps whatever value was
        /// there before.
        /// </summary>
        private int _latestVersion;

        /// <summary>
        /// Part of every remote path, so each variant has its own version file and binaries.
        /// </summary>
        private const string sku = "np";


        public event Action<int> ProgressChanged;

        private static UpdaterService _instance;

        /// <summary>
        /// The setter replaces the shared instance, and later reads return the replacement.
        /// </summary>
        public static UpdaterService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UpdaterService();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Handlers are attached once here, so every download started through wc reports progress
        /// and completion to this instance.
        /// </summary>
        public UpdaterService()
        {
            wc = new WebClient();
            wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
            wc.DownloadProgressChanged += Wc_DownloadProgressChanged;
        }


        /// <summary>
        /// Progress is per file, so the percentage starts again from 0 for the second download.
        /// </summary>
        void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(e.ProgressPercentage);
            }
        }

        private void Wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Failed downloads are not counted. After an error, neither the next download nor the
            // bootstrapper starts, and no event reports the failure.
            if (e.Error == null)
            {
                _numberOfFiles++;
                // After the first successful file, the library is fetched next and saved as c.dll.
                if (_numberOfFiles == 1)
                {
                    wc.DownloadFileAsync(new Uri("https://updates.example/teds/" + sku + "/" + "Core.dll"), "c.dll");
                }
                if (_numberOfFiles == 2)
                {
                    // After the second successful file, the bootstrapper is started from the
                    // working directory; the returned process is not kept.
                    Process.Start("Bootsrapper.exe");
                }
            }
        }

        /// <summary>
        /// Blocks on a synchronous download of the version text and swallows any exception, leaving
        /// _latestVersion unchanged.
        /// </summary>
        public void LatestVersion()
        {
            try
            {
                var v = wc.DownloadString("https://updates.example/teds/" + sku + ".txt");
                // TryParse sets _latestVersion to 0 when the text is not a whole number.
                // Surrounding whitespace, such as a final newline, is accepted.
                Int32.TryParse(v, out _latestVersion);
            }
            catch (Exception)
            {
                // no internet most likely
            }
        }

        public void Update()
        {
            // Reset first so the completion handler counts only this run's downloads.
            _numberOfFiles = 0;
            try
            {
                // UpdateAvailable blocks while the version text is fetched, so Update does not
                // return until that download finishes.
                if (UpdateAvailable())
                {
                    // Saved as tb.exe in the working directory.
                    wc.DownloadFileAsync(new Uri("https://updates.example/teds/" + sku + "/" + "TedsBasic.exe"), "tb.exe");
                    wc.DownloadFileAsync(new Uri("https://updates.example/teds/" + sku + "/" + "Core.dll"), "c.dll");
                }
            }
            catch (Exception)
            {
                // No internet connection
            }
        }

        /// <summary>
        /// Compares only the Build part of the entry assembly's version. Example: build 12 against
        /// a remote 15 gives true; against 12, or against an unreadable file that parses to 0, it
        /// gives false.
        /// </summary>
        public bool UpdateAvailable()
        {
            LatestVersion();
            var current = Assembly.GetEntryAssembly().GetName().Version.Build;
            if (current >= _latestVersion)
            {
                return false;
            }
            return true;
        }
    }
}
