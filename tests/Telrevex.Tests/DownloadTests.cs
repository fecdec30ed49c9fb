using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Telrevex.ConnectionSettings;
using Telrevex.FileDownloader;
using Telrevex.UNC_Authenticator;
using Telrevex.Util;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// Downloads through GenerateDownloader, the library's front door, from the content-server
    /// stand-in (directly and through microsocks) and from a repository folder.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        private const string InternetSettings = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        private readonly string site = TestInstallation.NewFolder("site");
        private readonly string target = TestInstallation.NewFolder("target");
        private readonly TestLogger logger = new TestLogger();
        private readonly byte[] setup = new byte[300000];
        private readonly int port = Loopback.FreePort();
        private Process socks;

        public DownloadTests()
        {
            new Random(7).NextBytes(this.setup);
            Directory.CreateDirectory(Path.Combine(this.site, "pkg"));
            File.WriteAllBytes(Path.Combine(this.site, "pkg", "setup.exe"), this.setup);
            File.WriteAllText(Path.Combine(this.site, "pkg", "readme.txt"), "Read me first.");
            Thread server = new Thread(() => TestInstallation.RunMain("ContentServer", "ContentServer.ContentServer", this.site, this.port.ToString()));
            server.IsBackground = true;
            server.Start();
            Loopback.WaitForPort(this.port);
            UseProxy(null);
        }

        private string Url(string file)
        {
            return "http://127.0.0.1:" + this.port + "/pkg/" + file;
        }

        private string Crc(string file)
        {
            return CrcGenerator.GetCrc(Path.Combine(this.site, "pkg", file));
        }

        /// <summary>The user's proxy setting, which ConnectionSettings reads: none, or a proxy server.</summary>
        private static void UseProxy(string proxyServer)
        {
            RegistryKey settings = Registry.CurrentUser.CreateSubKey(InternetSettings);
            settings.SetValue("ProxyEnable", proxyServer == null ? 0 : 1);
            settings.SetValue("ProxyServer", proxyServer ?? "");
            settings.SetValue("AutoConfigURL", "");
        }

        private FileToDownloadBean[] Download(IUncAuthenticator unc, params FileToDownloadBean[] beans)
        {
            GenerateDownloader downloader = new GenerateDownloader(true);
            ConnectionSettings connection = new ConnectionSettings();
            connection.Logger = this.logger;
            Assert.True(downloader.Initialize(connection, this.logger, new[] { "127.0.0.1" }, "8192", "1", "0", "UpdateRetriever-test", "8192", unc));
            foreach (FileToDownloadBean bean in beans)
            {
                Assert.True(downloader.Download(bean));
            }
            return beans;
        }

        private FileToDownloadBean Bean(string serverPath, string crc, long size)
        {
            FileToDownloadBean bean = new FileToDownloadBean();
            bean.ServerPath = serverPath;
            bean.LocalPath = Path.Combine(this.target, Path.GetFileName(serverPath));
            bean.CRC = crc;
            bean.Size = size;
            return bean;
        }

        [Fact]
        public void FetchesPackageFilesFromTheContentServerAndChecksThem()
        {
            FileToDownloadBean[] beans = Download(null,
                Bean(Url("setup.exe"), Crc("setup.exe"), this.setup.Length),
                Bean(Url("readme.txt"), Crc("readme.txt"), 0),
                Bean(Url("missing.txt"), "00", 0));

            Assert.Equal(DownloadStatus.Downloaded, beans[0].Status);
            Assert.Equal(this.setup, File.ReadAllBytes(beans[0].LocalPath));
            Assert.Equal(DownloadStatus.Downloaded, beans[1].Status);
            Assert.Equal("Read me first.", File.ReadAllText(beans[1].LocalPath));
            Assert.Equal(DownloadStatus.Failed, beans[2].Status);
            Assert.False(File.Exists(beans[2].LocalPath));
        }

        [Fact]
        public void FileWithAnotherCrcIsFailedAndRemoved()
        {
            FileToDownloadBean bean = Download(null, Bean(Url("readme.txt"), Crc("setup.exe"), 0))[0];

            Assert.Equal(DownloadStatus.Failed, bean.Status);
            Assert.False(File.Exists(bean.LocalPath));
        }

        [Fact]
        public void FileAlreadyThereWithItsCrcIsNotFetchedAgain()
        {
            File.WriteAllText(Path.Combine(this.target, "readme.txt"), "Read me first.");

            FileToDownloadBean bean = Download(null, Bean("http://127.0.0.1:" + Loopback.FreePort() + "/pkg/readme.txt", Crc("readme.txt"), 14))[0];

            Assert.Equal(DownloadStatus.AlreadyDownloaded, bean.Status);
        }

        /// <summary>Starts microsocks on a free port and returns the port.</summary>
        private int StartSocks()
        {
            int proxyPort = Loopback.FreePort();
            this.socks = Process.Start(new ProcessStartInfo("microsocks", "-i 127.0.0.1 -p " + proxyPort) { UseShellExecute = false });
            Loopback.WaitForPort(proxyPort);
            return proxyPort;
        }

        [Fact]
        public void FetchesThroughTheSocksProxy()
        {
            int proxyPort = StartSocks();
            UseProxy("socks=127.0.0.1:" + proxyPort);
            Assert.Equal(CONNECTION_TYPE.SOCK, new ConnectionSettings() { Logger = this.logger }.GetConnectionForURL(Url("setup.exe")).ConnectionType);

            FileToDownloadBean[] beans = Download(null,
                Bean(Url("setup.exe"), Crc("setup.exe"), 0),
                Bean(Url("missing.txt"), "00", 0));

            Assert.Equal(DownloadStatus.Downloaded, beans[0].Status);
            Assert.Equal(this.setup, File.ReadAllBytes(beans[0].LocalPath));
            Assert.Equal(DownloadStatus.Failed, beans[1].Status);
        }

        [Fact]
        public void SocksTransferThatCannotBeWrittenIsNotTakenAsDownloaded()
        {
            UseProxy("socks=127.0.0.1:" + StartSocks());
            // A file stands where the target folder should be; the bean has no CRC, as a
            // descriptor's has not.
            File.WriteAllText(Path.Combine(this.target, "pkg"), "");
            FileToDownloadBean bean = Bean(Url("setup.exe"), null, 0);
            bean.LocalPath = Path.Combine(this.target, "pkg", "setup.exe");

            Assert.Equal(DownloadStatus.Failed, Download(null, bean)[0].Status);
        }

        /// <summary>A proxy on a free port that answers every request with 407.</summary>
        private int StartProxyThatAsksForAuthentication()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread proxy = new Thread(() =>
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            });
            proxy.IsBackground = true;
            proxy.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void FailedProxyAuthenticationEndsTheAttemptsOnTheOtherProxies()
        {
            int proxyPort = StartProxyThatAsksForAuthentication();
            UseProxy("http=127.0.0.1:" + proxyPort + ";https=127.0.0.1:" + proxyPort);
            ConnectionSettings.ShowDialog = false;
            try
            {
                // By the machine's name, as Mono sends loopback addresses past any proxy.
                Assert.Throws<ProxyAuthenticationException>(() => new ConnectionSettings() { Logger = this.logger }
                    .GetConnectionForURL("http://" + Dns.GetHostName() + ":" + this.port + "/pkg/setup.exe"));
            }
            finally
            {
                ConnectionSettings.ShowDialog = true;
            }
        }

        [Fact]
        public void FtpAddressesAreCheckedAsHttpOnesAre()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                    StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 ready");
                    for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    {
                        writer.WriteLine(line.StartsWith("USER") ? "331 password" : line.StartsWith("PASS") ? "230 in"
                            : line.StartsWith("PWD") ? "257 \"/\"" : line.StartsWith("MDTM") ? "213 20240212000000" : "200 ok");
                    }
                }
            });
            server.IsBackground = true;
            server.Start();
            UseProxy("127.0.0.1:" + Loopback.FreePort());

            ConnectionSettingsBean connection = new ConnectionSettings() { Logger = this.logger }
                .GetConnectionForURL("ftp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/pkg/setup.exe");

            Assert.True(CONNECTION_TYPE.PROXY == connection.ConnectionType, string.Join("\n", this.logger.Errors));
        }

        [Fact]
        public void ProxyScriptSendsTheContentServerThroughTheSocksProxy()
        {
            int proxyPort = StartSocks();
            string script = Path.Combine(this.site, "proxy.pac");
            File.WriteAllText(script, "function FindProxyForURL(url, host) { return shExpMatch(url, \"" + Url("*")
                + "\") ? \"SOCKS 127.0.0.1:" + proxyPort + "\" : \"DIRECT\"; }");
            Registry.CurrentUser.CreateSubKey(InternetSettings).SetValue("AutoConfigURL", script);

            ConnectionSettingsBean connection = new ConnectionSettings() { Logger = this.logger }.GetConnectionForURL(Url("setup.exe"));

            Assert.True(CONNECTION_TYPE.SOCK == connection.ConnectionType, string.Join("\n", this.logger.Errors));
            Assert.Equal(proxyPort, connection.HostPort);
        }

        [Fact]
        public void ProxyHostsKeepTheSchemeWordsWithinTheirNames()
        {
            // As a proxy script's "PROXY host:port" and "SOCKS host:port" hand them on.
            Connection proxy = ConnectionType.ProxyConnection(" proxy.https.example:3128");
            Connection socks = ConnectionType.SocksConnection(" fw.socks.example:1080");

            Assert.Equal("proxy.https.example:3128 fw.socks.example:1080",
                proxy.HostIP + ":" + proxy.HostPort + " " + socks.HostIP + ":" + socks.HostPort);
        }

        [Fact]
        public void CopiesFromARepositoryFolder()
        {
            UNCAuthenticator unc = new UNCAuthenticator("UpdateRetriever", this.site);
            unc.Logger = this.logger;

            FileToDownloadBean[] beans = Download(unc,
                Bean(Path.Combine(this.site, "pkg", "setup.exe"), Crc("setup.exe"), this.setup.Length),
                Bean(Path.Combine(this.site, "pkg", "missing.txt"), "00", 10),
                Bean(Path.Combine(this.site, "pkg", "readme.txt"), Crc("setup.exe"), 0));

            Assert.Equal(DownloadStatus.Downloaded, beans[0].Status);
            Assert.Equal(this.setup, File.ReadAllBytes(beans[0].LocalPath));
            Assert.Equal(DownloadStatus.Failed, beans[1].Status);
            Assert.Equal(DownloadStatus.Failed, beans[2].Status);
            Assert.False(File.Exists(beans[2].LocalPath));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BrokenTransferResumesWithARange(bool serverHonoursTheRange)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string range = null;
            Thread server = new Thread(() =>
            {
                // The first answer breaks off half way; the second must ask for the rest, and gets
                // it, or the whole file again from a server that ignores ranges.
                for (int i = 0; i < 2; i++)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        {
                            if (line.StartsWith("Range:", StringComparison.OrdinalIgnoreCase))
                            {
                                range = line.Substring(6).Trim();
                            }
                        }
                        int from = i == 0 || !serverHonoursTheRange ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
                        string head = i == 0 || !serverHonoursTheRange
                            ? "HTTP/1.1 200 OK\r\nContent-Length: " + this.setup.Length + "\r\n\r\n"
                            : "HTTP/1.1 206 Partial Content\r\nContent-Range: bytes " + from + "-" + (this.setup.Length - 1) + "/" + this.setup.Length + "\r\nContent-Length: " + (this.setup.Length - from) + "\r\n\r\n";
                        byte[] headBytes = Encoding.ASCII.GetBytes(head);
                        stream.Write(headBytes, 0, headBytes.Length);
                        stream.Write(this.setup, from, i == 0 ? this.setup.Length / 2 : this.setup.Length - from);
                        // A reset, not a close, so the client sees the first transfer broken.
                        client.Client.LingerState = new LingerOption(i == 0, 0);
                    }
                }
            });
            server.IsBackground = true;
            server.Start();

            FileToDownloadBean bean = Download(null, Bean("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/pkg/setup.exe", Crc("setup.exe"), this.setup.Length))[0];
            listener.Stop();

            // The resumed request starts where the received bytes end.
            Assert.NotEqual("bytes=0-", range);
            Assert.True(DownloadStatus.Downloaded == bean.Status, string.Join("\n", this.logger.Errors));
            Assert.Equal(this.setup, File.ReadAllBytes(bean.LocalPath));
        }

        public void Dispose()
        {
            if (this.socks != null)
            {
                this.socks.Kill();
            }
            Registry.CurrentUser.DeleteSubKeyTree(InternetSettings, false);
        }
    }
}
