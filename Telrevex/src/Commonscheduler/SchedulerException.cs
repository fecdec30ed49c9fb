using System;

namespace Telrevex.Commonscheduler
{
	// This class defines an exception related with an internal error in the
	// scheduler.
	public class SchedulerException:Exception
	{

		/// constructor
		public SchedulerException() : base()
		{
		}


		/// constructor
		/// <param name="str"> the message of the exceptions </param>
		public SchedulerException(string str) : base(str)
		{
		}


		/// constructor
		/// <param name="str"> the message of the exceptions </param>
		/// <param name="exc"> original exception</param>
		public SchedulerException(string str, Exception exc) : base(str, exc)
		{
		}
	}
}
