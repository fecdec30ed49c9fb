using System.Reflection;
using Velnelix.Localrepository;
using Velnelix.SettingsManager;
using Xunit;

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// The program's settings as its start path loads them, on an installation whose registry
    /// holds only what the installer writes: the first load fails, imports default.reg through
    /// the Regedit stand-in and asks for a restart; the load after it reads the defaults.
    /// </summary>
    internal static class ProgramStart
    {
        private static readonly FieldInfo Singleton = typeof(SettingsManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);

        public static SettingsManager LoadSettings()
        {
            Singleton.SetValue(null, null);
            Assert.Throws<SettingsManagerRebootException>(() => SettingsManager.Instance);
            SettingsManager settings = SettingsManager.Instance;
            // The repository keeps the settings it first saw; the program has one settings object
            // for its life, a test process one for each load.
            typeof(LocalRepository).GetField("settings", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, settings);
            return settings;
        }
    }
}
