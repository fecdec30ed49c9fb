using System.IO;
using System.Linq;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;
using Velnelix.Beans;
using Velnelix.Localrepository;
using Velnelix.Nls;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// What the program does when it starts: settings, strings and the repository.
    /// </summary>
    public class StartTests : System.IDisposable
    {
        private readonly TestInstallation install = new TestInstallation();

        private static void Reset(System.Type type, string field)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void FirstStartRestoresTheDefaultSettingsThenLoadsThem()
        {
            SettingsManager settings = ProgramStart.LoadSettings();

            Assert.Equal(@".\repository", settings.LocalRepositoryLocation);
            Assert.Equal("YES", settings.AskBeforeRemove);
            Assert.Equal("Monthly", settings.SchedulerFrecuency);
            using (RegistryKey general = Registry.LocalMachine.OpenSubKey(TestInstallation.ProductKey + @"\Preferences\UCSettings\General"))
            {
                Assert.Equal("false", general.GetValue("RecoveryFlag"));
            }
        }

        [Fact]
        public void SettingsThatFailAgainAfterRecoveryShutTheProgramDown()
        {
            TestInstallation.SetValue(TestInstallation.ProductKey + @"\Preferences\UCSettings\General", "RecoveryFlag", "true");
            Reset(typeof(SettingsManager), "instance");

            Assert.Throws<SettingsManagerShutDownException>(() => SettingsManager.Instance);
        }

        [Fact]
        public void StringsComeInTheDefaultLanguageWhenTheOverrideIsMissing()
        {
            TestInstallation.SetValue(TestInstallation.ProductKey, "LanguageOverride", "FR");
            Reset(typeof(NlsResources), "instance");

            NlsResources strings = NlsResources.Instance;

            Assert.Equal("EN", strings.ActiveLanguage);
            Assert.Equal("Update Retriever", strings.NoTranslatedStrings["PRODUCT_NAME_TEXT"]);
            Assert.Equal("?????", strings.TranslatedStrings["NO_SUCH_KEY"]);
        }

        [Fact]
        public void RepositoryStartsEmptyWhereNoneIsThere()
        {
            SettingsManager settings = ProgramStart.LoadSettings();
            settings.LocalRepositoryLocation = Path.Combine(this.install.Dir, "new repository");
            Reset(typeof(LocalRepository), "instance");

            LocalRepository repository = LocalRepository.Instance;

            Assert.Empty(repository.GetPackagesByStatus(UpdateStatus.Active));
            Assert.True(File.Exists(Path.Combine(settings.LocalRepositoryLocation, "database.xml")));
            Assert.True(File.Exists(Path.Combine(settings.LocalRepositoryLocation, "database.xsd")));
        }

        [Fact]
        public void RepositoryKeepsThePackagesWhoseFilesAreThereAndDropsTheOthers()
        {
            // The repository where the default settings put it, in the working folder.
            ProgramStart.LoadSettings();
            string location = Path.Combine(this.install.Dir, "repository");
            XmlDocument database = new XmlDocument();
            database.LoadXml("<Database version=\"301\" />");
            foreach (string id in new[] { "complete", "incomplete" })
            {
                string folder = Directory.CreateDirectory(Path.Combine(location, id)).FullName;
                File.WriteAllText(Path.Combine(folder, id + "_2_.xml"), File.ReadAllText(TestInstallation.Data("packages", "full.xml")).Replace("pkg01_w7", id));
                foreach (string file in id == "complete" ? new[] { "setup.exe", "readme.txt", "license.txt", "a.bin", "b.bin", "c.bin", "d.bin" } : new[] { "setup.exe" })
                {
                    File.WriteAllText(Path.Combine(folder, file), file);
                }
                new Update(Path.Combine(folder, id + "_2_.xml")).GetElement(database);
            }
            database.Save(Path.Combine(location, "database.xml"));
            File.Copy(Path.Combine(this.install.Dir, "default", "database.xsd"), Path.Combine(location, "database.xsd"));
            Reset(typeof(LocalRepository), "instance");

            Update[] active = LocalRepository.Instance.GetPackagesByStatus(UpdateStatus.Active);

            Assert.Equal(new[] { "complete" }, active.Select(u => u.Id));
            Assert.Equal("PKG01", active[0].Package.Name);
            Assert.False(Directory.Exists(Path.Combine(location, "incomplete")));
        }

        public void Dispose()
        {
            this.install.Dispose();
        }
    }
}
