using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Telrevex.Delivery.Model;
using Telrevex.FileDownloader;
using Telrevex.Util;
using Velnelix.Beans;
using Velnelix.DBs;
using Velnelix.Engine.Process;
using Velnelix.Engine.Task;
using Velnelix.Localrepository;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// Import packages from a folder into the repository (RepositorySearchTask, then DownloadTask
    /// through the index repository downloader) and export updates into a folder
    /// (ExportUpdatesTask), with the records ExportDB keeps.
    /// </summary>
    public class TransferTests : IDisposable
    {
        private readonly TestInstallation install = new TestInstallation();
        private readonly SettingsManager settings;
        private readonly string repository;
        private readonly string work = Path.Combine(Path.GetTempPath(), "ur-test-transfer-" + Guid.NewGuid().ToString("N"));
        private static readonly Triplet Win7System = new Triplet { MTM = "1234", OS = "WIN7" };

        public TransferTests()
        {
            this.settings = ProgramStart.LoadSettings();
            this.repository = Path.Combine(this.install.Dir, this.settings.LocalRepositoryLocation);
            typeof(LocalRepository).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(AbstractDownloaderProcess).GetField("sm", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this.settings);
            typeof(ExportDB).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Directory.CreateDirectory(this.work);
        }

        [Fact]
        public void ImportsTheCompletePackagesOfAFolderAndItsSubfolders()
        {
            // The folder itself is a package folder; its subfolder holds two more, one without
            // its readme. The path has capital letters, which the file system keeps.
            string folder = Path.Combine(this.work, "Imports", "Set1");
            Package(folder, "audio01", null, 0);
            Package(Path.Combine(folder, "more", "bios01"), "bios01", null, 0);
            Package(Path.Combine(folder, "more", "video01"), "video01", null, 0, "video01.txt");

            Assert.Equal(new[] { "audio01" }, Search(folder, false).Select(u => u.Id));
            Update[] found = Search(folder, true).OrderBy(u => u.Id).ToArray();
            Assert.Equal(new[] { "audio01", "bios01" }, found.Select(u => u.Id));
            Assert.All(found, u => Assert.Equal(UpdateOriginType.Local, u.Type));
            Assert.False(Directory.Exists(Path.Combine(this.repository, "video01")));

            DownloadTask copy = Import(found);
            Assert.All(copy.Response.Cast<Update>(), u => Assert.Equal(DownloadStatus.Downloaded, u.StatusDownload));
            XmlDocument database = new XmlDocument();
            database.Load(Path.Combine(this.repository, "database.xml"));
            Assert.Equal(new[] { "audio01", "bios01" }, database.SelectNodes("/Database/Package/@id").Cast<XmlNode>().Select(n => n.Value).OrderBy(n => n));
            Assert.Equal("Local", database.SelectSingleNode("/Database/Package[@id='bios01']/Type").InnerText);
            Assert.True(File.Exists(Path.Combine(this.repository, "bios01", "bios01_2_.xml")));
            foreach (string file in new[] { "bios01.exe", "bios01.txt", "bios01_lic.txt" })
            {
                Assert.Equal(File.ReadAllText(Path.Combine(folder, "more", "bios01", file)), File.ReadAllText(Path.Combine(this.repository, "bios01", file)));
            }

            // Packages already in the repository are not offered again.
            Assert.Empty(Search(folder, true));
        }

        [Fact]
        public void ExportsTheUpdatesOfASystemIntoTheFolderAndRecordsThem()
        {
            string folder = Path.Combine(this.work, "packages");
            Package(Path.Combine(folder, "audio01"), "audio01", null, 0);
            Package(Path.Combine(folder, "bios01"), "bios01", null, 0);
            Update[] found = Search(folder, true);
            foreach (Update update in found)
            {
                update.Type = UpdateOriginType.Quest;
                update.Triplets.Add(Win7System);
            }
            Import(found);

            List<TinyUpdate> updates = LocalRepository.Instance.GetTripletTinyUpdates()[Win7System];
            Assert.Equal(2, updates.Count);
            // The ExportUpdates screen has made the folder.
            string target = Directory.CreateDirectory(Path.Combine(this.work, "export")).FullName;
            int recorded = ExportDB.Instance.GetAllEntries().Count;
            ExportUpdatesTask export = new ExportUpdatesTask(target, updates);
            export.StartExecution();

            Assert.Equal(2, export.Response.Count);
            Assert.Equal(100, export.Progress.Progress);
            Assert.True(File.Exists(Path.Combine(target, "audio01", "audio01_2_.xml")));
            Assert.True(File.Exists(Path.Combine(target, "bios01", "bios01.exe")));

            Assert.Equal(new[] { "audio01", "bios01" }, ExportDB.Instance.Entries.Select(e => e.FolderName).OrderBy(n => n));
            Assert.All(ExportDB.Instance.Entries, e => Assert.Equal(ExportStatus.Successful, e.Status));
            Assert.All(ExportDB.Instance.Entries, e => Assert.Equal(target, e.TargetLocation));
            List<ExportHistoryEntry> history = ExportDB.Instance.GetAllEntries();
            Assert.Equal(recorded + 2, history.Count);
            Assert.Equal(Path.GetFullPath(Path.Combine(this.repository, "bios01")), Path.GetFullPath(history.Last(e => e.FolderName == "bios01").SourceLocation));
        }

        [Theory]
        [InlineData("missing.exe /x", 0L, ExportStatus.CommandNotFound)]
        [InlineData("\"extract.txt\"", 0L, ExportStatus.NotSupportedType)]
        [InlineData("video01.exe /fail", 0L, ExportStatus.ExtractFailed)]
        [InlineData(null, 1L << 60, ExportStatus.NotEnoughSpace)]
        public void AnUpdateThatCannotBeExtractedIsRecordedWithItsStatus(string command, long diskSpaceNeeded, ExportStatus status)
        {
            string folder = Path.Combine(this.work, "packages", "video01");
            Package(folder, "video01", command, diskSpaceNeeded);
            File.WriteAllText(Path.Combine(folder, "extract.txt"), "no program");
            Assert.Equal(status, ExportOne(folder, Directory.CreateDirectory(Path.Combine(this.work, "export")).FullName));
        }

        [Fact]
        public void AnUpdateWhosePathsPassTheLimitIsNotExported()
        {
            string folder = Path.Combine(this.work, "packages", "video01");
            Package(folder, "video01", null, 0);
            string target = Path.Combine(this.work, new string('t', ExtractUpdateProcess.MAX_PATH - this.work.Length - 10));
            Assert.Equal(ExportStatus.PathTooLong, ExportOne(folder, target));
            Assert.False(Directory.Exists(target));
        }

        private ExportStatus ExportOne(string folder, string target)
        {
            TinyUpdate update = new TinyUpdate { Id = "video01", Name = "VIDEO01", Title = "video01", Path = Path.Combine(folder, "video01_2_.xml") };
            ExportUpdatesTask export = new ExportUpdatesTask(target, new List<TinyUpdate> { update });
            export.StartExecution();
            Assert.Empty(export.Response);
            Assert.Equal("video01", ExportDB.Instance.Entries.Single().FolderName);
            return ExportDB.Instance.Entries.Single().Status;
        }

        private static Update[] Search(string folder, bool subFolders)
        {
            Velnelix.Engine.Engine.Instance.Downloader = EnumDownloaders.INDEX_REPOSITORY;
            RepositorySearchTask search = new RepositorySearchTask(folder, subFolders);
            Velnelix.Engine.Engine.Instance.Downloader = EnumDownloaders.HTTPS;
            search.StartExecution();
            return search.Response.Cast<Update>().ToArray();
        }

        private static DownloadTask Import(Update[] updates)
        {
            Velnelix.Engine.Engine.Instance.Downloader = EnumDownloaders.INDEX_REPOSITORY;
            DownloadTask copy = new DownloadTask(updates);
            Velnelix.Engine.Engine.Instance.Downloader = EnumDownloaders.HTTPS;
            copy.StartExecution();
            return copy;
        }

        /// <summary>
        /// A package folder: descriptor, installer (a script that, as extract command, writes its
        /// arguments into the file "extracted" and fails on /fail), readme and licence, less the
        /// files left out.
        /// </summary>
        private static void Package(string folder, string id, string extractCommand, long diskSpaceNeeded, params string[] leftOut)
        {
            Directory.CreateDirectory(folder);
            Dictionary<string, string> files = new Dictionary<string, string>
            {
                { id + ".exe", "#!/bin/sh\necho \"$@\" > extracted\n[ \"$1\" != /fail ]\n" },
                { id + ".txt", "Readme of " + id },
                { id + "_lic.txt", "Licence of " + id },
            };
            foreach (KeyValuePair<string, string> file in files)
            {
                File.WriteAllText(Path.Combine(folder, file.Key), file.Value);
            }
            Chmod(Path.Combine(folder, id + ".exe"));
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<?pcdDescriptor version=\"0230\"?>\n");
            xml.Append("<Package name=\"" + id.ToUpper() + "\" id=\"" + id + "\" version=\"1.00\" priority=\"2\" hide=\"false\">\n");
            xml.Append("<Title default=\"EN\"><Desc id=\"EN\">Title of " + id + "</Desc></Title>\n");
            xml.Append("<Summary default=\"EN\"><Desc id=\"EN\">Summary</Desc></Summary>\n<Severity type=\"2\"/>\n<Vendor>Evritra</Vendor>\n");
            if (extractCommand != null)
            {
                xml.Append("<ExtractCommand>" + extractCommand.Replace("\"", "&quot;") + "</ExtractCommand>\n");
            }
            xml.Append("<ReleaseDate>2024-02-12</ReleaseDate>\n<DiskSpaceNeeded>" + diskSpaceNeeded + "</DiskSpaceNeeded>\n<Reboot type=\"3\"/>\n");
            xml.Append("<Install type=\"cmd\" default=\"EN\"><Cmdline id=\"EN\">" + id + ".exe /s</Cmdline></Install>\n");
            xml.Append("<Dependencies><_OSLang><Lang>*</Lang></_OSLang></Dependencies>\n<Files>\n");
            xml.Append("<Installer>" + FileElement(folder, id + ".exe", null) + "</Installer>\n");
            xml.Append("<Readme default=\"EN\">" + FileElement(folder, id + ".txt", "EN") + "</Readme>\n");
            xml.Append("<License default=\"EN\">" + FileElement(folder, id + "_lic.txt", "EN") + "</License>\n");
            xml.Append("</Files>\n</Package>\n");
            File.WriteAllText(Path.Combine(folder, id + "_2_.xml"), xml.ToString());
            foreach (string file in leftOut)
            {
                File.Delete(Path.Combine(folder, file));
            }
        }

        private static void Chmod(string file)
        {
            Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
        }

        private static string FileElement(string folder, string name, string language)
        {
            string file = Path.Combine(folder, name);
            return "<File" + (language == null ? "" : " id=\"" + language + "\"") + "><Name>" + name + "</Name><CRC>" + CrcGenerator.GetCrc(file) + "</CRC><Size>" + new FileInfo(file).Length + "</Size></File>";
        }

        public void Dispose()
        {
            Velnelix.Engine.Engine.Instance.Downloader = EnumDownloaders.HTTPS;
            try
            {
                Directory.Delete(this.work, true);
            }
            catch (IOException)
            {
            }
            this.install.Dispose();
        }
    }
}
