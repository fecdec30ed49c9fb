/*
 * Rewrites the update program's scheduled task from the command line. It can either delete the
 * task or rebuild it from a monthly or weekly XML template. For an update, the template is copied
 * into a session folder under the all-users profile, and its start time, its day and its command
 * are filled in. The old task is then deleted through schtasks.exe, and a new one is created from
 * the edited copy. Install paths come from a registry value read when the class loads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Microsoft.Win32;

namespace ConfigScheduledTask
{
    class ConfigScheduledTask
    {
        /// <summary>
        /// The registry value is joined straight to the file names with no separator, so it must
        /// already end with a backslash.
        /// </summary>
        private static string VELNELIXInsallDir = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Evritra\\Update Retriever").GetValue("InstallationDir").ToString();
        private static string XMLPathMonth = VELNELIXInsallDir + @"VELNELIXUpdateTask_month.xml";
        private static string XMLPathWeek = VELNELIXInsallDir + @"VELNELIXUpdateTask_week.xml";
        /// <summary>
        /// This initializer runs before appDataFoler's own initializer, which then sets the field
        /// back to empty, so later GetAppDataFolder calls build the path again.
        /// </summary>
        private static string tempXMLPath = GetAppDataFolder() + @"VELNELIXUpdateTask.xml";
        private static string VELNELIXExePath = VELNELIXInsallDir + @"UpdateRetriever.exe";

        //Processing parameters
        static string strDate = string.Empty;

        static string strDayOfWeek = string.Empty;

        static string strTime = string.Empty;

        static string strFrequencyType = string.Empty;

        static string appDataFoler = string.Empty;

        static void Main(string[] args)
        {            
            // Any exception thrown from Execute is caught and dropped, so bad arguments or a
            // missing template end the program without a message or exit code.
            try
            {
                Execute(args);
            }
            catch (Exception)
            {
            }            
        }

        static void Execute(string[] args)
        {
            //Create AppData folder
            if (!System.IO.Directory.Exists(GetAppDataFolder()))
            {
                System.IO.Directory.CreateDirectory(GetAppDataFolder());
            }         
            
            if (args != null && args.Length >= 1)
            {
                // The verb is matched without regard to case, and any other verb does nothing.
                if (args[0].ToUpper() == "DELETE")
                {
                    DeleteScheduler();
                }
                else if (args[0].ToUpper() == "UPDATE")
                {
                    // UPDATE needs four arguments in the order verb, time, day, frequency, for
                    // example "UPDATE <time> 15 MONTHLY" or "UPDATE <time> Monday WEEKLY". Fewer
                    // arguments throw an index exception, which Main swallows.
                    strTime = args[1];
                    strFrequencyType = args[3];
                    // Every frequency other than MONTHLY, in any case, takes the weekly path.
                    if (strFrequencyType.ToUpper() == "MONTHLY")
                    {
                        strDate = args[2];
                        UpdateScheduler(strTime, strDate, strFrequencyType);
                    }
                    else
                    {
                        strDayOfWeek = args[2];
                        UpdateScheduler(strTime, strDayOfWeek, strFrequencyType);
                    }
                    
                }
            }
        }

        //Scheduler VELNELIXUpdateTask
        static void UpdateScheduler(string time, string dateOrDay, string frequencyType)
        {
            // The temp XML must be written first, because the create command below reads it.
            UpdateXML(time, dateOrDay, frequencyType);           

            ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
            Process p = new System.Diagnostics.Process();

            psi.FileName = @"schtasks.exe";
            // The existing task is removed first. /f suppresses the confirmation prompt, and the
            // exit code is not checked, so a missing task does not stop the create step.
            psi.Arguments = "/delete /tn \"TELREVEX\\VELNELIXUpdateTask\" /f";
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            p.StartInfo = psi;
            p.Start();
            p.WaitForExit();
            p.Close();

            // The same ProcessStartInfo and Process objects are reused. Each run waits for exit,
            // so the delete finishes before the create starts.
            psi.FileName = @"schtasks.exe";
            psi.Arguments = "/Create /TN \"TELREVEX\\VELNELIXUpdateTask\" /XML \"" + tempXMLPath + "\" /F";
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            p.StartInfo = psi;
            p.Start();
            p.WaitForExit();
            p.Close();

        }

        //Update xml
        static void UpdateXML(string time, string dateOrDay, string frequencyType)
        {
            if (frequencyType.ToUpper() == "MONTHLY")
            {
                // The template is copied over any earlier temp file, so every update starts from
                // the unedited template.
                File.Copy(XMLPathMonth, tempXMLPath, true);
                if (File.Exists(tempXMLPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(tempXMLPath);
                    XmlElement root = doc.DocumentElement;
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    // Task Scheduler XML uses a default namespace, so every XPath step needs this
                    // prefix to match. If a path finds no node, SelectSingleNode returns null and
                    // the assignment throws.
                    nsmgr.AddNamespace("ns", "http://schemas.microsoft.com/windows/2004/02/mit/task");                    
                    // The same time string is written both as the registration date and as the
                    // trigger start boundary.
                    root.SelectSingleNode("//ns:Task//ns:RegistrationInfo//ns:Date", nsmgr).InnerText = time;
                    root.SelectSingleNode("//ns:Task//ns:Triggers//ns:CalendarTrigger//ns:StartBoundary", nsmgr).InnerText = time;
                    root.SelectSingleNode("//ns:Task//ns:Triggers//ns:CalendarTrigger//ns:ScheduleByMonth//ns:DaysOfMonth//ns:Day", nsmgr).InnerText = dateOrDay;
                    // The path is wrapped in quotes because the install folder may contain spaces.
                    root.SelectSingleNode("//ns:Task//ns:Actions//ns:Exec//ns:Command", nsmgr).InnerText = "\"" + VELNELIXExePath + "\"";
                    doc.Save(tempXMLPath);
                }
            }
            else
            {
                File.Copy(XMLPathWeek, tempXMLPath, true);
                if (File.Exists(tempXMLPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(tempXMLPath);
                    XmlElement root = doc.DocumentElement;
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns", "http://schemas.microsoft.com/windows/2004/02/mit/task");                    
                    root.SelectSingleNode("//ns:Task//ns:RegistrationInfo//ns:Date", nsmgr).InnerText = time;
                    root.SelectSingleNode("//ns:Task//ns:Triggers//ns:CalendarTrigger//ns:StartBoundary", nsmgr).InnerText = time;

                    // The day name itself becomes the element name, so "Monday" produces an empty
                    // Monday element in the task namespace. A name that is not a valid XML name
                    // throws here.
                    XmlElement newDayOfWeek = doc.CreateElement(dateOrDay, "http://schemas.microsoft.com/windows/2004/02/mit/task");

                    // RemoveAll clears every child day and attribute, so after the append the task
                    // runs on exactly one weekday.
                    root.SelectSingleNode("//ns:Task//ns:Triggers//ns:CalendarTrigger//ns:ScheduleByWeek//ns:DaysOfWeek", nsmgr).RemoveAll();
                    root.SelectSingleNode("//ns:Task//ns:Triggers//ns:CalendarTrigger//ns:ScheduleByWeek//ns:DaysOfWeek", nsmgr).AppendChild(newDayOfWeek);

                    root.SelectSingleNode("//ns:Task//ns:Actions//ns:Exec//ns:Command", nsmgr).InnerText = "\"" + VELNELIXExePath + "\"";
                    doc.Save(tempXMLPath);
                }
            }
        }

        //Delete Schedulter
        static void DeleteScheduler()
        {

            ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
            Process p = new System.Diagnostics.Process();

            psi.FileName = @"schtasks.exe";
            // This uses the same task name and flags as the delete step in UpdateScheduler.
            psi.Arguments = "/delete /tn \"TELREVEX\\VELNELIXUpdateTask\" /f";
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            p.StartInfo = psi;
            p.Start();
            p.WaitForExit();
            p.Close();
        }

        //Get App data folder
        static string GetAppDataFolder()
        {
            // A path that is already set is returned as is. Otherwise the path is built from
            // ALLUSERSPROFILE, and if that variable is missing, Path.Combine throws.
            if (appDataFoler != null && appDataFoler != string.Empty)
            {
                return appDataFoler;
            }

            appDataFoler = Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), @"Evritra\UpdateRetriever\session\");

            if (appDataFoler != string.Empty)
            {
                return appDataFoler;
            }

            appDataFoler = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Evritra\UpdateRetriever\session\");
            return appDataFoler;
        }
    }
}
