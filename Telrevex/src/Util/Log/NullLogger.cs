using System;

namespace Telrevex.Util.Log
{
	/// <summary>
	/// Summary description for NullLogger.
	/// </summary>
	public class NullLogger:ILogger
	{
		#region ILogger Members

		public void LogHead(string loghead)
		{
			//Empty!
		}

		public void Log(Level level, string msg)
		{
			//Empty!
		}

		public void Log(Level level, string msg, Exception inner)
		{
			//Empty!
		}

		public bool IsLoggeable(Level level)
		{
			return false;
		}

		#endregion

	}
}
