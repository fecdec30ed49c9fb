using System;
using Telrevex.Commonscheduler;
using Telrevex.Log;
using System.Globalization;
using Velnelix.Log;
using Velnelix.SettingsManager;

namespace Velnelix.Commonscheduler
{
  /// <summary>
  /// Loads the update schedule from SettingsManager, turns names into the numbers the common
  /// scheduler expects, and checks the ranges. Invalid values surface as exceptions, and SaveFirst
  /// turns them into a disabled scheduler.
  /// </summary>
  public class SchedulerManager
  {
    #region ... Constants ...

      private enum daysOfTheWeek : int { SUNDAY = 0, MONDAY, TUESDAY, WEDNESDAY, THURSDAY, FRIDAY, SATURDAY };

      private enum modeValues : int { WEEKLY = 4, MONTHLY = 8 };

      // This constants are in charge of storing the minimum and maximum values for the scheduler values.
      private const int MIN_HOUR_VALUE = 0;
      private const int MAX_HOUR_VALUE = 23;
      private const int MIN_MINUTE_VALUE = 0;
      private const int MAX_MINUTE_VALUE = 60;
      private const int MIN_DAY_VALUE = 1;
      /// <summary>
      /// Days 1 to 28 exist in every month, so a monthly run is never left without a valid day.
      /// </summary>
      private const int MAX_DAY_VALUE = 28;
      private const int MIN_DAY_OF_WEEK_VALUE = 0;
      private const int MAX_DAY_OF_WEEK_VALUE = 6;

      // This constants are in charge of storing the task name, executable, launch mode and application name.
      private const string TASK = "Task";
      private const string EXECUTABLE = "UpdateRetriever.exe";
      private const string LAUNCH_MODE = "/SCHEDULER";
      private const string APPLICATION_NAME = "Update Retriever";

      // This constants is just for the mode where the scheduler is called
      private const string ACTION_PARAMETER = " -action ";

    #endregion
    #region ... Variables ...

      // This variable is in charge of managing the Update Retriever log.
      private ILogger tl = LogManager.Logger;

      // This variable is in charge of obtaining values from the enviroment manager.
      private Velnelix.SettingsManager.SettingsManager em = Velnelix.SettingsManager.SettingsManager.Instance;
      // This variable holds the singleton instance
      private static SchedulerManager instance = null;

      // Variable that will store the full path to the task
      private string task = "";

      // Variable that will store the parameters for the task
      private string taskParameters = "";

      // Variable that will store the frecuency of the scheduler ('Weekly'or 'Monthly').
      private string mode = "";

      // Variable that will store the day of the month. The field in the registry is "At Day"
      private string dayOfTheMonth = "";

      // Variable that will store the day of the week. The field in the registry is "At Day"
      private string dayOfTheWeek = "";

      // Variable that will store the hour of the day. The field in the registry is "At Time"
      private string hour = "";

      // Variable that will store the minute of the hour.
      private string minute = "0";

      // MissedOptions NumMinutes
      private string numMinutes = "1";

      // Value needed to wakeup from suspend or hibernate
      private string wakeFromSuspendHibernate = "0";

      // Variable that will store the full path to the pre executable.
      private string pre = "";

      // Variable that will store parameters for the pre executable.
      private string preParameters = "";

      // Variable that will determine if its visible or not.
      private string preShow = "1";

      // Variable that will store the full path to the post executable.
      private string post = "";

      // Variable that will store parameters for the post executable.
      private string postParameters = "";

      // Variable that will determine if its visible or not.
      private string postShow = "1";

      // Variable that will store the specific value for Show status for the task
      private string taskShow = "1";

      // Variable that will store the CPU Priority, default 3
      private string cPUPriority = "3";

      // Variable that will store the minimum time between two executions, default 0
      private string minDaysBetweenExecution = "0";

      // Variable that will store high order bytes of last run time
      private string lastRunTimeHigh = "0";

      // Variable that will store low order bytes of last run time
      private string lastRunTimeLow = "0";

      // Variable that will store high order bytes of next run time
      private string nextRunTimeHigh = "0";

      // Variable that will store low order bytes of next run time
      private string nextRunTimeLow = "0";

      // Variable that will store if that action will be run as the user or the sytem (0/1), default 0;
      private string preRunAsUser = "0";
      private string runAsUser = "1";
      private string postRunAsUser = "0";

      // Variable that will store the scheduler path
      private string schedulerPath = "";

      // Variable that will store if the scheduler was enabled
      private string schedulerAbility = "";

    #endregion
    #region ... Constructor ...
      
      private SchedulerManager()
      {
        this.SchedulerPathAndParameters();
        SchedulerParser.Logger = tl;
      }

      /// <summary>
      /// Private method that sets the task and the task parameters (Needed for the common scheduler)
      /// </summary>
      private void SchedulerPathAndParameters()
      {
        // The executable name is appended with no separator, so InstallDirectory must end with
        // one. For example, "...\\Update\\" gives "...\\Update\\UpdateRetriever.exe".
        string installDirectory = Velnelix.SettingsManager.SettingsManager.InstallDirectory;
        task = installDirectory + EXECUTABLE;
        taskParameters = LAUNCH_MODE;
      }

