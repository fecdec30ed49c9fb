using System;

namespace Velnelix.SettingsManager
{
    /// <summary>
    /// Thrown when the settings could not be loaded and the defaults (default\default.reg) have
    /// been imported in their place. The caller restarts the application so that it loads them.
    /// </summary>
    public class SettingsManagerRebootException : Exception
    {
        public SettingsManagerRebootException(string message) : base(message)
        {
        }
    }
}
