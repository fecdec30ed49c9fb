// Stand-in for the vendor scheduler's reload program (reloadsched.exe), which Linux lacks.
// The real one makes the scheduler service read its task key again. This one reads the task key
// HKLM\SOFTWARE\Evritra\Scheduler\Tasks\Update Retriever and records the schedule the scheduler
// would run (Mode, DayOfMonth, Hour) as a line in schedule.txt in the working folder, where the
// programs that start it keep their logs. Mono writes a registry change to disk about 3 seconds
// after it is made, and the programs start this one right after their change, so it waits first.
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;

namespace Reloadsched
{
    class Reloadsched
    {
        static int Main()
        {
            string task = "Update Retriever";
            Thread.Sleep(4000);
            RegistryKey taskKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Evritra\Scheduler\Tasks\" + task);
            if (taskKey == null)
            {
                Console.Error.WriteLine("No scheduler task: " + task);
                return 1;
            }
            string schedule = DateTime.Now.ToString("s") + " " + task + ": Mode=" + taskKey.GetValue("Mode")
                + " DayOfMonth=" + taskKey.GetValue("DayOfMonth") + " Hour=" + taskKey.GetValue("Hour");
            File.AppendAllText("schedule.txt", schedule + Environment.NewLine);
            Console.WriteLine(schedule);
            return 0;
        }
    }
}
