/*
 * Rewrites Windows file and registry paths by swapping one named segment: syswow64 becomes
 * system32, program files (x86) becomes program files, and a wow6432node registry segment is
 * removed. Each public rewrite first normalizes the path with trimOldPath. It then uses isUnique
 * to require exactly one case-insensitive segment match before calling replace; paths with zero or
 * several matches come back only normalized. detect3264 separately asks WMI for the processor
 * address width.
 */
using System;
using System.Text;
using System.Management;


namespace Telrevex.Util
{
    public class Wow6432
    {
        /// <summary>
        /// Each name is compared case-insensitively against whole path segments and maps to the
        /// matching trimmed constant below. The registry replacement has no text, so that segment
        /// disappears.
        /// </summary>
        private const string driver = "syswow64";
        private const string program = "program files (x86)";
        private const string registry = "wow6432node";

        private const string trimedDriver = "system32";
        private const string trimedProgram = "program files";
        private const string trimedRegistry = "";

        private const char splitter = '\\';

        public Wow6432()
        {
        }

        /// <summary>
        /// Queries WMI on the local machine for Win32_Processor.AddressWidth and returns it as a
        /// string. With several processors the last one's value is returned, and null comes back
        /// when the query returns none.
        /// </summary>
        public static string detect3264()
        {
            ConnectionOptions myConnection = new ConnectionOptions();
            ManagementScope ms = new ManagementScope("\\\\localhost", myConnection);
            ObjectQuery oq = new ObjectQuery("select AddressWidth from Win32_Processor");
         
            ManagementObjectSearcher query1 = new ManagementObjectSearcher(ms, oq);
            ManagementObjectCollection queryCollection1 = query1.Get();
            string addressWidth = null;
            foreach (ManagementObject mo in queryCollection1)
            {
                addressWidth = mo["AddressWidth"].ToString();
            }
            return addressWidth;
        }


        /// <summary>
        /// For example, "c:\Windows\ Syswow64 \ drivers \ab c.sys" is normalized to
        /// "c:\Windows\Syswow64\drivers\ab c.sys" and returned as "c:\Windows\system32\drivers\ab
        /// c.sys". A path with syswow64 as two separate segments is only normalized.
        /// </summary>
        public static string driverRedirection(string path)
        {
            string result = null;

            if (path == null)
            {
                return null;
            }

            //ignore the blank and '/'
            path = trimOldPath(path);

            if (isUnique(path, driver))
            {
                result = replace(path, driver, trimedDriver);
            }
            else
            {
                result = path;
            }

            return result;
        }

        /// <summary>
        /// Removing wow6432node leaves two adjacent separators, which the final Replace collapses.
        /// So "HKEY_LOCAL_MACHINE\software\wow6432node\vendor" becomes
        /// "HKEY_LOCAL_MACHINE\software\vendor".
        /// </summary>
        public static string registryRedirection(string path)
        {
            string result = null;

            if (path == null)
            {
                return null;
            }

            //ignore the blank and '/'
            path = trimOldPath(path);

            if (isUnique(path, registry))
            {
                result = replace(path, registry, trimedRegistry);
            }
            else
            {
                result = path;
            }

            return result.Replace("\\\\", "\\" );
        }

        /// <summary>
        /// Only a segment equal to program files (x86) after trimming qualifies, so "c:\program
        /// files (x86)\app\abc.exe" becomes "c:\program files\app\abc.exe".
        /// </summary>
        public static string programRedirection(string path)
        {
            string result = null;

            if (path == null)
            {
                return null;
            }

            //ignore the blank and '/'
            path = trimOldPath(path);

            if (isUnique(path, program))
            {
                result = replace(path, program, trimedProgram);
            }
            else
            {
                result = path;
            }

            return result;
        }

        //remove the headblank and tail blank, like " c:\windows \       abc" --> "c:\windows\abc  
        private static string trimOldPath(string oldPath)
        {
            StringBuilder builder = new StringBuilder();

            if (oldPath == null)
            {
                return null;
            }

            // Empty segments are dropped, so a leading backslash is lost. A separator is written
            // after every kept segment that is not last in the split, so a trailing backslash
            // survives: "c:\a\" stays "c:\a\".
            string[] strArray = oldPath.Trim().Split(splitter);

            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i].Length != 0)
                {
                    builder.Append(strArray[i].Trim());

                    if (i < strArray.Length - 1)
                    {
                        builder.Append("\\");
                    }
                }
               
            }
            return builder.ToString();
        }


        /// <summary>
        /// True only when exactly one segment equals wowPath, ignoring case. Whole segments are
        /// compared, so a segment such as "syswow64 abc.sys" does not count.
        /// </summary>
        private static bool isUnique(string path, string wowPath)
        {
            int count = 0;

            foreach (string str in path.Split( splitter ))
            {
                if (str.ToLower() == wowPath.ToLower())
                {
                    count++;
                }
            }
            if (count == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the path with every case-insensitive match swapped for newSub in lower case;
        /// callers run it only after isUnique has confirmed a single match.
        /// </summary>
        private static string replace(string path, string oldSub, string newSub)
        {
            StringBuilder builder = new StringBuilder();

            string[] strArray = path.Split( splitter );
            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i].ToLower() == oldSub.ToLower())
                {
                    builder.Append(newSub.ToLower());
                }
                else
                {
                    builder.Append(strArray[i]);
                }

                //If not the last element
                if (i <strArray.Length - 1)
                {
                    builder.Append("\\");
                }

            }

            return builder.ToString();
        }

        /// <summary>
        /// Console checks of the three rewrites, including a path with two syswow64 segments that
        /// comes back changed only by normalization.
        /// </summary>
        public static void Main()
        {
            string failPath=null;
          
            failPath="c:\\Windows\\ Syswow64 \\ drivers \\ab c.sys";
            Console.WriteLine(driverRedirection(failPath));

            failPath = "c:\\windows\\sysWow64\\drivers\\syswow64 abc.sys";
            Console.WriteLine(driverRedirection(failPath));

            failPath = "c:\\windows\\syswow64\\syswOW64\\drivers\\syswo w64abc.sys";
            Console.WriteLine(driverRedirection(failPath));

            failPath = "c:\\program files (x86)\\evritra\\abc.exe";
            Console.WriteLine(programRedirection(failPath));

            failPath = "HKEY_LOCAL_MACHINE\\software\\wow6432node\\evritra\\package builder";
             Console.WriteLine(registryRedirection(failPath));
            Console.ReadLine();

        }
    }
}
