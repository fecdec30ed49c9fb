using System;

namespace Telrevex.Util.Log
{
	/// <summary>
	/// Summary description for LogRecord.
	/// </summary>
	internal class LogRecord
	{
		private Level level;
		private string originator;
		private string time;
		private string date;
		private string msg;
		private Exception ex;
		private int callerLevel = 1;

		public LogRecord(Level level, string msg, int callerLevel)
		{
			if(callerLevel < 0)
			{
				throw new ArgumentException("The caller level must be a positive integer number");
			}
			this.level = level;
			this.msg = msg;
			//since we are calling this constructor from inside the object itself, we need to move one more level
			this.callerLevel = callerLevel + 1;
			setDateAndTime();
			findOriginator();
		}

		public LogRecord(Level level, string msg, Exception ex, int callerLevel):this(level,msg,callerLevel)
		{
			this.ex = ex;
		}

		public LogRecord(Level level, string msg)
			:this(level,msg,0)
		{

		}

		public LogRecord(Level level, string msg, Exception ex):this(level,msg)
		{
			this.ex = ex;
		}

		public Level RecordLevel
		{
			get
			{
				return level;
			}
		}

		public string Originator
		{
			get
			{
				return originator;
			}
		}

		public string Date
		{
			get
			{
				return date;
			}
		}

		public string Time
		{
			get
			{
				return time;
			}
		}

		public string Message
		{
			get
			{
				return msg;
			}
		}

		public Exception RecordException
		{
			get
			{
				return ex;
			}
		}

		public int CallerLevel
		{
			get
			{
				return callerLevel;
			}
		}

		private void findOriginator()
		{
			// Finds the first TelrevexLogger.Log frame and steps callerLevel lines further down;
			// if that runs past the end, the Log line itself is used.
			string[] lines = Environment.StackTrace.Split('\n');
			if(lines != null)
			{
				for(int i=0; i< lines.Length; i++)
				{
					if(lines[i].IndexOf("Telrevex.Util.Log.TelrevexLogger.Log") > -1)
					{
						String origLine = ((i+callerLevel)<lines.Length)?lines[i+callerLevel]:lines[i];
						int lastPar = origLine.IndexOf(")");
						// Keeps the text up to the first ")", so the file and line part of the
						// stack frame is dropped.
						originator = (lastPar >= 0 && lastPar < origLine.Length )?origLine.Substring(0,lastPar+1).Trim():origLine.Trim();
						originator = StringUtilities.IncaseSensitiveReplace(originator, "Tmfd", "Velnelix");
						break;
					}
				}
			}
			else
			{
				this.originator = "Unexpected error finding the originator.\r\n" + Environment.StackTrace;
			}
		}

		private void setDateAndTime()
		{
			DateTime now = System.DateTime.Now;
			this.date = now.ToString("yyyy-MM-dd");
			// "hh" is a 12-hour clock with no AM/PM marker, so 01:00 and 13:00 look the same.
			this.time = now.ToString("hh:mm:ss");
		}
	}
}
