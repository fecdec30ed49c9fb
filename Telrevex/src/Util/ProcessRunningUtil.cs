/*
 * Decides whether a process with a given name is running by trying four lookups in turn and
 * stopping at the first that finds it. The lookups are the .NET process list, a WMI query over
 * Win32_Process, a Toolhelp process snapshot through kernel32, and a native check exported by
 * tools.dll. The first three turn any exception into false, while the last is called without a
 * try. Main prints the result for one fixed name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Management;

namespace Telrevex.Util
{
    public class ProcessRunningUtil
    {
        /// <summary>
        /// 开始下一次procee对快照的枚举
        /// </summary>
        /// <param name="hSnapshot"></param>
        /// <param name="lppe"></param>
        /// <returns></returns>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool Process32Next([In]IntPtr hSnapshot, ref PROCESSENTRY32 lppe);
        /// <summary>
        /// 开始对快照的枚举，包括其他用户的process
        /// </summary>
        /// <param name="hSnapshot"></param>
        /// <param name="lppe"></param>
        /// <returns></returns>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool Process32First([In]IntPtr hSnapshot, ref PROCESSENTRY32 lppe);
        /// <summary>
        /// 做一个快照，快照对象包括进程、线程、Heap
        /// </summary>
        /// <param name="dwFlags"></param>
        /// <param name="th32ProcessID"></param>
        /// <returns></returns>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr CreateToolhelp32Snapshot([In]UInt32 dwFlags, [In]UInt32 th32ProcessID);

        /// <summary>
        /// Releases the snapshot handle returned by CreateToolhelp32Snapshot.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool CloseHandle([In]IntPtr hObject);

        /// <summary>
        /// No CharSet is given, so the string argument is marshalled with the default ANSI
        /// character set.
        /// </summary>
        [DllImport("tools.dll", EntryPoint = "IsProcessRunning")]
        private static extern Boolean IsProcessRunningDll(string appName);
        /// <summary>
        /// 获取Windows Server计算机和WindowsNT、Windows XP和Windows 2000的快照
        /// Win9X只能给用户自己id的进程做快照
        /// </summary>
        [Flags]
        private enum SnapshotFlags : uint
        {
            /// <summary>
            /// The values mirror the Toolhelp snapshot flag constants; only Process is passed
            /// below.
            /// </summary>
            HeapList = 0x00000001,
            Process = 0x00000002,
            Thread = 0x00000004,
            Module = 0x00000008,
            Module32 = 0x00000010,
            Inherit = 0x80000000,
            /// <summary>
            /// The union of the five flags above, 0x01 | 0x02 | 0x04 | 0x08 | 0x10 = 0x1F; Inherit
            /// is not included.
            /// </summary>
            All = 0x0000001F
        }
        /// <summary>
        /// Sequential layout with CharSet.Auto makes szExeFile an inline 260-character buffer of
        /// the platform's native character width. This matches the Auto-resolved Process32First and
        /// Process32Next entry points.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct PROCESSENTRY32
        {
            private const int MAX_PATH = 260;
            internal UInt32 dwSize;
            internal UInt32 cntUsage;
            internal UInt32 th32ProcessID; 
            internal IntPtr th32DefaultHeapID;
            internal UInt32 th32ModuleID;
            internal UInt32 cntThreads;
            internal UInt32 th32ParentProcessID;
            internal Int32 pcPriClassBase;
            internal UInt32 dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            internal string szExeFile;
        }

        #region 判断进程是否已经启动
        /// <summary>
        /// 判断进程是否已经启动
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static bool IsProcessRunning(string processName)
        {
            // Short-circuit OR: each later check runs only when all earlier ones report false, so
            // the native tool is consulted last.
            return IsProcessRunningByName(processName) || IsProcessRunningByWMI(processName) || IsProcessRunningBySnapShot(processName)
                    || IsProcessRunningByTool(processName);
        }

        /// <summary>
        /// 通过工具判断进程是否已经启动
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        private static bool IsProcessRunningByTool(string processName)
        {
            // This call has no exception handling, so a missing tools.dll or entry point surfaces
            // from IsProcessRunning itself.
            bool running = false;
            running = IsProcessRunningDll(processName);
            return running;
        }


        /// <summary>
        /// 通过进程名字判断进程是否已经启动
        /// </summary>
        private static bool IsProcessRunningByName(string processName)
        {

            bool running = false;
            try
            {
                // Expects the name without the .exe extension; a name with no match returns an
                // empty array.
                Process[] myProcesses = Process.GetProcessesByName(processName);
                if(myProcesses!=null)
                    if(myProcesses.Length > 0)
                    {
                        running = true;
                    }
            }
            catch (Exception)
            {
                running = false;
            }
            return running;
        }

        /// <summary>
        /// 通过WMI判断进程是否已经启动
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        private static bool IsProcessRunningByWMI(string processName)
        {

            bool running = false;

            object exePath = null;
            string wmiClass = "SELECT * FROM Win32_Process";
        
            try
            {
                ManagementObjectSearcher wmiSearcher = new ManagementObjectSearcher(wmiClass);
                PropertyDataCollection processProperties;
                foreach (ManagementObject proc in wmiSearcher.Get())
                {
                    processProperties = proc.Properties;
                    exePath = processProperties["ExecutablePath"].Value;
                    // Compares the executable's file name without its extension, ignoring case.
                    // Processes whose path WMI cannot read have a null ExecutablePath and are
                    // skipped.
                    if (exePath != null && Path.GetFileNameWithoutExtension(exePath.ToString()).ToUpper() == processName.ToUpper())
                    {
                        running = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                running = false;
            }
            return running;
        }

        /// <summary>
        /// 判断进程是否已经启动
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        private static bool IsProcessRunningBySnapShot(string processName)
        {
            bool running = false;

            try
            {
                PROCESSENTRY32 pe;
                pe = new PROCESSENTRY32();
                // dwSize must hold the unmanaged structure size before Process32First is called,
                // or the call fails.
                pe.dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32));

                // The process id argument is ignored for a process-only snapshot, so every process
                // on the system is listed.
                IntPtr theSnapshot = CreateToolhelp32Snapshot((uint)SnapshotFlags.Process, 0);
                bool hasMoreRows = Process32First(theSnapshot, ref pe);
                if (hasMoreRows)
                {
                    do
                    {
                        // Unlike the WMI check, this comparison is case-sensitive: "Notepad" does
                        // not match notepad.exe.
                        if (processName == Path.GetFileNameWithoutExtension(pe.szExeFile))
                        {
                            running = true;
                            break;
                        }

                    } while (Process32Next(theSnapshot, ref pe));
                    
                }
                else
                {
                    running = false;
                }
                // Reached both after a match breaks out of the loop and at the end of the list, so
                // the handle is closed in either case.
                CloseHandle(theSnapshot);
            }
            catch (Exception)
            {
                running = false;
            }
            return running;
        }
        #endregion
        /// <summary>
        /// Prints True or False for a fixed process name.
        /// </summary>
        public static void Main()
        {
            System.Console.WriteLine(ProcessRunningUtil.IsProcessRunning("scheduler_proxy").ToString());
        }
    }
}
