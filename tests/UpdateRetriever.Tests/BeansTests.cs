using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Telrevex.FileDownloader;
using Telrevex.XmlPackageProcessor;
using Velnelix.Beans;
using Velnelix.Gui.Util;
using Velnelix.Localrepository;
using Xunit;
using Version = Velnelix.Beans.Version;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// The repository beans: systems (Triplet), versions, and an Update read from a descriptor or
    /// from a database.xml entry, with the program's settings pointing at a test repository.
    /// </summary>
    public class BeansTests : IDisposable
    {
        readonly TestInstallation installation = new TestInstallation();
        readonly string repository = Path.Combine(Path.GetTempPath(), "ur-test-repository-" + Guid.NewGuid().ToString("N"));

        public BeansTests()
        {
            Directory.CreateDirectory(repository);
            ProgramStart.LoadSettings().LocalRepositoryLocation = repository;
        }

        public void Dispose()
        {
            Directory.Delete(repository, true);
            installation.Dispose();
        }

        [Theory]
        [InlineData("2373,WIN7", ",", "2373", "WIN7", "")]
        [InlineData(" 2373 , WIN7 , Office ", ",", "2373", "WIN7", "Office")]
        [InlineData("20AB-WIN10-Desk-2", "-", "20AB", "WIN10", "Desk-2")]
        public void TripletParsesMtmOsAndDescription(string text, string delim, string mtm, string os, string desc)
        {
            Triplet triplet;
            Assert.True(Triplet.TryParse(text, delim, out triplet));
            Assert.Equal(new[] { mtm, os, desc }, new[] { triplet.MTM, triplet.OS, triplet.Desc });

            Triplet again;
            Assert.True(Triplet.TryParse(triplet.ToFullString(delim), delim, out again));
            Assert.Equal(desc, again.Desc);
            Assert.Equal(triplet, again);
        }

        [Theory]
        [InlineData("2373")]
        [InlineData(",WIN7")]
        [InlineData("2373, ")]
        [InlineData(null)]
        public void TripletRejectsTextWithoutMtmAndOs(string text)
        {
            Triplet triplet;
            Assert.False(Triplet.TryParse(text, ",", out triplet));
            Assert.Null(triplet.MTM);
        }

        [Fact]
        public void TripletKeyIsMtmAndOsWhateverTheCaseAndDescription()
        {
            Dictionary<Triplet, string> systems = new Dictionary<Triplet, string>();
            systems.Add(NewTriplet("20AB", "WIN10", "Office"), "first");

            Assert.Equal("first", systems[NewTriplet("20ab", "win10", "")]);
            Assert.False(systems.ContainsKey(NewTriplet("20AB", "WIN11", "Office")));
            Assert.Equal("20AB [Office]", NewTriplet("20AB", "WIN10", "Office").ToSystem());
            Assert.Equal("20AB", NewTriplet("20AB", "WIN10", "").ToSystem());
        }

        [Fact]
        public void VersionsSortNumericallyNewestFirst()
        {
            List<Version> versions = new[] { "1.9", "1.10", "1.02", "1.10a" }.Select(v => new Version(v)).ToList();
            versions.Sort(new ReverseVersionComparer());

            Assert.Equal(new[] { "1.10a", "1.10", "1.9", "1.02" }, versions.Select(v => v.ToString()));
            Assert.Equal(new Version("2.0"), new Version("2.0"));
        }

        [Fact]
        public void UpdateFromDescriptorListsItsFilesForTheRepository()
        {
            // A second readme language, so the default-language list differs from the full one.
            string descriptor = Path.Combine(repository, "pkg01_w7_2_.xml");
            File.WriteAllText(descriptor, File.ReadAllText(TestInstallation.Data("packages", "full.xml")).Replace(
                "</File></Readme>", "</File><File id=\"FR\"><Name>lisezmoi.txt</Name><CRC>FR1</CRC><Size>5</Size></File></Readme>"));
            string folder = repository + "\\pkg01_w7\\";
            string source = repository + Path.DirectorySeparatorChar;

            Update update = new Update(descriptor);

            Assert.Equal(new object[] { "pkg01_w7", "PKG01", "1.00", "Sample Driver", "pkg01_w7_2_.xml", source },
                new object[] { update.Id, update.Name, update.Version, update.Description, update.FileName, update.URL });
            Assert.Equal(SeverityType.Recommended, update.Severity);
            Assert.True(update.LicenseAvailable);
            Assert.Equal(DisplayUpdateLicense.Display, update.DisplayLicense);
            Assert.Equal(21, update.Size);

            Assert.Equal(new[] { Bean(source + "pkg01_w7_2_.xml", folder + "pkg01_w7_2_.xml", null, 0) }, Beans(update.GetXmlFiles()));
            Assert.Equal(new[] { Bean(source + "setup.exe", folder + "setup.exe", "ABC", 10) }, Beans(update.GetInstallerFiles()));
            Assert.Equal(new[] { "readme.txt", "lisezmoi.txt" }, update.GetReadme().Select(f => Path.GetFileName(f.ServerPath)));
            Assert.Equal(new[] { "readme.txt" }, update.GetReadmeFiles().Select(f => Path.GetFileName(f.ServerPath)));
            Assert.Equal(new[] { Bean(source + "license.txt", folder + "license.txt", "123", 0) }, Beans(update.GetLicenseFiles()));
            Assert.Equal(Beans(update.GetLicenseFiles()), Beans(update.GetLicense()));
            Assert.Equal(new[] { "a.bin", "b.bin", "c.bin", "d.bin" }, update.GetExternalFiles().Select(f => Path.GetFileName(f.LocalPath.Replace('\\', '/'))));
        }

        [Fact]
        public void UpdateFromDatabaseEntryWritesTheSameEntryBack()
        {
            XmlDocument database = new XmlDocument();
            database.Load(TestInstallation.Data("repository", "database.xml"));
            XmlNode entry = database.DocumentElement.FirstChild;
            // The entry's descriptor, with the entry's release date.
            Directory.CreateDirectory(Path.Combine(repository, "pkg1abc"));
            File.WriteAllText(Path.Combine(repository, "pkg1abc", "pkg1abc_2_.xml"),
                File.ReadAllText(TestInstallation.Data("packages", "full.xml")).Replace("2012-05-01", "2024-01-15"));
            Tools.SetDescriptionFromMTOS(new[] { NewTriplet("20AB", "WIN10", "Office") });

            string localPath = null;
            Update update = new Update(entry.CreateNavigator(), ref localPath);

            Assert.Equal(@"\pkg1abc\pkg1abc_2_.xml", localPath);
            Assert.Equal(repository + localPath, update.LocalPath);
            Assert.Equal("PKG01", update.Package.Name);
            Assert.Equal(new[] { "20AB [Office]", "20CD" }, update.Triplets.Select(t => t.ToSystem()));

            // The screens deep-copy updates through BinaryFormatter; the copy writes the same entry.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, update);
            stream.Position = 0;
            Update copy = (Update)formatter.Deserialize(stream);

            XmlDocument written = new XmlDocument();
            written.LoadXml("<Database version=\"301\" />");
            update.GetElement(written);
            copy.GetElement(written);
            Assert.Equal(new[] { entry.OuterXml, entry.OuterXml }, written.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.OuterXml));
        }

        [Fact]
        public void DatabaseEntryWithoutDescriptorIsInvalidAndGivesItsPath()
        {
            XmlDocument database = new XmlDocument();
            database.Load(TestInstallation.Data("repository", "database.xml"));

            string localPath = null;
            Assert.Throws<InvalidUpdateException>(() => new Update(database.DocumentElement.ChildNodes[1].CreateNavigator(), ref localPath));
            Assert.Equal(@"\pkg2def\pkg2def_2_.xml", localPath);
        }

        static Triplet NewTriplet(string mtm, string os, string desc)
        {
            Triplet triplet = new Triplet();
            triplet.MTM = mtm;
            triplet.OS = os;
            triplet.Desc = desc;
            return triplet;
        }

        static string Bean(string serverPath, string localPath, string crc, long size)
        {
            return serverPath + " > " + localPath + " crc " + crc + " size " + size;
        }

        static IEnumerable<string> Beans(List<FileToDownloadBean> files)
        {
            return files.Select(f => Bean(f.ServerPath, f.LocalPath, f.CRC, f.Size)).ToList();
        }
    }
}
