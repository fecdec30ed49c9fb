using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Telrevex.Delivery.Model;
using Telrevex.FileDownloader;
using Velnelix.Beans;
using Velnelix.Engine.Task;

namespace Velnelix.Engine
{
    /// <summary>
    /// The engine that runs the program's tasks.
    /// </summary>
    public class Engine
    {
        private static Engine instance = null;
        private static readonly object padlock = new object();

        private EnumDownloaders downloader;

        private Engine()
        {
            this.downloader = EnumDownloaders.HTTPS;
        }

        /// <summary>
        /// The one engine of the program.
        /// </summary>
        public static Engine Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new Engine();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Where the tasks made from now on download from: the content server (HTTPS, the
        /// default) or a repository folder.
        /// </summary>
        public EnumDownloaders Downloader
        {
            get { return this.downloader; }
            set { this.downloader = value; }
        }

        /// <summary>
        /// Starts a new copy of the program with the same arguments; the caller then exits.
        /// </summary>
        public static void RestartApplication()
        {
            string[] args = Environment.GetCommandLineArgs();
            System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath, string.Join(" ", args, 1, args.Length - 1));
        }

        /// <summary>
        /// Downloads the update's licence in its default language into the package folder and
        /// gives the path of the file, or null when the update has none or it could not be
        /// downloaded.
        /// </summary>
        public string GetLicense(Update update)
        {
            return this.GetDocument(update, false);
        }

        /// <summary>
        /// As GetLicense, for the update's readme.
        /// </summary>
        public string GetReadme(Update update)
        {
            return this.GetDocument(update, true);
        }

        private string GetDocument(Update update, bool readme)
        {
            List<FileToDownloadBean> files = readme ? update.GetReadmeFiles() : update.GetLicenseFiles();
            if (files.Count == 0)
            {
                return null;
            }
            // A package of the repository (or of a folder) has its documents in its folder
            // already; only the content server's are fetched.
            if (File.Exists(files[0].LocalPath) && (update.URL == null || !update.URL.StartsWith("http", StringComparison.OrdinalIgnoreCase)))
            {
                return files[0].LocalPath;
            }

            DocsDownloadTask task = new DocsDownloadTask();
            task.Readme = readme;
            task.Request = new ArrayList(new Update[] { update });
            task.StartExecution();

            if (task.Response == null || task.Response.Count == 0 || update.StatusDownload == DownloadStatus.Failed || !File.Exists(files[0].LocalPath))
            {
                return null;
            }
            return files[0].LocalPath;
        }
    }
}