    #endregion
    #region ... Methods and Functions ...

      /// <summary>
      /// Standard getter for the singleton
      /// </summary>
      public static SchedulerManager Instance
      {
        get
        {
            // Created on first use. Save builds the task path again whenever the scheduler is
            // enabled, so a cleared task is restored.
            if (instance == null)
                instance = new SchedulerManager();
            return instance;
        }
      }

      /// <summary>
      /// Function that converts the mode to the corresponding given number for the
      /// common scheduler and moves it to the variable "mode".
      /// </summary>
      private void ValidateMode()
      {
        int tempValue = 0;

        // Matching upper-cases with a fixed en-US culture, so settings like "weekly" match the
        // enum name the same way on every machine, including cultures with special casing rules.
        // On success the text is replaced by the number, e.g. "Monthly" becomes "8". A second call
        // on the converted value would throw, so this runs once per load of the settings.
        if ((mode.ToUpper(new CultureInfo("en-US", false)).Equals((modeValues.WEEKLY).ToString())))
        {
          tempValue = (int) modeValues.WEEKLY;
          mode = tempValue.ToString();
        }
        else if ((mode.ToUpper(new CultureInfo("en-US", false)).Equals((modeValues.MONTHLY).ToString())))
        {
          tempValue = (int) modeValues.MONTHLY;
          mode = tempValue.ToString();
        }
        else
        {
          tl.Warning("Scheduler Invalid Value! - ValidateMode");
          throw new FormatException("Scheduler Invalid Value! - " + mode + " is not a valid value");
        }
      }

