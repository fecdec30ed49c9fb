using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using Velnelix.Beans;
using Velnelix.Gui;
using Velnelix.Io;
using Velnelix.Localrepository;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// What the package view, restore hidden, view history and create report do to the
    /// repository, through GuiController and LocalRepository, on a repository laid out here from
    /// the content server's sample packages: audio01 and bios01, and video01 and video02, two
    /// versions of one name (VIDEODRV). audio01 is assigned to 1234-WIN7.
    /// </summary>
    public class RepositoryTests : IDisposable
    {
        private readonly TestInstallation install = new TestInstallation();
        private readonly string repository;
        private static readonly Triplet Win7System = System("1234", "WIN7");
        private static readonly Triplet Win10System = System("5678", "WIN10");

        public RepositoryTests()
        {
            SettingsManager settings = ProgramStart.LoadSettings();
            this.repository = Path.Combine(this.install.Dir, "repository");
            XmlDocument database = new XmlDocument();
            database.LoadXml("<Database version=\"301\" />");
            foreach (string package in Directory.GetDirectories(Path.Combine(Content(), "packages")))
            {
                string id = Path.GetFileName(package);
                string folder = Directory.CreateDirectory(Path.Combine(this.repository, id)).FullName;
                foreach (string file in Directory.GetFiles(package))
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                }
                Update update = new Update(Path.Combine(folder, id + "_2_.xml"));
                if (id == "audio01")
                {
                    update.Triplets.Add(Win7System);
                }
                update.GetElement(database);
            }
            database.Save(Path.Combine(this.repository, "database.xml"));
            File.Copy(Path.Combine(this.install.Dir, "default", "database.xsd"), Path.Combine(this.repository, "database.xsd"));
            Reset(typeof(LocalRepository), "instance");
            // The history files are in the data folder of this installation.
            typeof(SettingsManager).GetField("appDataFoler", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, string.Empty);
            Reset(typeof(HistoryDB), "instance");
            GuiController.CreateInstance();
        }

        [Fact]
        public void StatusChangeIsSavedAndReadBack()
        {
            GuiController.Instance.ChangeStatus(new[] { Package("audio01"), Package("bios01") }, UpdateStatus.Test);
            GuiController.Instance.ChangeStatus(new[] { Package("video01") }, UpdateStatus.Archived);
            Reset(typeof(LocalRepository), "instance");

            Assert.Equal(new[] { "audio01", "bios01" }, LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Test).Select(u => u.Id).OrderBy(i => i));
            Assert.Equal(new[] { "video01" }, LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Archived).Select(u => u.Id));
            Assert.Equal(new[] { "video02" }, LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Active).Select(u => u.Id));
            Assert.Equal("Test", this.Database().SelectSingleNode("/Database/Package[@id='audio01']/Status").InnerText);
            // The systems stay as they were.
            Assert.Equal(new[] { Win7System }, Package("audio01").Triplets);
        }

        [Fact]
        public void SystemsAreAssignedAndUnassignedOnceEach()
        {
            Update audio = Package("audio01");
            audio.Triplets.Add(Win10System);
            Assert.True(GuiController.Instance.AssginTriplets(new[] { audio, Package("bios01") }));
            Assert.Equal(new[] { "1234-WIN7", "5678-WIN10" }, this.Systems("audio01"));
            Assert.Empty(this.Systems("bios01"));

            audio.Triplets.Remove(Win7System);
            Assert.True(GuiController.Instance.AssginTriplets(new[] { audio }));
            Reset(typeof(LocalRepository), "instance");
            Assert.Equal(new[] { "5678-WIN10" }, this.Systems("audio01"));
            Assert.Equal(new[] { Win10System }, Package("audio01").Triplets);

            // A system a package has already is refused.
            Assert.Throws<InvalidTripletException>(() => LocalRepository.Instance.Assign(audio, System("5678", "win10")));
        }

        [Fact]
        public void HiddenPackagesGetTheirStatusBackOrLeaveWhenTheirFilesAreGone()
        {
            GuiController.Instance.ChangeStatus(new[] { Package("video01") }, UpdateStatus.Test);
            // Hiding a package hides every version of its name.
            GuiController.Instance.HidePackages(new[] { Package("video02"), Package("audio01") });
            Assert.Equal(new[] { "bios01" }, GuiController.Instance.RepositoryPackages.Select(u => u.Id));
            Assert.Equal(new[] { "audio01", "video01", "video02" }, GuiController.Instance.HiddenPackages.Select(u => u.Id).OrderBy(i => i));

            File.Delete(Path.Combine(this.repository, "audio01", "audio01.exe"));
            Update[] stillHidden = GuiController.Instance.Unhide(GuiController.Instance.HiddenPackages);
            GuiController.Instance.Sdk.DataBase.SaveChanges();

            Assert.Empty(stillHidden);
            Reset(typeof(LocalRepository), "instance");
            Assert.Equal(new[] { "video01" }, LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Test).Select(u => u.Id));
            Assert.Equal(new[] { "bios01", "video02" }, LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Active).Select(u => u.Id).OrderBy(i => i));
            // The package whose installer is gone has left the repository.
            Assert.Null(this.Database().SelectSingleNode("/Database/Package[@id='audio01']"));
        }

        [Fact]
        public void DeleteRemovesTheFilesAndTheEntry()
        {
            // No other version of these names stays, so nothing is asked.
            Update[] deleted = GuiController.Instance.DeletePackages(new[] { Package("audio01"), Package("video01"), Package("video02") });

            Assert.Equal(new[] { "audio01", "video01", "video02" }, deleted.Select(u => u.Id));
            foreach (string id in new[] { "audio01", "video01", "video02" })
            {
                Assert.False(Directory.Exists(Path.Combine(this.repository, id)), id);
                Assert.Null(this.Database().SelectSingleNode("/Database/Package[@id='" + id + "']"));
            }
            Assert.True(File.Exists(Path.Combine(this.repository, "bios01", "bios01.exe")));
            Reset(typeof(LocalRepository), "instance");
            Assert.Equal(new[] { "bios01" }, GuiController.Instance.RepositoryPackages.Select(u => u.Id));
        }

        [Fact]
        public void ReportHoldsEachPackageWithItsStatusAndSystems()
        {
            GuiController.Instance.HidePackages(new[] { Package("bios01") });

            string report = GuiController.Instance.WriteReport();

            string[] lines = File.ReadAllLines(report);
            Assert.Equal("Name,Title,Version,Severity,Status,Systems", lines[0]);
            Assert.Equal(5, lines.Length);
            string[] audio = lines.Single(l => l.StartsWith("audio01,")).Split(',');
            Assert.Equal(Package("audio01").Version, audio[2]);
            Assert.Equal(new[] { "Active", "1234-WIN7" }, audio.Skip(4));
            Assert.EndsWith(",Hidden,", lines.Single(l => l.StartsWith("bios01,")));
            Assert.Single(lines, l => l.StartsWith("video01,"));
            Assert.Single(lines, l => l.StartsWith("video02,"));
        }

        [Fact]
        public void DownloadHistoryListsEachDownloadRecorded()
        {
            Update audio = Package("audio01");
            audio.StatusDownload = Telrevex.FileDownloader.DownloadStatus.Downloaded;
            Update bios = Package("bios01");
            bios.StatusDownload = Telrevex.FileDownloader.DownloadStatus.Failed;

            // The download summary's list goes into the history.
            GuiController.Instance.Model.DownloadedUpdates = new[] { audio, bios };
            Reset(typeof(HistoryDB), "instance");

            var entries = HistoryDB.Instance.GetAllEntries();
            Assert.Equal(2, entries.Count);
            Assert.Equal(new[] { "audio01", audio.Name, audio.Version, "Downloaded" }, entries[0].Skip(1));
            Assert.Equal(new[] { "bios01", bios.Name, bios.Version, "Failed" }, entries[1].Skip(1));
            Assert.InRange(DateTime.Parse(entries[0][0]), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        private Update Package(string id)
        {
            return GuiController.Instance.RepositoryPackages.Concat(GuiController.Instance.HiddenPackages).Single(u => u.Id == id);
        }

        private string[] Systems(string id)
        {
            return this.Database().SelectNodes("/Database/Package[@id='" + id + "']/SystemCompatibility/System").Cast<XmlElement>()
                .Select(s => s.GetAttribute("mtm") + "-" + s.GetAttribute("os")).ToArray();
        }

        private XmlDocument Database()
        {
            XmlDocument database = new XmlDocument();
            database.Load(Path.Combine(this.repository, "database.xml"));
            return database;
        }

        private static Triplet System(string mtm, string os)
        {
            Triplet triplet = new Triplet();
            triplet.MTM = mtm;
            triplet.OS = os;
            return triplet;
        }

        private static void Reset(Type type, string field)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        private static string Content([CallerFilePath] string source = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "stubs", "ContentServer", "content"));
        }

        public void Dispose()
        {
            this.install.Dispose();
        }
    }
}
