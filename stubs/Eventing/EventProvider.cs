// Stand-in for System.Diagnostics.Eventing.EventProvider (System.Core), which Mono lacks.
// The real one hands each event to Event Tracing for Windows, whose channels keep it. This one
// writes each event as one line (time, level, event id, text with its line breaks folded) to one
// log file: the file named by HKLM\SOFTWARE\Evritra\Update Retriever\Preferences\UCSettings\Log
// FileName, a name without a folder being put in the installation directory (InstallationDir), or
// UpdateRetriever.log there when the value is missing, in the working folder when both are.
// EventLogConfiguration.SaveChanges (the Tracing settings) tells it whether to record, how large
// the file may grow and what to do when it is full: Circular keeps the previous file as
// <file>.old and starts a new one, AutoBackup keeps it under a name with the time, Retain stops
// recording.
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace System.Diagnostics.Eventing
{
    public class EventProvider
    {
        private const string ProductKey = @"SOFTWARE\Evritra\Update Retriever";
        private const string LogKey = ProductKey + @"\Preferences\UCSettings\Log";
        private const string DefaultFileName = "UpdateRetriever.log";
        private const long DefaultMaximumSizeInBytes = 1052672;

        /// <summary>
        /// One file serves every provider and channel of the process, so one lock guards it.
        /// </summary>
        private static readonly object sync = new object();
        private static readonly Dictionary<string, ChannelSettings> channels = new Dictionary<string, ChannelSettings>();
        private static string logFile;

        /// <summary>
        /// The id tells ETW sessions which provider an event comes from; one file needs no such
        /// name.
        /// </summary>
        public EventProvider(Guid providerGuid)
        {
        }

        /// <summary>
        /// Returns false when the event is not recorded: no saved channel is enabled, the file is
        /// full in Retain mode, or the file cannot be written.
        /// </summary>
        public bool WriteEvent(ref EventDescriptor eventDescriptor, string data)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + LevelName(eventDescriptor.Level)
                + " " + eventDescriptor.EventId + " " + OneLine(data);
            lock (sync)
            {
                try
                {
                    bool enabled = channels.Count == 0;
                    long maximum = channels.Count == 0 ? DefaultMaximumSizeInBytes : 0;
                    EventLogMode mode = EventLogMode.Circular;
                    foreach (ChannelSettings channel in channels.Values)
                    {
                        if (channel.IsEnabled)
                        {
                            enabled = true;
                            if (channel.MaximumSizeInBytes > maximum)
                            {
                                maximum = channel.MaximumSizeInBytes;
                                mode = channel.LogMode;
                            }
                        }
                    }
                    if (!enabled)
                    {
                        return false;
                    }

                    string path = LogFile;
                    FileInfo file = new FileInfo(path);
                    if (file.Exists && file.Length + Encoding.UTF8.GetByteCount(line) > maximum)
                    {
                        if (mode == EventLogMode.Retain)
                        {
                            return false;
                        }
                        string kept = (mode == EventLogMode.AutoBackup)
                            ? Path.Combine(file.DirectoryName, Path.GetFileNameWithoutExtension(path) + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(path))
                            : path + ".old";
                        if (File.Exists(kept))
                        {
                            File.Delete(kept);
                        }
                        File.Move(path, kept);
                    }
                    File.AppendAllText(path, line + Environment.NewLine);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Called by EventLogConfiguration.SaveChanges with the settings of one channel.
        /// </summary>
        internal static void Configure(string logName, bool isEnabled, EventLogMode logMode, long maximumSizeInBytes)
        {
            lock (sync)
            {
                ChannelSettings channel = new ChannelSettings();
                channel.IsEnabled = isEnabled;
                channel.LogMode = logMode;
                channel.MaximumSizeInBytes = maximumSizeInBytes;
                channels[logName] = channel;
            }
        }

        /// <summary>
        /// Worked out on the first event and kept for the rest of the process.
        /// </summary>
        private static string LogFile
        {
            get
            {
                if (logFile != null)
                {
                    return logFile;
                }
                string fileName = null;
                string folder = null;
                try
                {
                    RegistryKey product = Registry.LocalMachine.OpenSubKey(ProductKey);
                    if (product != null)
                    {
                        folder = product.GetValue("InstallationDir") as string;
                        product.Close();
                    }
                    RegistryKey log = Registry.LocalMachine.OpenSubKey(LogKey);
                    if (log != null)
                    {
                        fileName = log.GetValue("FileName") as string;
                        log.Close();
                    }
                }
                catch (Exception)
                {
                }
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = DefaultFileName;
                }
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Environment.CurrentDirectory;
                }
                // The settings are written with Windows separators.
                fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
                folder = folder.Replace('\\', Path.DirectorySeparatorChar);
                string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(folder, fileName);
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                logFile = path;
                return logFile;
            }
        }

        /// <summary>
        /// The level names of ETW: 1 Critical, 2 Error, 3 Warning, 4 Informational, 5 Verbose.
        /// </summary>
        private static string LevelName(byte level)
        {
            switch (level)
            {
                case 1:
                    return "Critical";
                case 2:
                    return "Error";
                case 3:
                    return "Warning";
                case 4:
                    return "Informational";
                case 5:
                    return "Verbose";
                default:
                    return "Level" + level;
            }
        }

        /// <summary>
        /// Folds the lines of a text into one, leaving out the blank ones: "a\n\nb" gives "a | b".
        /// </summary>
        private static string OneLine(string data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            List<string> lines = new List<string>();
            foreach (string part in data.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (part.Trim().Length > 0)
                {
                    lines.Add(part.TrimEnd());
                }
            }
            return string.Join(" | ", lines.ToArray());
        }

        private class ChannelSettings
        {
            public bool IsEnabled;
            public EventLogMode LogMode;
            public long MaximumSizeInBytes;
        }
    }
}
