/*
 * Picks a random day of the month and hour, keeps them in the shared day and hour fields, and
 * pushes them to three places: string values under one registry key, integer values under another
 * followed by a reload program, and the quoted defaults in a .reg file. SetVelnelixScheduler must
 * run first, because the other two methods read the fields it fills; otherwise they use the
 * defaults 1 and 11. Each method catches and logs its own exceptions through sw, so a failing step
 * does not stop the next one.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace RandomizeSetting
{
    public partial class ApplyPatchUR
    {
        #region Set Velnelix Scheduler
        private void SetVelnelixScheduler()
        {
            Microsoft.Win32.RegistryKey rk = null;
            try
            {
                day = RandomGenerator("day");
                hour = RandomGenerator("hour");
                // OpenSubKey returns null for a missing key, so the next line throws and the error
                // is logged. The fields keep their new values either way.
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(scheduler, true);
                rk.SetValue("RunOn", day.ToString());
                rk.SetValue("RunAt", hour.ToString());
                sw.WriteLine("The random day is: " + day + " , the random hour is: " + hour);
            }
            catch (Exception ex)
            {
                sw.WriteLine("An error is occurred when setting scheduler, error message:  " + ex.Message);
            }
        }
        #endregion

        #region Update installation\default\default.reg
        private void UpdateDefaultReg()
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(systemUpdate);
                if (rk != null)
                {
                    installDir = (string)rk.GetValue("InstallationDir");
                    if (installDir == null || installDir.Length == 0)
                    {
                        installDir = @"C:\Program Files\Evritra\Update Retriever";
                    }

                    if (File.Exists(Path.Combine(installDir, @"default\default.reg")))
                    {
                        StreamReader sr = new StreamReader(Path.Combine(installDir, @"default\default.reg"));
                        StreamWriter sWrite = new StreamWriter(Path.Combine(installDir, @"default\default_back.reg"));
                        // With day 15 and hour 7, "1" becomes "15" and "11" becomes "7". A quoted
                        // "111" is not matched, because the quotes must enclose exactly 1 or 11.
                        string temp = sr.ReadToEnd();
                        // Swaps the quoted default values "1" and "11" for the chosen day and
                        // hour, so the file must still hold those defaults. Both are swapped in one
                        // pass, so a day of 11 is not taken for the hour's default.
                        temp = Regex.Replace(temp, "\"(1|11)\"", m => "\"" + (m.Groups[1].Value == "1" ? day : hour).ToString() + "\"");
                        sWrite.Write(temp);
                        sWrite.Flush();
                        sWrite.Close();
                        sr.Close();
                        // The rewritten copy is complete before the original is deleted, so a
                        // failure while reading or writing leaves default.reg as it was.
                        File.Delete(Path.Combine(installDir, @"default\default.reg"));
                        File.Copy(Path.Combine(installDir, @"default\default_back.reg"), Path.Combine(installDir, @"default\default.reg"), true);
                        File.Delete(Path.Combine(installDir, @"default\default_back.reg"));
                        sw.WriteLine("The default.reg has been updated");
                    }
                }
            }

            catch (Exception ex)
            {
                sw.WriteLine("An error is occurred when updating default.reg, error message: " + ex.Message);
            }
        }
        #endregion

        #region Random generator
        private Int32 RandomGenerator(string type)
        {
            int result = 0;
            Random rnd = new Random();
            if (type == "day")
            {
                DateTime today = DateTime.Today;
                int day = today.Day;
                // The local day is today's date, not the field. Next excludes its upper bound, so
                // on the 10th the result is 11 to 27, on the 26th it is 2 to 23, and on the 30th
                // it is 2 to 27.
                if (1 <= day && day < 25)
                {
                    result = rnd.Next(day + 1, 28);
                }
                else if (25 <= day && day <= 28)
                {
                    result = rnd.Next(2, 24);
                }
                else if (28 < day && day <= 31)
                {
                    result = rnd.Next(2, 28);
                }
            }
            else if (type == "hour")
            {
                // Excludes the upper bound, giving hours 1 to 22.
                result = rnd.Next(1, 23);
            }
            return result;
        }
        #endregion

        #region Set Scheduler
        private void SetScheduler()
        {
            Microsoft.Win32.RegistryKey rk = null;
            try
            {
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(schedulerTask, true);
                // SetValue with an int writes DWORD values, unlike the strings written in
                // SetVelnelixScheduler.
                rk.SetValue("Mode", 8);
                rk.SetValue("DayOfMonth", day);
                rk.SetValue("Hour", hour);

                string program = @"Common Files\Evritra\Scheduler\reloadsched.exe";
                program = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), program);
                Process process = new Process();
                process.StartInfo.FileName = program;
                process.Start();
                // Because of this wait, the log line below is written only after the started
                // program has exited.
                process.WaitForExit();

                sw.WriteLine("The registry entries of scheduler have been updated with day = " + day + " hour = " + hour);
            }

            catch (Exception ex)
            {
                sw.WriteLine("An error is occurred when setting scheduler, error message:  " + ex.Message);
            }
        }
        #endregion
    }
}
