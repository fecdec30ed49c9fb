using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using Telrevex.FileDownloader;
using Telrevex.Helpcenter.Quest;
using Velnelix.Beans;
using Velnelix.Engine.Process;
using Velnelix.Engine.Task;
using Velnelix.Localrepository;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// Get new packages through the engine: SearchTask asks the content-server stand-in (started
    /// here on a free port, serving a copy of its sample content) and DownloadTask fills the
    /// repository.
    /// </summary>
    public class EngineTests : IDisposable
    {
        private readonly TestInstallation install = new TestInstallation();
        private readonly SettingsManager settings;
        private readonly string site = Path.Combine(Path.GetTempPath(), "ur-test-site-" + Guid.NewGuid().ToString("N"));
        private readonly string repository;
        private static readonly Triplet Win7System = System("1234", "WIN7");
        private static readonly Triplet Win10System = System("5678", "WIN10");

        public EngineTests()
        {
            // The repository where the default settings put it: .\repository in the working folder.
            this.settings = ProgramStart.LoadSettings();
            this.repository = Path.Combine(this.install.Dir, this.settings.LocalRepositoryLocation);
            typeof(LocalRepository).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // The downloaders keep the settings they first saw, as the repository does.
            typeof(AbstractDownloaderProcess).GetField("sm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this.settings);

            foreach (string file in Directory.GetFiles(Content(), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(this.site, file.Substring(Content().Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            int port = Loopback.FreePort();
            Thread thread = new Thread(() => TestInstallation.RunMain("ContentServer", "ContentServer.ContentServer", this.site, port.ToString()));
            thread.IsBackground = true;
            thread.Start();
            Loopback.WaitForPort(port);
            this.settings.HTTPSHelloServerName = "http://127.0.0.1:" + port + "/";
            this.settings.HTTPSPackageServerName = this.settings.HTTPSHelloServerName;
            this.settings.HTTPSPackageRetryWaitTime = "0";
        }

        [Fact]
        public void SearchesTheServerAndDownloadsIntoTheRepository()
        {
            SearchTask search = new SearchTask(new[] { Win7System, Win10System });
            Assert.Equal(0, search.Progress.Progress);
            search.StartExecution();

            Update[] found = search.Response.Cast<Update>().OrderBy(u => u.Id).ToArray();
            Assert.Equal(new[] { "audio01", "bios01", "video01", "video02" }, found.Select(u => u.Id));
            Assert.Equal(new[] { Win7System, Win10System }, found[0].Triplets);
            Assert.Equal("3 packages found", search.QueryResults[Win7System]);
            Assert.Equal("2 packages found", search.QueryResults[Win10System]);
            Assert.InRange(search.Progress.Progress, 99, 100);
            Assert.Equal(this.Site("packages/audio01/audio01_lic.txt"), File.ReadAllText(Velnelix.Engine.Engine.Instance.GetLicense(found[0])));

            // The screens ask for the progress from their thread while a worker runs the task.
            DownloadTask download = new DownloadTask(found);
            Exception failure = null;
            Thread worker = new Thread(() => failure = Record.Exception(() => download.StartExecution()));
            worker.Start();
            while (worker.IsAlive)
            {
                Assert.InRange(download.Progress.Progress, 0, 100);
            }
            Assert.Null(failure);
            Assert.All(download.Response.Cast<Update>(), u => Assert.Equal(DownloadStatus.Downloaded, u.StatusDownload));
            XmlDocument database = this.Database();
            Assert.Equal(4, database.SelectNodes("/Database/Package[Status='Active']").Count);
            Assert.Equal(2, database.SelectNodes("/Database/Package[@id='audio01']/SystemCompatibility/System").Count);
            Assert.Equal(@"\bios01\bios01_2_.xml", database.SelectSingleNode("/Database/Package[@id='bios01']/LocalPath").InnerText);
            foreach (string file in new[] { "bios01_2_.xml", "bios01.exe", "bios01.txt", "bios01_lic.txt" })
            {
                Assert.True(File.Exists(Path.Combine(this.repository, "bios01", file)), file);
            }
            Assert.Equal(this.Site("packages/bios01/bios01.exe"), File.ReadAllText(Path.Combine(this.repository, "bios01", "bios01.exe")));
        }

        [Fact]
        public void PackageInTheRepositoryIsNotOfferedAgainButGetsTheNewSystem()
        {
            this.Download(Win7System);

            SearchTask search = new SearchTask(new[] { Win10System });
            search.StartExecution();

            Assert.Equal(new[] { "bios01" }, search.Response.Cast<Update>().Select(u => u.Id));
            XmlNodeList systems = this.Database().SelectNodes("/Database/Package[@id='audio01']/SystemCompatibility/System/@mtm");
            Assert.Equal(new[] { "1234", "5678" }, systems.Cast<XmlNode>().Select(n => n.Value));
        }

        [Fact]
        public void PackageOfAHiddenNameIsNotOffered()
        {
            SearchTask first = new SearchTask(new[] { Win7System });
            first.StartExecution();
            Update video = first.Response.Cast<Update>().Single(u => u.Id == "video01");
            new DownloadTask(new[] { video }).StartExecution();
            LocalRepository.Instance.HideUpdate(video);
            LocalRepository.Instance.SaveChanges();

            SearchTask search = new SearchTask(new[] { Win7System });
            search.StartExecution();

            // video02 has the hidden name (VIDEODRV) and is not in the repository.
            Assert.Equal(new[] { "audio01" }, search.Response.Cast<Update>().Select(u => u.Id));
        }

        [Fact]
        public void TwoEntriesWithTheSameIdAreBothDropped()
        {
            Directory.CreateDirectory(Path.Combine(this.site, "packages", "copy"));
            File.Copy(Path.Combine(this.site, "packages", "video01", "video01_2_.xml"), Path.Combine(this.site, "packages", "copy", "copy_2_.xml"));
            this.Site("catalog/1234_WIN7.xml", this.Site("catalog/1234_WIN7.xml").Replace("video02", "copy"));

            SearchTask search = new SearchTask(new[] { Win7System });
            search.StartExecution();

            Assert.Equal(new[] { "audio01" }, search.Response.Cast<Update>().Select(u => u.Id));
        }

        [Fact]
        public void FileWithAnotherCrcFailsItsPackageOnly()
        {
            this.Site("packages/bios01/bios01.exe", "not the installer the descriptor names");

            Update[] updates = this.Download(Win10System);

            Assert.Equal(DownloadStatus.Failed, updates.Single(u => u.Id == "bios01").StatusDownload);
            Assert.Equal(DownloadStatus.Downloaded, updates.Single(u => u.Id == "audio01").StatusDownload);
            Assert.Equal(new[] { "audio01" }, this.Database().SelectNodes("/Database/Package/@id").Cast<XmlNode>().Select(n => n.Value));
            Assert.False(File.Exists(Path.Combine(this.repository, "bios01", "bios01.exe")));
        }

        /// <summary>
        /// A missing, empty or unreadable catalog is noted for its system and the search goes on;
        /// the other answers end the search.
        /// </summary>
        [Theory]
        [InlineData("missing", typeof(CatalogNotFoundException), false)]
        [InlineData("empty", typeof(NoResultsFoundException), false)]
        [InlineData("unreadable", typeof(CatalogErrorException), false)]
        [InlineData("301", typeof(MovedPermanentlyException), true)]
        [InlineData("302", typeof(MovedTemporarilyException), true)]
        [InlineData("certificate", typeof(InvalidCertificateException), true)]
        [InlineData("nobody", typeof(UnknownException), true)]
        public void EachServerErrorIsAQuestException(string answer, Type error, bool endsTheSearch)
        {
            Triplet system = System("9999", "WIN7");
            string catalog = Path.Combine(this.site, "catalog", "9999_WIN7.xml");
            switch (answer)
            {
                case "empty": File.WriteAllText(catalog, "<Catalog mtm=\"9999\" os=\"WIN7\" />"); break;
                case "unreadable": File.WriteAllText(catalog, "<Catalog><Descriptor>"); break;
                case "301": this.settings.HTTPSHelloServerName = Answer("301 Moved Permanently", false); break;
                case "302": this.settings.HTTPSHelloServerName = Answer("302 Found", false); break;
                case "certificate": this.settings.HTTPSHelloServerName = Answer("200 OK", true); break;
                case "nobody": this.settings.HTTPSHelloServerName = "http://127.0.0.1:" + Loopback.FreePort() + "/"; break;
            }
            SearchTask search = new SearchTask(new[] { system });

            Exception thrown = Record.Exception(() => search.StartExecution());

            if (endsTheSearch)
            {
                Assert.IsType(error, thrown);
                if (answer.StartsWith("30"))
                {
                    Assert.Equal("http://127.0.0.1/moved/", error.GetProperty("Url").GetValue(thrown));
                }
            }
            else
            {
                Assert.Null(thrown);
                Assert.Empty(search.Response);
            }
            Assert.False(string.IsNullOrEmpty((string)search.QueryResults[system]));
        }

        private Update[] Download(Triplet system)
        {
            SearchTask search = new SearchTask(new[] { system });
            search.StartExecution();
            DownloadTask download = new DownloadTask(search.Response.Cast<Update>().ToArray());
            download.StartExecution();
            return download.Response.Cast<Update>().ToArray();
        }

        private XmlDocument Database()
        {
            XmlDocument database = new XmlDocument();
            database.Load(Path.Combine(this.repository, "database.xml"));
            return database;
        }

        private string Site(string file)
        {
            return File.ReadAllText(Path.Combine(this.site, file));
        }

        private void Site(string file, string text)
        {
            File.WriteAllText(Path.Combine(this.site, file), text);
        }

        private static Triplet System(string mtm, string os)
        {
            Triplet triplet = new Triplet();
            triplet.MTM = mtm;
            triplet.OS = os;
            return triplet;
        }

        /// <summary>
        /// A server that gives every request the same answer, with a Location; over TLS with a
        /// certificate nobody trusts when asked.
        /// </summary>
        private static string Answer(string status, bool tls)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            X509Certificate2 certificate = tls ? new X509Certificate2(TestInstallation.Data("certificates", "untrusted.pfx"), "") : null;
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        try
                        {
                            Stream stream = client.GetStream();
                            if (tls)
                            {
                                SslStream ssl = new SslStream(stream);
                                ssl.AuthenticateAsServer(certificate);
                                stream = ssl;
                            }
                            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                            while (!string.IsNullOrEmpty(reader.ReadLine()))
                            {
                            }
                            byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nLocation: http://127.0.0.1/moved/\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            stream.Write(answer, 0, answer.Length);
                            stream.Flush();
                        }
                        catch (Exception)
                        {
                            // The client gave up, as it does on a certificate it does not trust.
                        }
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return (tls ? "https" : "http") + "://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }

        internal static string Content([CallerFilePath] string source = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "stubs", "ContentServer", "content"));
        }

        public void Dispose()
        {
            this.install.Dispose();
        }
    }
}
