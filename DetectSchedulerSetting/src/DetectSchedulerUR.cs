/*
 * Decides whether the Update Retriever schedule needs changing, returns an exit code to the caller
 * and logs each step to DetectUR.txt. When the scheduler preferences key is missing, it picks a
 * random day and hour, writes them to the scheduler task key, runs reloadsched.exe, and rewrites
 * default.reg and start.reg with those values. If the stored schedule is still monthly on day 1 at
 * hour 11, nothing is touched; otherwise the stored day and hour are written into default.reg. The
 * day, hour and installDir fields carry values between steps, so UpdateDefaultReg must run after
 * they are set and before UpdateStartReg.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace DetectSchedulerSetting
{
	/// <summary>
	/// detect scheduler setting
	/// </summary>
	public class DetectSchedulerUR
	{
		/// <summary>
		/// Opened in the current working directory when the object is built, replacing any earlier
		/// log, and kept open until CleanUp.
		/// </summary>
		StreamWriter sw = new StreamWriter("DetectUR.txt");
		readonly string scheduler = @"SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\Scheduler";
		readonly string schedulerTask = @"SOFTWARE\Evritra\Scheduler\Tasks\Update Retriever";
		readonly string systemUpdate = @"SOFTWARE\Evritra\Update Retriever";
		/// <summary>
		/// Day and hour written into default.reg; SetScheduler or UpdateTime overwrite them before
		/// that happens.
		/// </summary>
		int day = 1;
		int hour = 11;
		/// <summary>
		/// Stays empty until UpdateDefaultReg fills it, so paths built from it earlier resolve
		/// against the current directory.
		/// </summary>
		string installDir = string.Empty;
		[STAThread]
		public static int Main(string[] args)
		{
			DetectSchedulerUR detect = new DetectSchedulerUR();
			bool firstInstall = detect.FirstInstall();
			// Also runs after a first install, where the missing key makes the read throw and
			// return false; that result is unused because the first-install branch returns first.
			bool findReplacableData = detect.FindReplacableDate(); 
			if(firstInstall)
			{
				detect.CleanUp();
				// 99 is returned on both paths that attempt changes; 0 only when the stored
				// schedule already matches the defaults.
				return 99;
			}
			if(findReplacableData)
			{
				detect.CleanUp();
				return 0;
			}
			else
			{
				detect.UpdateTime();
				detect.CleanUp();
				return 99;
			}
		}
		#region 
		/// <summary>
		/// Must be the last call on every exit path, since text still buffered in the writer would
		/// otherwise be lost.
		/// </summary>
		private void CleanUp()
		{
			this.sw.Flush();
			this.sw.Close();
		}

		#region update default
		private void UpdateTime()
		{
			try
			{
				RegistryKey settingKey = Registry.LocalMachine.OpenSubKey(scheduler);
				// A missing value gives null and int.Parse throws; the catch logs it, default.reg
				// stays unchanged and Main still returns 99.
				day = int.Parse((string)settingKey.GetValue("RunOn"));
				hour = int.Parse((string)settingKey.GetValue("RunAt"));
				this.sw.WriteLine("Get scheduled day and hour from registry, day = "+day+" hour = "+hour);
				this.UpdateDefaultReg();
			}
			catch(Exception ex)
			{
				this.sw.WriteLine("An error is occurred when updating default.reg or reading registry, error message: "+ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// detect whether update retriever is a first-time running
		/// </summary>
		/// <returns></returns>
		private bool FirstInstall()
		{
			bool result = false;
			RegistryKey settingKey = null;
			
			try
			{
				settingKey = Registry.LocalMachine.OpenSubKey(this.scheduler);
				// A missing preferences key marks a first run; the order lets SetScheduler fill
				// day and hour, and UpdateDefaultReg fill installDir, before start.reg is copied.
				if(settingKey==null )
				{
					this.SetScheduler();
					this.UpdateDefaultReg();
					this.UpdateStartReg();
					result = true;
					this.sw.WriteLine("The installation is first time running");
				}
				else
				{
					result = false;
				}
			}
			catch(Exception ex)
			{
				this.sw.WriteLine("an error in detect first installation, error message: "+ex.Message);
				result = false;
			}

			this.sw.WriteLine("the flag of first install is: "+result);
			return result;
		}
		/// <summary>
		/// detect whether the settings are replacable data made by datapack
		/// if yes， no need to update registry
		/// if no, need to update default.reg and start.reg
		/// </summary>
		/// <returns></returns>
		private bool FindReplacableDate()
		{
			string hourOfDay = "11";
			string dayOfMonth = "1";
			string frequency = "monthly";
			bool result = false;
			RegistryKey settingKey = null;
			try
			{
				settingKey = Registry.LocalMachine.OpenSubKey(this.scheduler);
				string day = (string)settingKey.GetValue("RunOn");
				string hour = (string)settingKey.GetValue("RunAt");
				string fre = (string)settingKey.GetValue("Frequency");
				// Strings are compared exactly, so a day stored as "01" does not match; a missing
				// Frequency makes ToLower throw, giving false.
				if(day ==dayOfMonth  &&  hour == hourOfDay && fre.ToLower()== frequency)
				{
					this.sw.WriteLine("Find scheduler settings from: "+settingKey.Name);
					result = true;
				}
			
			}
			catch(Exception ex)
			{
				this.sw.WriteLine("An error is occured in searching scheduler settings: "+ex.Message);
				result = false;
			}
			finally
			{
				if(settingKey != null)
					settingKey.Close();
			}
			return result;
		}

		/// <summary>
		/// update start reg data
		/// </summary>
		private void UpdateStartReg()
		{
			if(File.Exists(Path.Combine(this.installDir, @"default\default.reg")))
			{
				// start.reg becomes a copy of the default.reg that was just rewritten.
				File.Copy(Path.Combine(this.installDir, @"default\default.reg"), Path.Combine(this.installDir, @"start.reg"),true);
				this.sw.WriteLine("update start.reg successfully");
			}
		}
		/// <summary>
		/// update defautl reg data
		/// </summary>
		private void UpdateDefaultReg()
		{
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(systemUpdate);
				if(key != null)
				{
					this.installDir = (string)key.GetValue("InstallationDir");
					// An empty or missing InstallationDir falls back to a fixed path; if the whole
					// key is missing nothing is rewritten and installDir stays empty.
					if(installDir == null || installDir.Length==0)
					{
						this.installDir = @"C:\Program Files\Evritra\Update Retriever";
					}

					if(File.Exists(Path.Combine(this.installDir, @"default\default.reg")))
					{
						StreamReader sr = new StreamReader(Path.Combine(this.installDir, @"default\default.reg"));
						StreamWriter sw  = new StreamWriter(Path.Combine(this.installDir, @"default\default_back.reg"));
						string content = sr.ReadToEnd();
						// Replaces every quoted "1" and "11" in the file, not only the schedule
						// fields, so the template must hold those tokens only as the day and hour
						// defaults. Both are replaced in one pass, so a day of 11 written for "1" is
						// not then taken for the hour's "11".
						content = Regex.Replace(content, @"""(1|11)""", m => @"""" + (m.Groups[1].Value == "1" ? day : hour).ToString() + @"""");
						sw.Write(content);
						sw.Flush();
						sw.Close();
						sr.Close();
						
						// The reader and writer are closed first so the files are not held open;
						// the temporary copy then replaces the original and is removed.
						File.Delete(Path.Combine(this.installDir, @"default\default.reg"));
						File.Copy(Path.Combine(this.installDir, @"default\default_back.reg"), Path.Combine(this.installDir, @"default\default.reg"),true);
						File.Delete(Path.Combine(this.installDir, @"default\default_back.reg"));
					}
					this.sw.WriteLine("update default.reg successfully ");

				}			
			}
			catch(Exception ex)
			{
				this.sw.WriteLine("error in updating default.reg, error message: "+ex.Message);
			}
		}
		/// <summary>
		/// generate random data
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private int RandomGenerator(string type)
		{
			int random = 0;
			Random rd = new Random();
			if(type == "day")
			{
				DateTime dt = DateTime.Today;
				int _day = dt.Day;
				// Picks a day later in the month where possible: on the 10th, Next(11, 28) gives
				// 11 to 27; on the 25th to 28th it gives 2 to 23, after the 28th 2 to 27. Any
				// other type returns 0.
				if(1<=_day && _day<25)
				{
					random= rd.Next(_day+1,28);
				}
				else if(25<=_day && _day <=28)
				{
					random =rd.Next(2, 24);				
				}
				else if(28<_day && _day <=31)
				{
					random = rd.Next(2,28);
				}
			}
			else if(type == "hour")
			{
				// The upper bound is exclusive, so hours run from 1 to 22.
				random =rd.Next(1,23);
			}
			return random;
		}
		/// <summary>
		/// first-time running update scheduler
		/// </summary>
		private void SetScheduler()
		{
			RegistryKey settingKey = null;
			try
			{
				// Set before the registry write, so the random values still reach default.reg if
				// opening the task key fails.
				this.day = RandomGenerator("day");
				this.hour = RandomGenerator("hour");
				settingKey = Registry.LocalMachine.OpenSubKey(schedulerTask,true);			
				settingKey.SetValue("Mode",8);
				settingKey.SetValue("DayOfMonth",day);
				settingKey.SetValue("Hour",hour);
				string updateProcess = @"Common Files\Evritra\Scheduler\reloadsched.exe";
				updateProcess = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), updateProcess);
				Process process = new Process();
				process.StartInfo.FileName =updateProcess ;
				// Blocks until reloadsched.exe exits before logging the new values.
				process.Start();
				process.WaitForExit();
				this.sw.WriteLine("update scheduler day = "+day+" hour = "+hour);
			}
			catch(Exception ex)
			{
				this.sw.WriteLine("An error is occurred when setting scheduler, error message:  "+ex.Message);
			}
			
		}	
		#endregion
	}
}
