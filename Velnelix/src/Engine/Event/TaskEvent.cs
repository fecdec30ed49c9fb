using System;

namespace Velnelix.Engine.Event
{
	/// <summary>
	/// TaskEvent Description
	/// </summary>
	public class TaskEvent
	{
		//ProcessEvent Parser than have information of the event catch
		private ProcessEvent oEvent;
		//percentange complete with UpdateRetriever
		private int taskProgress;

		//properties
		public ProcessEvent Event
		{
			set
			{
				oEvent = value;
			}
			get
			{
				return oEvent;
			}
		}
		
		public int Progress
		{
			set
			{
				taskProgress = value;
			}
			get
			{
				return taskProgress;
			}
		}
		
		public TaskEvent ()
		{
		}
	}
}
