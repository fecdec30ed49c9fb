using System;

namespace Velnelix.SettingsManager
{
    /// <summary>
    /// Thrown when the settings could not be loaded even after the defaults were imported on an
    /// earlier attempt. The caller tells the user and stops.
    /// </summary>
    public class SettingsManagerShutDownException : Exception
    {
        public SettingsManagerShutDownException(string message) : base(message)
        {
        }
    }
}
