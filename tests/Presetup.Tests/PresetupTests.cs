using System.IO;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace UpdateRetriever.Tests
{
    public class PresetupTests
    {
        private static int Presetup(params string[] args)
        {
            return TestInstallation.RunMain("Presetup", "Presetup.Program", args);
        }

        [Fact]
        public void SavesTheListedPreferencesInRegFormat()
        {
            using (TestInstallation install = new TestInstallation())
            {
                string general = TestInstallation.ProductKey + @"\Preferences\UserSettings\General";
                TestInstallation.SetValue(general, "LocalRepositoryLocation", @"C:\Repo\UR");
                TestInstallation.SetValue(general, "AskBeforeClosing", 26, RegistryValueKind.DWord);
                TestInstallation.SetValue(general, "Systems", new[] { "AB", "\u03A9" });
                TestInstallation.SetValue(general, "ShowLocalPackage", new byte[] { 1 });
                TestInstallation.SetValue(general, "NotListed", "x");
                TestInstallation.SetValue(TestInstallation.ProductKey, "LanguageOverride", "EN");
                TestInstallation.SetValue(TestInstallation.ProductKey + @"\Preferences\UserSettings\Connection", "User", "admin");

                Assert.Equal(0, Presetup());

                byte[] bytes = File.ReadAllBytes(Path.Combine(install.Dir, "Preferences.reg"));
                Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { bytes[0], bytes[1] });
                string reg = Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2);
                Assert.StartsWith("Windows Registry Editor Version 5.00", reg);
                Assert.Contains(@"[HKEY_LOCAL_MACHINE\SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\Connection]" + "\n\"User\"=\"admin\"", reg.Replace("\r", ""));
                Assert.Contains("\"LanguageOverride\"=\"EN\"", reg);
                Assert.Contains("\"LocalRepositoryLocation\"=\"C:\\\\Repo\\\\UR\"", reg);
                Assert.Contains("\"AskBeforeClosing\"=dword:0000001a", reg);
                Assert.Contains("\"Systems\"=hex(7):41,00,42,00,00,00,a9,03,00,00,00,00", reg);
                Assert.DoesNotContain("ShowLocalPackage", reg);
                Assert.DoesNotContain("NotListed", reg);
            }
        }

        [Fact]
        public void ClearSettingsDeletesTheScheduledTaskAndSavesNothing()
        {
            using (TestInstallation install = new TestInstallation())
            {
                string registered = Path.Combine(install.Dir, "system", "Tasks", "TELREVEX", "VELNELIXUpdateTask.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(registered));
                File.Copy(Path.Combine(install.Dir, "VELNELIXUpdateTask_week.xml"), registered);
                File.WriteAllText(Path.Combine(install.Dir, "Preferences.reg"), "old");

                Assert.Equal(0, Presetup("/clearsettings"));

                Assert.False(File.Exists(registered));
                Assert.False(File.Exists(Path.Combine(install.Dir, "Preferences.reg")));
            }
        }
    }
}
