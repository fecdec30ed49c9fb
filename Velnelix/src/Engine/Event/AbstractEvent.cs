/*
 * Base for the process event types, storing a progress value and process and group names as plain
 * read-write state with no validation.
 */
using System;

namespace Velnelix.Engine.Event
{
	public abstract class AbstractEvent:IEvent
	{
		private int progress;
	    private string processName;
		private string groupProcessName;
		public int Progress
		{
			set
			{
				this.progress = value;
			}
			get
			{
				return progress;
			}
		}

	  public string ProcessName {
	    get { return processName; }
	    set { processName = value; }
	  }

	  public string GroupProcessName
		{
			set
			{
				this.groupProcessName = value;
			}
			get
			{
				return groupProcessName;
			}
		}
	}
}