      /// <summary>
      /// Function that converts a given day to a number (given by the common scheduler enter administration guide) and moves it to the variable "dayOfTheWeek".
      /// </summary>
      private void ConvertDayOfWeek()
      {
        int tempValue = 0;

        // The enum member names double as the accepted texts. On a match the name is replaced by
        // its number, e.g. "friday" becomes "5".
        if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.SUNDAY).ToString())))
        {
          tempValue = (int) daysOfTheWeek.SUNDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.MONDAY).ToString())))
        {
          tempValue = (int) daysOfTheWeek.MONDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.TUESDAY).ToString())))
        {
          tempValue = (int)daysOfTheWeek.TUESDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.WEDNESDAY).ToString())))
        {
          tempValue = (int)daysOfTheWeek.WEDNESDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.THURSDAY).ToString())))
        {
          tempValue = (int)daysOfTheWeek.THURSDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.FRIDAY).ToString())))
        {
          tempValue = (int) daysOfTheWeek.FRIDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else if ((dayOfTheWeek.ToUpper(new CultureInfo("en-US", false)).Equals((daysOfTheWeek.SATURDAY).ToString())))
        {
          tempValue = (int) daysOfTheWeek.SATURDAY;
          dayOfTheWeek = tempValue.ToString();
        }
        else
        {
          tl.Warning("Scheduler Invalid Value! - ConvertDayOfWeek");
          throw new FormatException("Scheduler Invalid Value! - " + dayOfTheWeek + " is not a valid value");
        }
      }

      /// <summary>
      /// Method that determines if a given value is in a range between two values, taking in count the type of the value.
      /// </summary>
      /// <param name="val">Value that we want to see if is in a range</param>
      /// <param name="min">Minimum boundary</param>
      /// <param name="max">Maximum boundary</param>
      /// <returns>True if the value is a number within the range.</returns>
      private bool ValidateRange(string val, int min, int max)
      {
        int intVal = 0;
            
        try
        {
        // Int32.Parse throws on null, empty, non-numeric or overflowing text. The catch turns each
        // of these into false. Both bounds are inclusive, so for hour "0" and "23" pass and "24"
        // fails.
        intVal = Int32.Parse(val);
            
        if ((intVal < min)||(intVal > max))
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
      /// Function that determines if the scheduler will work with Day Of the Week or Day Of the Month.
      /// </summary>
      /// <param name="val">Value that we want to see if is a day of the month.</param>
      /// <returns>Boolean that determines if the day that we get is a day of the month.</returns>
      private bool DetermineWeekOrMonth(string val)
      {
        try
        {
        // This only checks that the value parses as an integer. "0" or "40" still take the
        // day-of-month path and are rejected there by the range check. Names, empty text and null
        // take the day-of-week path.
        Int32.Parse(val);
        }
        catch (Exception)
        {
        return false;
        }
            
        return true;
      }

      /// <summary>
      /// Method that validates all values sent to the Scheduler Parser, to determine if they are valid.
      /// </summary>
      private void Validate()
      {
        // The mode is checked first, so an invalid mode throws before any day value is read or
        // changed.
        ValidateMode();

        // Determines if the Scheduler will work with Day Of the Week or Day Of the Month
        if (DetermineWeekOrMonth(dayOfTheMonth))
        {
        // Validating Day
        if (!ValidateRange(dayOfTheMonth, MIN_DAY_VALUE, MAX_DAY_VALUE))
        {
        tl.Warning("Scheduler Invalid Value!");
        throw new FormatException("Scheduler Invalid Value! - " + dayOfTheMonth + " is not in the range of " + MIN_DAY_VALUE + " and " + MAX_DAY_VALUE);
        }
                
        // Since the scheduler will work with the day of the month, the day of the week needs to be 0.
        dayOfTheWeek = "0";
        }
        else
        {
        // Since the scheduler will work with the day of the week, the day of the month needs to be 0.
        dayOfTheMonth = "0";

        // Converting...
        ConvertDayOfWeek();

        // Validating Day of the week.
        if (!ValidateRange(dayOfTheWeek, MIN_DAY_OF_WEEK_VALUE, MAX_DAY_OF_WEEK_VALUE))
        {
        tl.Warning("Scheduler Invalid Value!");
        throw new FormatException("Scheduler Invalid Value! - " + dayOfTheWeek + " is not in the range of " + MIN_DAY_OF_WEEK_VALUE + " and " + MAX_DAY_OF_WEEK_VALUE);
        }
        }

        // Validating Hour
        if (!ValidateRange(hour, MIN_HOUR_VALUE, MAX_HOUR_VALUE))
        {
        tl.Warning("Scheduler Invalid Value!");
        throw new FormatException("Scheduler Invalid Value! - " + hour + " is not in the range of " + MIN_HOUR_VALUE + " and " + MAX_HOUR_VALUE);
        }

      }

      /// <summary>
      /// Saves the scheduler values, disabling the scheduler if they are invalid
      /// </summary>
      public void SaveFirst()
      {
        // Any failure in Save, wrapped or not, lands here and switches scheduling off in the
        // settings. Nothing is rethrown, so callers cannot tell from this call whether saving
        // succeeded.
        try 
        {
        Save();
        }
        catch (Exception e)
        {
        //We disable the scheduler
        em.SchedulerAbility="NO";
        tl.Information("The scheduler values in RENDAVAN's registry keys are invalid. The scheduler will be disabled");
        try
        {
        SchedulerParser parser = new SchedulerParser(APPLICATION_NAME);
        // An empty value clears the scheduled task entry in the common scheduler. If this write
        // fails, the failure is only logged. The setting stays "NO" while the common scheduler
        // keeps the old entry.
        parser.RegistryWrite(TASK, "");                
        }
        catch (Exception f)
        {
        tl.Warning("WARNING - The scheduler was disabled but Common Scheduler still has the old values.");
        }
        }
      }
      
      /// <summary>
      /// The settings reads are outside the try, so their exceptions reach the caller unwrapped.
      /// Everything inside the try reaches the caller only as SchedulerException, and the original
      /// exception is not kept.
      /// </summary>
      public void Save()
      {
        tl.Information("Scheduler Manager Starts...");
                
        tl.Information("Obtaining information from the Enviroment Manager...");
        // Obtaining the mode for the scheduler.
        mode = em.SchedulerFrecuency;

        // Obtaining the day of the scheduler of that frecuency, sent by the environment manager.
        dayOfTheMonth = em.SchedulerRunOn;
        // Both fields start from the same setting. Validate decides which one is used and sets the
        // other to "0".
        dayOfTheWeek = em.SchedulerRunOn;

        // Obtaining the hour when the scheduler will run.
        hour = em.SchedulerRunAt;

        schedulerAbility = em.SchedulerAbility;
        schedulerPath = em.SchedulerPath;
        tl.Information("Scheduler Path: " + em.SchedulerPath);

        String tempNotify = em.SchedulerNotifyMode;

        try
        {
        // if we are here the user wants the scheduler disabled
        if (schedulerAbility.Equals("NO"))
        {
        // The comparison is exact and case-sensitive. Validation still runs after this, so invalid
        // stored values throw even when scheduling is disabled.
        task = "";
        }
        else
        {
        this.SchedulerPathAndParameters();
        }

        tl.Information("Validating Starts...");
        // Making sure that all values are valid.
        Validate();
        tl.Information("Validating Ends...");

        // Sending the values to the common scheduler.
        SchedulerParser parser = new SchedulerParser(APPLICATION_NAME);
        parser.SetValues(mode, dayOfTheMonth, dayOfTheWeek, hour, minute, numMinutes, wakeFromSuspendHibernate,
                         pre, preParameters, preShow, post, postParameters, postShow, task, taskParameters, taskShow,
                         cPUPriority, minDaysBetweenExecution, lastRunTimeHigh, lastRunTimeLow, nextRunTimeHigh, nextRunTimeLow,
                         preRunAsUser, runAsUser, postRunAsUser, schedulerAbility, schedulerPath);
                
        // Import the reg file!
        SchedulerParser.ImportRegFile();

        tl.Information("All values sent to SchedulerParser...");

        tl.Information("Scheduler Manager ends...");
        }
        catch (Exception)
        {
        throw new SchedulerException("Error saving Scheduler values!");
        }
      }

    #endregion
  }
}
