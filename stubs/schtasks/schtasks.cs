// Stand-in for the Windows Task Scheduler command line (schtasks.exe), which Linux lacks.
// It keeps each registered task as its XML file in the folder "Tasks" beside this program,
// the task name's folders becoming subfolders. Only the calls the programs make are served:
//   schtasks.exe /Create /TN <name> /XML <file> /F   registers the task, replacing an earlier one
//   schtasks.exe /delete /tn <name> /f               removes the task
using System;
using System.IO;

namespace Schtasks
{
    class Schtasks
    {
        static int Main(string[] args)
        {
            string action = null;
            string taskName = null;
            string xmlFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i].ToUpperInvariant();
                if (arg == "/CREATE" || arg == "/DELETE")
                {
                    action = arg;
                }
                else if (arg == "/TN" && i + 1 < args.Length)
                {
                    taskName = args[++i];
                }
                else if (arg == "/XML" && i + 1 < args.Length)
                {
                    xmlFile = args[++i];
                }
            }
            if (action == null || taskName == null || (action == "/CREATE" && xmlFile == null))
            {
                Console.Error.WriteLine("ERROR: Invalid syntax.");
                return 1;
            }

            string store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tasks");
            string taskFile = Path.Combine(store, taskName.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar) + ".xml");
            try
            {
                if (action == "/CREATE")
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(taskFile));
                    File.Copy(xmlFile, taskFile, true);
                    Console.WriteLine("SUCCESS: The scheduled task \"" + taskName + "\" has successfully been created.");
                    return 0;
                }
                if (!File.Exists(taskFile))
                {
                    Console.Error.WriteLine("ERROR: The system cannot find the file specified.");
                    return 1;
                }
                File.Delete(taskFile);
                Console.WriteLine("SUCCESS: The scheduled task \"" + taskName + "\" was successfully deleted.");
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ERROR: " + ex.Message);
                return 1;
            }
        }
    }
}
