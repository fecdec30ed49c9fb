using System;

namespace Velnelix.Engine.Event
{
	/// <summary>
	/// Summary description for ProcessEvent.
	/// </summary>
	public class ProcessEvent
	{
		//progress
		private int progress;
		//progress
		public int Progress
		{
			get { return progress; }
			set { progress = value; }
		}

		//proccess name
		private String processName;
		public String ProcessName
		{
			get { return processName; }
			set { processName = value; }
		}
		//group process name
		private String groupProcessName;
		public String GroupProcessName
		{
			get { return groupProcessName; }
			set { groupProcessName = value; }
		}
		//Common process event
		private CommonProcessEvent cpe;
		public CommonProcessEvent CommonEvent
		{
			get {return cpe;} 
			set { cpe = value;}
		}

		//Download process event
		private DownloadProcessEvent dpe;
		public DownloadProcessEvent DownloadEvent
		{
			get {return dpe;} 
			set { dpe = value;}
		}

		//Install process event
		private InstallProcessEvent ipe;
		public InstallProcessEvent InstallEvent
		{
			get {return ipe;} 
			set { ipe = value;}
		}

		// Export process event attribute
	    private ExportProcessEvent ee;

	    public ExportProcessEvent ExportEvent
	    {
	      get { return ee; }
	      set { ee = value; }
	    }

	    public ProcessEvent () 
		{
		}
	}
}
