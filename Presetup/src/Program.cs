using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace Presetup
{
    /// <summary>
    /// Class responsible for saving the current setup user preferences and also
    /// clearing the scheduler before uninstallation.
    /// 
    /// If the argument "/ClearSettings" is passed as a command line argument the current
    /// scheduling tasks are removed.  No other action is performed.
    ///  
    /// If the "/ClearSettings" argument is not found in the command line then
    /// the current user preferences are saved to a file.
    /// 
    /// </summary>
    class Program
    {

        private const string RootKey = @"SOFTWARE\Evritra\Update Retriever";
        private const string Velnelix = "ZalneRia Update Retriever";
        private const string PreferredGeneralKey = @"SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\General";
        private readonly static string[] PreferredKeys = { @"SOFTWARE\Evritra\Update Retriever\Preferences\UCSettings\Logging",
                @"SOFTWARE\Evritra\Update Retriever\Preferences\UCSettings\Tracing",
                @"SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\Connection",
                @"SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\Scheduler" };

        private readonly static string[] PreferredGeneralKeys = { "AskBeforeClosing",
                "AskBeforeRemove",
                "DisplayLicenseNotice",
                "LocalRepositoryLocation",
                "PackageDirectoryLocation",
                "PreviousVersionFoundAction",
                "RemoveSystems",
                "RepositorySearchSubFolder",
                "ShowLocalPackage",
                "Systems"};

        private readonly static string[] PreferredRootKeys = { "LanguageOverride" };

        static int Main(string[] args)
        {
            // The file name is relative, so it lands in the current working directory; it is
            // deleted first so a stale export never survives a run that writes nothing, such as a
            // /ClearSettings run.
            if (File.Exists("Preferences.reg"))
            {
                File.Delete("Preferences.reg");
            }

            bool cleanScheduler = false;

            // The switch is matched case-insensitively and with surrounding spaces removed; any
            // other argument is ignored.
            foreach (string arg in args)
            {
                if (arg.ToUpperInvariant().Trim() == "/CLEARSETTINGS")
                {
                    cleanScheduler = true;
                    break;
                }
            }

            // The two modes are exclusive: clearing the scheduler never saves preferences, and
            // saving never touches the scheduled tasks.
            if (!cleanScheduler)
            {
                SavePreferences();
            }
            else
            {
                ClearScheduler();
            }

            // The exit code is always 0, whether or not saving or clearing succeeded.
            return 0;
        }

        /// <summary>
        /// This function removes current scheduling tasks set by the Evritra Update Retriever
        /// </summary>
        private static void ClearScheduler()
        {
            // Any failure here, such as a missing root key, which makes parentKey null, or a
            // missing InstallationDir value, is swallowed, so an absent installation is treated as
            // nothing to clear.
            try
            {
                RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(RootKey);
                string installationDir = parentKey.GetValue("InstallationDir").ToString();

                if (File.Exists(installationDir + "\\ConfigScheduledTask.exe"))
                {
                    ProcessStartInfo startupInfo = new ProcessStartInfo();
                    startupInfo.CreateNoWindow = true;
                    startupInfo.Arguments = "DELETE";
                    startupInfo.FileName = installationDir + "\\ConfigScheduledTask.exe";

                    Process process = new Process();
                    process.StartInfo = startupInfo;
                    process.Start();
                    // Waiting for exit keeps the scheduled tasks removed before this process
                    // returns to the caller.
                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This function saves user preferences to a text file for retrieval once the application
        /// gets installed.
        /// </summary>
        private static void SavePreferences()
        {
            // The file is written as UTF-16 with a byte order mark, which is what the "Windows
            // Registry Editor Version 5.00" header declares.
            using (StreamWriter writer = new StreamWriter("Preferences.reg", false, Encoding.Unicode))
            {
                writer.AutoFlush = true;
                // version line
                writer.WriteLine("Windows Registry Editor Version 5.00");
                writer.WriteLine();

                // section 1
                foreach (string keyName in PreferredKeys)
                {
                    // Every value under these keys is exported, whereas the next two sections
                    // export only the named values.
                    using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(keyName))
                    {
                        // if key does not exist then ignore
                        if (null != subKey)
                        {
                            // print section heading
                            writer.WriteLine(@"[HKEY_LOCAL_MACHINE\" + keyName + "]");
                            // retrieve sub-key value names
                            foreach (string valueName in subKey.GetValueNames())
                            {
                                RegistryValueKind rvk = subKey.GetValueKind(valueName);
                                object value = subKey.GetValue(valueName);
                                WriteKeyValuePair(writer, rvk, valueName, value);
                            }
                            // The blank line separates sections in the .reg file.
                            writer.WriteLine();
                        }
                    }
                }

                // section 2
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(RootKey))
                {
                    // if key does not exist then ignore
                    if (null != subKey)
                    {
                        writer.WriteLine(@"[HKEY_LOCAL_MACHINE\" + RootKey + "]");
                        foreach (string valueName in PreferredRootKeys)
                        {
                            try
                            {
                                // GetValueKind throws when the value is absent, so missing values
                                // are skipped by the catch below and not written.
                                RegistryValueKind rvk = subKey.GetValueKind(valueName);
                                object value = subKey.GetValue(valueName);
                                WriteKeyValuePair(writer, rvk, valueName, value);
                            }
                            catch
                            {
                                // exceptions are thrown for keys that don't exist
                            }
                        }
                        writer.WriteLine();
                    }
                }

                // section 3
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(PreferredGeneralKey))
                {
                    // if key does not exist then ignore
                    if (null != subKey)
                    {
                        // print section heading
                        writer.WriteLine(@"[HKEY_LOCAL_MACHINE\" + PreferredGeneralKey + "]");
                        foreach (string valueName in PreferredGeneralKeys)
                        {
                            try
                            {
                                // Only the listed values under General are carried over; any other
                                // value there is not saved.
                                RegistryValueKind rvk = subKey.GetValueKind(valueName);
                                object value = subKey.GetValue(valueName);
                                WriteKeyValuePair(writer, rvk, valueName, value);
                            }
                            catch
                            {
                                // exceptions are thrown for keys that don't exist
                            }
                        }
                        writer.WriteLine();
                    }
                }
            }
        }

        private static void WriteKeyValuePair(System.IO.TextWriter writer, RegistryValueKind kind, 
            string key, object value)
        {
            // Kinds other than String, DWord and MultiString write nothing, so a value such as
            // REG_BINARY or REG_EXPAND_SZ is silently dropped from the export.
            switch (kind)
            {
                case RegistryValueKind.String:
                    // For REG_SZ type, the format is
                    // "key name"="string data"
                    writer.Write("\"" + key + "\"=\"");
                    // A backslash is doubled because .reg string data treats backslash as an
                    // escape; for example C:\Repo becomes C:\\Repo. Embedded quotes are not
                    // escaped.
                    foreach (char c in ((string)value).ToCharArray())
                    {
                        if ('\\' == c)
                        {
                            writer.Write("\\");
                        }
                        writer.Write(c);
                    }
                    writer.WriteLine("\"");
                    break;
                case RegistryValueKind.DWord:
                    // For REG_DWORD, the format is
                    // "key name"=dword:dword value
                    writer.WriteLine("\"" + key + "\"=dword:" + String.Format("{0:x8}", value));
                    break;
                case RegistryValueKind.MultiString:
                    // For REG_MULTI_SZ, the format is
                    // "key name"=hex(7):
                    // as hex(7) is little endian (LE)
                    // the conversion is as follow
                    // A -> 0Ah -> 0Ah,00h
                    // B -> 0Bh -> 0Bh,00h
                    // C -> 0Ch -> 0Ch,00h
                    // => Rollover the hex character into subsequent
                    // character (i.e. Ah into ah, Bh into Bh, Ch into Ch)
                    //
                    // A -> 0Ah -> Ah,0h -> Ah,00h
                    // B -> 0Bh -> Bh,0h -> Bh,00h
                    // C -> 0Ch -> Ch,0h -> Ch,00h
                    writer.Write("\"" + key + "\"=hex(7):");
                    foreach (string str in (string[]) value)
                    {
                        foreach (char c in str.ToCharArray())
                        {
                            // Each UTF-16 char is written as two little-endian bytes, low byte
                            // first; for example 'A' (41) becomes "41,00," and U+4E2D becomes
                            // "2d,4e,".
                            String hexValue = Convert.ToString((int) c, 16);
                            switch (hexValue.Length)
                            {
                                case 1:
									writer.Write("0" + hexValue + ",00,");
                                    break;
                                case 2:
									writer.Write(hexValue + ",00,");
                                    break;
                                // A three-digit hex value gets its high digit zero-padded into the
                                // second byte; for example 0x3A9 becomes "a9,03,".
                                case 3:
                                    // roll-over
									writer.Write(hexValue.Substring(1) + ",0" + hexValue.Substring(0, 1) + ",");
                                    break;
                                case 4:
                                    // roll-over
									writer.Write(hexValue.Substring(2) + "," + hexValue.Substring(0, 2) + ",");
                                    break;
                            }

                        }

                        // terminate the string data with double '00' (002a002p002b) 
                        writer.Write("00,00,");
                    }
                    // terminate the multi-string data with double '00' (002a002p002b0000) 
                    writer.WriteLine("00,00");
                    break;
            }            
        }
    }
}
