using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Xunit;

// The programs share process-wide state (registry, working folder, environment): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UpdateRetriever.Tests
{
    /// <summary>
    /// A fresh installation directory, laid out as the build lays out bin/, which is also the
    /// working folder, and a clean product registry that points at it.
    /// </summary>
    public class TestInstallation : IDisposable
    {
        public const string ProductKey = @"SOFTWARE\Evritra\Update Retriever";
        public const string SchedulerKey = ProductKey + @"\Preferences\UserSettings\Scheduler";
        public const string TaskKey = @"SOFTWARE\Evritra\Scheduler\Tasks\Update Retriever";

        static TestInstallation()
        {
            // Mono reads the registry folder once, on first use: each test process gets its own.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder("registry"));
        }

        public readonly string Dir = NewFolder("install") + Path.DirectorySeparatorChar;

        public TestInstallation()
        {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            CopyTree(Path.Combine(output, "install"), Dir, "*");
            Place(output, "ConfigScheduledTask.exe", "");
            Place(output, "reloadsched.exe", @"Common Files/Evritra/Scheduler");
            Place(output, "schtasks.exe", "system");
            Place(output, "Regedit.exe", "system");
            Place(output, "Regedit", "system");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Dir, "system") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", Path.Combine(Dir, "ProgramData"));
            Environment.CurrentDirectory = Dir;

            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Evritra", false);
            SetValue(ProductKey, "InstallationDir", Dir);
            SetValue(ProductKey, "DefaultLanguage", "EN");
            Registry.LocalMachine.CreateSubKey(TaskKey).Close();
        }

        /// <summary>
        /// Sets a value as the installer or the user would, on disk at once and with the key
        /// closed, so the programs the tested one starts see it and the ones that write the
        /// key are not overwritten later by a copy held here.
        /// </summary>
        public static void SetValue(string key, string name, object value, RegistryValueKind kind = RegistryValueKind.Unknown)
        {
            using (RegistryKey opened = Registry.LocalMachine.CreateSubKey(key))
            {
                if (kind != RegistryValueKind.Unknown)
                {
                    opened.SetValue(name, value, kind);
                }
                else if (name != null)
                {
                    opened.SetValue(name, value);
                }
                opened.Flush();
            }
        }

        public string Read(string file)
        {
            return File.ReadAllText(Path.Combine(Dir, file));
        }

        /// <summary>Runs the program's own Main, as its process would, and gives its exit code.</summary>
        public static int RunMain(string assembly, string type, params string[] args)
        {
            MethodInfo main = Assembly.Load(assembly).GetType(type, true).GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            object result = main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
            return result == null ? 0 : (int)result;
        }

        /// <summary>Calls a private member of a program's class on an instance.</summary>
        public static object Call(object instance, string method, params object[] args)
        {
            return instance.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, args);
        }

        public static void Set(object instance, string field, object value)
        {
            instance.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(instance, value);
        }

        /// <summary>The scheduler day rule of 001 and 003: after today and at most the 27th, or
        /// early next month once no such day is left.</summary>
        public static void AssertDayFromToday(int day)
        {
            int today = DateTime.Today.Day;
            if (today < 25)
            {
                Assert.InRange(day, today + 1, 27);
            }
            else
            {
                Assert.InRange(day, 2, today <= 28 ? 23 : 27);
            }
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
        }

        /// <summary>A file of the test data, tests/data/&lt;folder&gt;/&lt;file&gt;.</summary>
        public static string Data(string folder, string file, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "..", "data", folder, file);
        }

        /// <summary>A new folder under the temporary folder, named for what it holds.</summary>
        public static string NewFolder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ur-test-" + name + "-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        private static void CopyTree(string from, string to, params string[] patterns)
        {
            foreach (string pattern in patterns)
            {
                foreach (string file in Directory.GetFiles(from, pattern, SearchOption.AllDirectories))
                {
                    string target = Path.Combine(to, file.Substring(from.Length).TrimStart(Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
            }
        }

        private void Place(string output, string program, string folder)
        {
            if (File.Exists(Path.Combine(output, program)))
            {
                Directory.CreateDirectory(Path.Combine(Dir, folder));
                File.Copy(Path.Combine(output, program), Path.Combine(Dir, folder, program), true);
            }
        }
    }
}
