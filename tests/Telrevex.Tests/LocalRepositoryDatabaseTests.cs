using System;
using System.IO;
using System.Xml;
using Telrevex.Helpcenter.LocalRepositoryIndexProcessor;
using Telrevex.Helpcenter.Quest;
using Telrevex.LocalRepositoryDatabase;
using Telrevex.Log;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// Reads a share's database.xml, shaped as the main program's LocalRepository writes it, and
    /// validated against the installation's default/database.xsd.
    /// </summary>
    public class LocalRepositoryDatabaseTests : IDisposable
    {
        readonly string share = TestInstallation.NewFolder("share");
        readonly string work = TestInstallation.NewFolder("work");
        readonly string oldDirectory = Environment.CurrentDirectory;

        public LocalRepositoryDatabaseTests()
        {
            File.Copy(TestInstallation.Data("repository", "database.xml"), Path.Combine(share, "database.xml"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "default", "database.xsd"), Path.Combine(share, "database.xsd"));
            // The manager writes its copies into the working folder.
            Environment.CurrentDirectory = work;
            LocalRepositoryDatabaseManager.Logger = new TestLogger();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(share, true);
            Directory.Delete(work, true);
        }

        [Fact]
        public void ValidIndexGivesTheActivePackagesOfTheModelAndSystem()
        {
            Descriptor[] descriptors = LocalRepositoryDatabaseManager.GetDescriptors(share, "20ab", "WIN10", "agent");

            Descriptor d = Assert.Single(descriptors);
            Assert.Equal("Audio driver", d.FileDescription);
            Assert.Equal("1.02", d.Version);
            Assert.Equal("2024-01-15", d.ReleaseDate);
            Assert.Equal(1048576, d.Size);
            Assert.Equal(@"\pkg1abc\pkg1abc_2_.xml", d.Url);
            Assert.Equal("pkg1abc_2_.xml", d.FileName);
            Assert.Null(d.Mode);
            Assert.False(File.Exists(Path.Combine(work, "database.xml")));
        }

        [Fact]
        public void IndexThatBreaksTheSchemaIsRejected()
        {
            XmlDocument index = new XmlDocument();
            index.Load(Path.Combine(share, "database.xml"));
            XmlNode package = index.SelectSingleNode("/Database/Package");
            package.RemoveChild(package.SelectSingleNode("LocalPath"));
            index.Save(Path.Combine(share, "database.xml"));

            LocalRepositoryDatabaseException e = Assert.Throws<LocalRepositoryDatabaseException>(
                () => LocalRepositoryDatabaseManager.GetDescriptors(share, "20ab", "WIN10", "agent"));
            Assert.Equal("Invalid XML file", e.InnerException.Message);
        }
    }
}
