/*
 * Stores one named scheduler task's settings under
 * HKLM\SOFTWARE\Evritra\Scheduler\Tasks\<application>, then runs the scheduler's reload program.
 * SetValues copies its string arguments into fields. Validate range-checks some of them and throws
 * FormatException on the first bad one. RegistryWrite then writes each value. When the process is
 * neither administrator nor on Vista, RegistryWrite appends the values to a .reg file under the
 * System Update install directory instead, and ImportRegFile later imports that file through the
 * command launcher and deletes it. The static Logger must be set before SetValues, because
 * failures are logged through it.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Telrevex.Log;
using Telrevex.Util;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace Telrevex.Commonscheduler
{
	public class SchedulerParser
	{
		/// <summary>
		/// The subkey path ends in a backslash so the application name can be appended directly;
		/// application "Foo" gives ...\Tasks\Foo.
		/// </summary>
		private const string REGISTRY_SUBKEY = @"SOFTWARE\Evritra\Scheduler\Tasks\";
		private const int MIN_HOUR_VALUE = 0;
		private const int MAX_HOUR_VALUE = 23;
		private const int MIN_MINUTE_VALUE = 0;
		private const int MAX_MINUTE_VALUE = 60;
		private const int MIN_DAY_VALUE = 1;
		private const int MAX_DAY_VALUE = 28;
		private const int MIN_DAY_OF_WEEK_VALUE = 0;
		private const int MAX_DAY_OF_WEEK_VALUE = 6;
		private const int MIN_CPU_PRIORITY_VALUE = 1;
		private const int MAX_CPU_PRIORITY_VALUE = 5;
		private const int MIN_TASK_SHOW_VALUE = 0;
		private const int MAX_TASK_SHOW_VALUE = 1;
		private const int MIN_POST_SHOW_VALUE = 0;
		private const int MAX_POST_SHOW_VALUE = 1;
		private const int MIN_PRE_SHOW_VALUE = 0;
		private const int MAX_PRE_SHOW_VALUE = 1;
		private const int MIN_WAKE_FROM_SUSPEND_HIBERNATE_VALUE = 0;
		private const int MAX_WAKE_FROM_SUSPEND_HIBERNATE_VALUE = 2;
		/// <summary>
		/// NumMinutes must be 1..59, so "0" fails Validate.
		/// </summary>
		private const int MIN_NUM_MINUTES_VALUE = 1;
		private const int MAX_NUM_MINUTES_VALUE = 59;
		/// <summary>
		/// File name of the reload program, joined to schedulerPath at the end of SetValues.
		/// </summary>
		private const string reloadScheduler  = "reloadsched.exe";
		/// <summary>
		/// System Update product key; its InstallationDir value locates the session folder that
		/// holds the .reg file.
		/// </summary>
		private const string TVSU_PRODUCT_KEY = @"SOFTWARE\Evritra\System Update";
		private const string TVSU_DIR_KEY     = "InstallationDir";
		/// <summary>
		/// Shared by all instances. Validate and RegistryWrite call it without a null check, so it
		/// must be assigned first or those paths throw NullReferenceException.
		/// </summary>
		private static ILogger logger;

		/// <summary>
		/// Gets or sets the logger for the class
		/// </summary>
		public static ILogger Logger
		{
			get
			{
				return logger;
			}
			set
			{
				logger = value;
			}
		}

		private enum daysOfTheWeek { SUNDAY=0, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY };
		/// <summary>
		/// WEEKLY (4) and MONTHLY (8) are both powers of two, so ValidateScheduleMode accepts them.
		/// </summary>
		private enum modeValues { WEEKLY = 4, MONTHLY = 8 };

		/// <summary>
		/// Becomes the last subkey name under Tasks and the section header in the .reg file.
		/// </summary>
		private string application = "";
		/// <summary>
		/// Every setting is kept as the caller's string and is only parsed to int when validated or
		/// written.
		/// </summary>
		private string scheduleMode = "";
		private string dayOfTheMonth = "";
		private string dayOfTheWeek = "";
		private string scheduleHour = "";
		private string scheduleMinute = "";
		private string numMinutes = "";
		private string wakeFromSuspendHibernate = "";
		private string pre = "";
		private string preParameters = "";
		private string preShow = "";
		private string post = "";
		private string postParameters = "";
		private string postShow = "";
		private string task = "";
		private string taskParameter = "";
		private string taskShow = "";
		private string cPUPriority = "";
		private string schedulerPath = "";
		private string schedulerAbility = "";
		private string minDaysBetweenExecution = "";
		private string lastRunTimeHigh = "";
		private string lastRunTimeLow = "";
		private string nextRunTimeHigh = "";
		private string nextRunTimeLow = "";
		private string preRunAsUser = "";
		private string runAsUser = "";
		private string postRunAsUser = "";

		/// <summary>
		/// Both imports load tvsutil.dll with Unicode strings, and SetLastError lets
		/// Marshal.GetLastWin32Error report the cause of a false return; output is written into the
		/// caller's StringBuilder.
		/// </summary>
		[DllImport("tvsutil.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		public static extern bool GetSystemInfoData(string pSQL, string pKeyNode, StringBuilder pOut);

		/// <summary>
		/// nSize is passed by reference, so the native side can read it and update it.
		/// </summary>
		[DllImport("tvsutil.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		public static extern bool GetSHACode(string pInData, StringBuilder pOutCRC, ref uint nSize);

		public SchedulerParser(string application_name)
		{
			application = application_name;
		}

		/// <summary>
		/// Parses scheduleMode and accepts 0 or any n for which 1024 % n is 0. For example, "8"
		/// passes and "12" fails (1024 % 12 = 4). A non-number returns false instead of throwing.
		/// </summary>
		private bool ValidateScheduleMode()
		{
			int n = 0;
			try 
			{
				n = int.Parse(scheduleMode);
			} 
			catch
			{
				return false;
			}

			// The mode is valid when it is 0 or a divisor of 1024,
			// i.e. a power of 2
			if ((n == 0) || (1024 % n) == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Inclusive range check on a numeric string. With 1..5, "1" and "5" pass and "6" fails. An
		/// empty, null or non-numeric string fails because the parse exception is caught.
		/// </summary>
		private bool ValidateRange(string val, int min, int max)
		{
			int n = 0;
			try 
			{
				n = int.Parse(val);
				if (n < min || n > max) 
				{
					return false;
				}
			}
			catch (Exception) 
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, which is logged as a warning
		/// and thrown as FormatException, so SetValues writes nothing when validation fails. Only
		/// mode, minute, CPU priority, task and pre show, the wake flag, number of minutes and hour
		/// are checked here.
		/// </summary>
		private void Validate()
		{
			if (!ValidateScheduleMode())
			{
				logger.Warning("Scheduler Invalid Value! - scheduleMode");
				throw new FormatException("Scheduler Invalid Value! - " + scheduleMode + " is not a power of 2 valid value");
			}
			if (!ValidateRange(this.scheduleMinute.ToString(), MIN_MINUTE_VALUE, MAX_MINUTE_VALUE))
			{
				logger.Warning("Scheduler Invalid Value! - scheduleMinute");
				throw new FormatException("Scheduler Invalid Value! - " + scheduleMinute + " is not in the range of " + MIN_MINUTE_VALUE.ToString() + " and " + MAX_MINUTE_VALUE.ToString());
			}
			if (!ValidateRange(cPUPriority, MIN_CPU_PRIORITY_VALUE, MAX_CPU_PRIORITY_VALUE))
			{
				logger.Warning("Scheduler Invalid Value! - cPUPriority");
				throw new FormatException("Scheduler Invalid Value! - " + cPUPriority + " is not in the range of " + MIN_CPU_PRIORITY_VALUE.ToString() + " and " + MAX_CPU_PRIORITY_VALUE.ToString());
			}
			if (!ValidateRange(taskShow, MIN_TASK_SHOW_VALUE, MAX_TASK_SHOW_VALUE))
			{
				logger.Warning("Scheduler Invalid Value!");
				throw new FormatException("Scheduler Invalid Value! - " + taskShow + " is not in the range of " + MIN_TASK_SHOW_VALUE.ToString() + " and " + MAX_TASK_SHOW_VALUE.ToString());
			}
			if (!ValidateRange(preShow, MIN_POST_SHOW_VALUE, MAX_POST_SHOW_VALUE))
			{
				logger.Warning("Scheduler Invalid Value!");
				throw new FormatException("Scheduler Invalid Value! - " + preShow + " is not in the range of " + MIN_POST_SHOW_VALUE.ToString() + " and " + MAX_POST_SHOW_VALUE.ToString());
			}
			if (!ValidateRange(wakeFromSuspendHibernate, MIN_WAKE_FROM_SUSPEND_HIBERNATE_VALUE, MAX_WAKE_FROM_SUSPEND_HIBERNATE_VALUE))
			{
				logger.Warning("Scheduler Invalid Value!");
				throw new FormatException("Scheduler Invalid Value! - " + wakeFromSuspendHibernate + " is not in the range of " + MIN_WAKE_FROM_SUSPEND_HIBERNATE_VALUE.ToString() + " and " + MAX_WAKE_FROM_SUSPEND_HIBERNATE_VALUE.ToString());
			}
			if (!ValidateRange(numMinutes, MIN_NUM_MINUTES_VALUE, MAX_NUM_MINUTES_VALUE))
			{
				logger.Warning("Scheduler Invalid Value!");
				throw new FormatException("Scheduler Invalid Value! - " + numMinutes + " is not in the range of " + MIN_NUM_MINUTES_VALUE.ToString() + " and " + MAX_NUM_MINUTES_VALUE.ToString());
			}
			if (!ValidateRange(scheduleHour.ToString(), MIN_HOUR_VALUE, MAX_HOUR_VALUE))
			{
				logger.Warning("Scheduler Invalid Value!");
				throw new FormatException("Scheduler Invalid Value! - " + scheduleHour + " is not in the range of " + MIN_HOUR_VALUE.ToString() + " and " + MAX_HOUR_VALUE.ToString());
			}
		}

		/// <summary>
		/// Writes one named value for this application. A string Value is stored as a string; any
		/// other value is stored as a number.
		/// </summary>
		public void RegistryWrite(string KeyName, object Value)
		{
			try
			{
				// Check if we are not admin and not on Windows Vista/ Windows2008
				if (!EnvironmentUtilities.IsAdministrator && !EnvironmentUtilities.IsWindowsVista)
				{
					try
					{
						// In the .reg-file path, the file is first opened to read its first line.
						// An empty file gets the "Windows Registry Editor Version 5.00" header
						// appended, and so does a file whose first line is anything else.
						FileStream fs = new FileStream(RegFile,
							FileMode.OpenOrCreate, FileAccess.ReadWrite);
						StreamReader s = new StreamReader( fs, Encoding.Unicode);
						String line = s.ReadLine();
						if(line == null)
						{
							s.Close(); fs.Close();
							StreamWriter sTitle = new StreamWriter(RegFile, true, Encoding.Unicode);
							sTitle.WriteLine("Windows Registry Editor Version 5.00");
							sTitle.Close();
						}
						else if("Windows Registry Editor Version 5.00" != line.Trim())
						{
							s.Close();
							StreamWriter sTitle = new StreamWriter(RegFile, true, Encoding.Unicode);
							sTitle.WriteLine("Windows Registry Editor Version 5.00");
							sTitle.Close();
						}
						else
							s.Close();
					
						StreamWriter sw = new StreamWriter(RegFile, true, Encoding.Unicode);
						// Each call appends its own section header followed by one value line, so
						// repeated calls repeat the header.
						sw.WriteLine(@"[HKEY_LOCAL_MACHINE\SOFTWARE\Evritra\Scheduler\Tasks\" + application + "]");
						if(Value.GetType() == "abc".GetType())
						{
							// Backslashes are doubled as .reg string syntax needs; KeyName "Pre"
							// with C:\a gives "Pre"="C:\\a".
							sw.WriteLine("\""+ KeyName + "\"=" + "\"" + ((string)Value).Replace("\\", "\\\\") + "\"");
							sw.Close(); fs.Close();
						}
						else
						{
							// Numbers go through int.Parse and are written in hex: 23 gives
							// dword:17, and 0 gives dword:0.
							sw.WriteLine("\""+ KeyName + "\"=dword:" + Convert.ToString(int.Parse(Value.ToString()),16));	//change to Hex value
							sw.Close(); fs.Close();
						}
						return;
					}
					catch(Exception) { return; }
				}
				RegistryKey SchedulerKey = Registry.LocalMachine;
				// CreateSubKey opens the key or creates it, so the first write for a new
				// application creates its subkey.
				RegistryKey SchedParserKey = SchedulerKey.CreateSubKey(REGISTRY_SUBKEY + application);
				SchedParserKey.SetValue(KeyName, Value);
			}
			catch(Exception e) 
			{
				// Other failures, such as no write access to HKLM, are logged with the cause and
				// rethrown as a plain Exception that does not carry it.
				logger.Error("Error Writting to the Registry!",e);
				throw new Exception("Error Writting to the Registry!"); 
			}
		}

		private static string RegFile
		{
			get
			{
				// Built from TvsuInstDir; when the System Update key is missing, this becomes just
				// \session\su.reg.
				return TvsuInstDir + @"\session\su.reg";
			}
		}


		private static string TvsuInstDir
		{
			get
			{
				// Returns "" when the key is absent, and null when InstallationDir is missing or
				// not a string.
				RegistryKey tvsuReg = Registry.LocalMachine.OpenSubKey(TVSU_PRODUCT_KEY);
				if(tvsuReg == null)
					return "";
				else
					return tvsuReg.GetValue(TVSU_DIR_KEY) as string;
			}
		}


		/// <summary>
		/// Sets the input values into the registry.
		/// </summary>
		public void SetValues(
			string v_ScheduleMode,
			string v_ScheduleDayOfTheMonth,
			string v_ScheduleDayOfTheWeek,
			string v_ScheduleHour,
			string v_ScheduleMinute,
			string v_NumMinutes,
			string v_wakeFromSuspendHibernate,
			string v_Pre,
			string v_PreParameters,
			string v_PreShow,
			string v_Post,
			string v_PostParameters,
			string v_PostShow,
			string v_Task,
			string v_TaskParameter,
			string v_TaskShow,
			string v_CPUPriority,
			string v_minDaysBetweenExecution,
			string v_lastRunTimeHigh,
			string v_lastRunTimeLow,
			string v_nextRunTimeHigh,
			string v_nextRunTimeLow,
			string v_preRunAsUser,
			string v_runAsUser,
			string v_postRunAsUser,
			string v_schedulerAbility,
			string v_schedulerPath
			)
		{
			// Fields are assigned before Validate runs, so after a failed call the instance keeps
			// the rejected values.
			scheduleMode = v_ScheduleMode;
			dayOfTheMonth = v_ScheduleDayOfTheMonth;
			dayOfTheWeek = v_ScheduleDayOfTheWeek;
			scheduleHour = v_ScheduleHour;
			scheduleMinute = v_ScheduleMinute;
			numMinutes = v_NumMinutes;
			wakeFromSuspendHibernate = v_wakeFromSuspendHibernate;
			pre = v_Pre;
			preParameters = v_PreParameters;
			preShow = v_PreShow;
			post = v_Post;
			postParameters = v_PostParameters;
			postShow = v_PostShow;
			task = v_Task;
			taskParameter = v_TaskParameter;
			taskShow = v_TaskShow;
			cPUPriority = v_CPUPriority;
			minDaysBetweenExecution = v_minDaysBetweenExecution;
			lastRunTimeHigh = v_lastRunTimeHigh;
			lastRunTimeLow = v_lastRunTimeLow;
			nextRunTimeHigh = v_nextRunTimeHigh;
			nextRunTimeLow = v_nextRunTimeLow;
			preRunAsUser = v_preRunAsUser;
			runAsUser = v_runAsUser;
			postRunAsUser = v_postRunAsUser;
			schedulerAbility = v_schedulerAbility;
			schedulerPath = v_schedulerPath;

			Validate();

			// Numbers are written as DWORDs, as the scheduler reads them (Mode, DayOfMonth and
			// Hour are written the same way by the setup programs); paths and parameters as
			// strings. An empty Task leaves the scheduler nothing to run.
			RegistryWrite("Mode", int.Parse(scheduleMode));
			// DayOfMonth, DayOfWeek and the run-time and user fields are not range-checked. A
			// non-numeric one throws FormatException here, after the values before it have already
			// been written.
			RegistryWrite("DayOfMonth", int.Parse(dayOfTheMonth));
			RegistryWrite("DayOfWeek", int.Parse(dayOfTheWeek));
			RegistryWrite("Hour", int.Parse(scheduleHour));
			RegistryWrite("Minute", int.Parse(scheduleMinute));
			RegistryWrite("NumMinutes", int.Parse(numMinutes));
			RegistryWrite("WakeFromSuspendHibernate", int.Parse(wakeFromSuspendHibernate));
			RegistryWrite("Pre", pre);
			RegistryWrite("PreParameters", preParameters);
			RegistryWrite("PreShow", int.Parse(preShow));
			RegistryWrite("Post", post);
			RegistryWrite("PostParameters", postParameters);
			RegistryWrite("PostShow", int.Parse(postShow));
			RegistryWrite("Task", task);
			RegistryWrite("TaskParameters", taskParameter);
			RegistryWrite("TaskShow", int.Parse(taskShow));
			RegistryWrite("CPUPriority", int.Parse(cPUPriority));
			RegistryWrite("MinDaysBetweenExecution", int.Parse(minDaysBetweenExecution));
			RegistryWrite("LastRunTimeHigh", int.Parse(lastRunTimeHigh));
			RegistryWrite("LastRunTimeLow", int.Parse(lastRunTimeLow));
			RegistryWrite("NextRunTimeHigh", int.Parse(nextRunTimeHigh));
			RegistryWrite("NextRunTimeLow", int.Parse(nextRunTimeLow));
			RegistryWrite("PreRunAsUser", int.Parse(preRunAsUser));
			RegistryWrite("RunAsUser", int.Parse(runAsUser));
			RegistryWrite("PostRunAsUser", int.Parse(postRunAsUser));

			// The scheduler reads the new values when it is reloaded; the reload is waited for.
			if (schedulerPath == null || schedulerPath.Length == 0)
			{
				logger.Warning("No scheduler path is set, so the scheduler is not reloaded");
				return;
			}
			// The reload program starts with default StartInfo, and SetValues blocks until it
			// exits.
			Process process = new Process();
			process.StartInfo.FileName = Path.Combine(schedulerPath, reloadScheduler);
			process.Start();
			process.WaitForExit();
		}

		/// <summary>
		/// Applies the .reg file written by RegistryWrite, under the same not-administrator,
		/// not-Vista condition. Nothing happens when the values went straight to the registry or
		/// the file does not exist.
		/// </summary>
		public static void ImportRegFile()
		{
			if( File.Exists(RegFile) && 
			  (!EnvironmentUtilities.IsAdministrator && !EnvironmentUtilities.IsWindowsVista))
			{
				//Import file in admin mode
				string win32Dir = Environment.GetEnvironmentVariable("windir");
				Process p = new Process();
				ProcessStartInfo psi = new ProcessStartInfo();

				// Example result: /execute regedit /arguments /s """<dir>\session\su.reg"""
				// /directory <windir> /type COMMAND, where /s makes regedit import without
				// prompting.
				string arguments = "/execute regedit /arguments " +
					"/s \"\"\"" + RegFile + "\"\"\"" +
					" /directory " + win32Dir +
					" /type COMMAND";
				psi.FileName = TvsuInstDir + @"TvsuCommandLauncher.exe";
				psi.Arguments = arguments;
				psi.CreateNoWindow = true;

				p.StartInfo = psi;
				p.Start();

				// WaitForExit is repeated until HasExited is true, and only then is the file
				// deleted.
				while(!p.HasExited)
					p.WaitForExit();
				p.Close();

				//Delete the .reg file anyway, so we don't have to handle cases where Process.WaitForExit() returns prematurely
				//Example: RegEdit.exe might have spawned a child process and cached and kept the original handle
				if(File.Exists(RegFile))
					File.Delete(RegFile);
			}
		}
	}

	

}
