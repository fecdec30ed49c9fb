using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using Velnelix.Beans;
using Velnelix.Commonscheduler;
using Velnelix.Engine.Process;
using Velnelix.Localrepository;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// The unattended run (/SCHEDULER) against the content-server stand-in, started here as
    /// EngineTests starts it, with a one-mail SMTP responder in place of aiosmtpd.
    /// </summary>
    public class SchedulerRunTests : IDisposable
    {
        private readonly TestInstallation install = new TestInstallation();
        private readonly SettingsManager settings = ProgramStart.LoadSettings();

        public SchedulerRunTests()
        {
            typeof(LocalRepository).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(AbstractDownloaderProcess).GetField("sm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this.settings);
            typeof(Velnelix.Notification.Mail).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            int port = Loopback.FreePort();
            Thread thread = new Thread(() => TestInstallation.RunMain("ContentServer", "ContentServer.ContentServer", EngineTests.Content(), port.ToString()));
            thread.IsBackground = true;
            thread.Start();
            Loopback.WaitForPort(port);
            this.settings.HTTPSHelloServerName = "http://127.0.0.1:" + port + "/";
            this.settings.HTTPSPackageServerName = this.settings.HTTPSHelloServerName;
            this.settings.Systems = new[] { new Triplet { MTM = "5678", OS = "WIN10" } };
            this.settings.SchedulerNotifyMode = Scheduler.NOTIFY_EMAIL;
            this.settings.SchedulerNotifyOptions = Scheduler.OPTIONS_DOWNLOAD;
            this.settings.AdminEmailAddress = "admin@example.com";
            this.settings.AdminSMTPServer = "127.0.0.1";
        }

        [Fact]
        public void RunDownloadsAndMailsThePackages()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string received = null;
            Thread server = new Thread(() => received = SchedulerTests.ReceiveOneMail(listener));
            server.Start();
            this.settings.SmtpServerPort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            this.settings.SchedulerAbility = "YES";

            new Scheduler();

            server.Join(10000);
            listener.Stop();
            Assert.Contains("To: <admin@example.com>", received);
            Assert.Contains("AUDIODRV - Audio Driver - V1.00", received);
            Assert.Contains("BIOSUPD - ", received);
            XmlDocument database = new XmlDocument();
            database.Load(Path.Combine(this.install.Dir, this.settings.LocalRepositoryLocation, "database.xml"));
            Assert.Equal(2, database.SelectNodes("/Database/Package").Count);
            Assert.False(string.IsNullOrEmpty(this.settings.SchedulerLastRunDate));
        }

        [Fact]
        public void RunDoesNothingWhenTheSchedulerIsOff()
        {
            this.settings.SchedulerAbility = "NO";

            new Scheduler();

            Assert.False(File.Exists(Path.Combine(this.install.Dir, this.settings.LocalRepositoryLocation, "database.xml")));
            Assert.True(string.IsNullOrEmpty(this.settings.SchedulerLastRunDate));
        }

        public void Dispose()
        {
            this.install.Dispose();
        }
    }
}
