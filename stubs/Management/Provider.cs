// Stand-in for the WMI provider that answers System.Management queries on Windows, which Mono
// lacks. It reads the WQL the code sends, "select <properties|*> from <class>", and answers these
// classes from this machine:
//   Win32_LogicalDisk      Name, Caption, DriveType, FreeSpace: one instance a mounted file system
//                          (DriveInfo), named by its mount point, and "C:" for the root "/" (with
//                          MONO_IOMAP a drive letter names the root)
//   Win32_Processor        AddressWidth: 64 or 32, the width of the operating system
//   Win32_Process          ExecutablePath: one instance a process in /proc; for a program run
//                          by mono, the .exe it runs, as on Windows
// Any other class or query form fails as WMI fails, with a ManagementException.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class Provider
    {
        private static readonly Regex Wql = new Regex(@"^\s*select\s+(?<properties>\*|\w+(\s*,\s*\w+)*)\s+from\s+(?<class>\w+)\s*$", RegexOptions.IgnoreCase);

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        internal static ManagementObjectCollection Query(string queryString)
        {
            Match match = Wql.Match(queryString);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query");
            }
            List<ManagementObject> instances;
            switch (match.Groups["class"].Value.ToLowerInvariant())
            {
                case "win32_logicaldisk":
                    instances = LogicalDisks();
                    break;
                case "win32_processor":
                    instances = new List<ManagementObject> { Instance("AddressWidth", (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32)) };
                    break;
                case "win32_process":
                    instances = Processes();
                    break;
                default:
                    throw new ManagementException("Invalid class");
            }

            // A query that names its properties gets those alone, as from WMI.
            string properties = match.Groups["properties"].Value;
            if (properties != "*")
            {
                for (int i = 0; i < instances.Count; i++)
                {
                    ManagementObject selected = new ManagementObject();
                    foreach (string name in properties.Split(','))
                    {
                        selected.Values[name.Trim()] = instances[i].GetPropertyValue(name.Trim());
                    }
                    instances[i] = selected;
                }
            }
            return new ManagementObjectCollection(instances);
        }

        private static ManagementObject Instance(params object[] namesAndValues)
        {
            ManagementObject instance = new ManagementObject();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                instance.Values[(string)namesAndValues[i]] = namesAndValues[i + 1];
            }
            return instance;
        }

        private static List<ManagementObject> LogicalDisks()
        {
            List<ManagementObject> disks = new List<ManagementObject>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // DriveType has the values of Win32_LogicalDisk.DriveType (3 local, 4 network, ...).
                // FreeSpace is null for a drive that cannot tell, as for a drive with no media.
                object freeSpace = null;
                try
                {
                    freeSpace = (ulong)drive.AvailableFreeSpace;
                }
                catch (Exception)
                {
                }
                object driveType = (uint)drive.DriveType;
                string name = drive.RootDirectory.FullName;
                disks.Add(Instance("Name", name, "Caption", name, "DriveType", driveType, "FreeSpace", freeSpace));
                if (name == "/")
                {
                    disks.Insert(0, Instance("Name", "C:", "Caption", "C:", "DriveType", driveType, "FreeSpace", freeSpace));
                }
            }
            return disks;
        }

        private static List<ManagementObject> Processes()
        {
            List<ManagementObject> processes = new List<ManagementObject>();
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                int pid;
                string[] args;
                if (!int.TryParse(Path.GetFileName(folder), out pid))
                {
                    continue;
                }
                try
                {
                    args = File.ReadAllText(folder + "/cmdline").Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                }
                catch (Exception)
                {
                    // The process has ended.
                    continue;
                }

                // ExecutablePath is null where Linux does not show it (other users' processes,
                // kernel threads), as Windows does for processes of other users.
                string path = ReadLink(folder + "/exe");
                if (path != null && Path.GetFileName(path).StartsWith("mono", StringComparison.Ordinal))
                {
                    foreach (string arg in args)
                    {
                        if (arg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        {
                            string cwd = ReadLink(folder + "/cwd");
                            path = cwd == null ? null : Path.Combine(cwd, arg);
                            break;
                        }
                    }
                }
                processes.Add(Instance("ExecutablePath", path));
            }
            return processes;
        }

        private static string ReadLink(string link)
        {
            byte[] buffer = new byte[4096];
            int length = readlink(link, buffer, buffer.Length);
            return length < 0 ? null : Encoding.UTF8.GetString(buffer, 0, length);
        }
    }
}
