/*
 * Runs a fixed sequence of process steps over one shared session, feeding each step's kept updates
 * to the next step as its requests. StartExecution calls PreTask, then the private Start loop,
 * then PostTask. The loop gives each step the session and calls PreProcess, Start and PostProcess
 * in turn. Progress can be read while this runs and combines the finished steps with the current
 * step's own percentage. ExportUpdatesTask is a one-step task that extracts the given updates into
 * an export directory.
 */
using System;
using System.Collections;
using Telrevex.Log;
using Velnelix.Beans;
using Velnelix.Engine.Event;
using Velnelix.Engine.Process;
using Velnelix.Log;

namespace Velnelix.Engine.Task
{
	/// <commentary>Abstract that defines the Task ADT and its operations</commentary>
	public abstract class Task
	{

		#region -> .. Private Atributes .. <-

		/// <summary>
		/// 1-based position of the step now running; 0 before the first step starts.
		/// </summary>
		private int processRunning;
		
		/// <summary>
		/// Set true as each step starts and false only after the loop or on failure.
		/// </summary>
		private bool running;

		/// <summary>
		/// Once set, Start begins no further step; the running step is told through its own Cancel.
		/// </summary>
		private bool cancel;

		private IList request;

		private IList response;

		private IList deferred;

		private IList processList;

		private Session session; 

		private IProcess currentProcess;

        private ILogger logger = LogManager.Logger;
		
        #endregion

        #region -> .. Constructor .. <-

        public Task()
		{
			cancel = false;
			this.Session = new Session();
		}

		#endregion

		#region -> .. Public Atributes .. <-

		public abstract string Name { get;}

		public TaskEvent Progress
		{
			get
			{
				TaskEvent taskEvent = new TaskEvent();
				taskEvent.Event = new ProcessEvent();
				// Read from another thread while the steps run: before the first step starts, or
				// with no steps at all, nothing is done yet and the progress stays 0.
				IProcess process = CurrentProcess;
				if(process == null || ProcessList == null || ProcessList.Count == 0)
				{
					return taskEvent;
				}
				// Overall percent counts fully finished steps only: with 4 steps and the second
				// running, (2-1)*100/4 gives 25, and the current step's own percent divided by 4
				// is added below. Integer division truncates each part.
				taskEvent.Progress = ( Math.Max(processRunning-1, 0)*100 / ProcessList.Count);
				IEvent processEvent = process.progress; 
				// Only the slot matching the event's runtime type is filled. The step's percent is
				// divided by the step count before it is added, e.g. 60 percent during one of 4
				// steps adds 15. Any other event type leaves only the finished-steps part and the
				// event fields unset.
				if(processEvent  is DownloadProcessEvent)
				{
					taskEvent.Event.DownloadEvent = (DownloadProcessEvent) processEvent;
					taskEvent.Event.GroupProcessName	= taskEvent.Event.DownloadEvent.GroupProcessName;
					taskEvent.Event.ProcessName			= taskEvent.Event.DownloadEvent.ProcessName;
					taskEvent.Event.Progress			= taskEvent.Event.DownloadEvent.Progress;				
					taskEvent.Progress+= taskEvent.Event.DownloadEvent.Progress  / ProcessList.Count ;
					taskEvent.Event.InstallEvent		= null;
					taskEvent.Event.CommonEvent			= null;
					taskEvent.Event.ExportEvent			= null;
				}
				else if(processEvent is CommonProcessEvent)
				{
					taskEvent.Event.CommonEvent			= (CommonProcessEvent)processEvent;
					taskEvent.Event.GroupProcessName	= taskEvent.Event.CommonEvent.GroupProcessName;
					taskEvent.Event.ProcessName			= taskEvent.Event.CommonEvent.ProcessName;
					taskEvent.Event.Progress			= taskEvent.Event.CommonEvent.Progress;				
					taskEvent.Progress+= taskEvent.Event.CommonEvent.Progress / ProcessList.Count ;
					taskEvent.Event.DownloadEvent		= null;
					taskEvent.Event.InstallEvent		= null;
					taskEvent.Event.ExportEvent			= null;
				}
				else if(processEvent is ExportProcessEvent)
				{
					taskEvent.Event.ExportEvent			= (ExportProcessEvent) processEvent;
					taskEvent.Event.GroupProcessName	= taskEvent.Event.ExportEvent.GroupProcessName;
					taskEvent.Event.ProcessName			= taskEvent.Event.ExportEvent.ProcessName;
					taskEvent.Event.Progress			= taskEvent.Event.ExportEvent.Progress;				
					taskEvent.Progress+= taskEvent.Event.ExportEvent.Progress / ProcessList.Count ;
					taskEvent.Event.DownloadEvent		= null;
					taskEvent.Event.InstallEvent		= null;
					taskEvent.Event.CommonEvent			= null;

				}
				return taskEvent;
			}
		}

        public IProcess CurrentProcess { get => currentProcess; set => currentProcess = value; }
        public IList Request { get => request; set => request = value; }
        public IList Response { get => response; set => response = value; }
		public IList ProcessList { get => processList; set => processList = value; }
        public bool Running { get => running; set => running = value; }
        public Session Session { get => session; set => session = value; }
        public IList Deferred { get => deferred; set => deferred = value; }
        #endregion

        #region -> .. Private Methods .. <-

        /// <summary>
        /// Request becomes the first step's input, and null is replaced by an empty list.
        /// </summary>
        private void Start()
		{
            logger.Information("Starting the task");
			//Init the status
			processRunning = 0;
			Session session = this.Session;
			//Update the update list
			this.Session.UpdateRequest = Request;
			
			if(this.Session.UpdateRequest == null)
			{
				this.Session.UpdateRequest = new ArrayList();
			}
			// Each run starts with an empty response.
			this.Session.UpdateResponse = new ArrayList();
            //Start the process
            
			foreach( IProcess process in ProcessList)
			{
				if(cancel == true)
				{
					break;
				}
				
				CurrentProcess = process;
                logger.Information("The current process is: " + CurrentProcess.processName);
				
					
				processRunning++;
				// The local session is this.Session, read once before the loop, so every step
				// shares it.
				CurrentProcess.session = session;
				logger.Information("Executing the PreProcess: " + CurrentProcess.processName);
				running = true;
				CurrentProcess.PreProcess();
				logger.Information("Executing the StartProcess: " + CurrentProcess.processName);
				CurrentProcess.Start();
				logger.Information("Executing the PostProcess: " + CurrentProcess.processName);
				CurrentProcess.PostProcess();
				// The step's kept updates become the next step's requests, copied so that clearing
				// the response below leaves them intact.
				this.Session.UpdateRequest = new ArrayList(CurrentProcess.session.UpdateResponse);
				// The response is cleared only between steps, so after the last step it still
				// holds the final result.
				if(processRunning < ProcessList.Count)
				{
					logger.Information("The size for the UpdateResponse is " + this.Session.UpdateResponse.Count);
					this.Session.UpdateResponse.Clear();
				}
				logger.Information("The process " + CurrentProcess.processName + "has been finished.");
				
			}
			
			// After a cancel between steps the response was already cleared, so Response ends
			// empty.
			if(CurrentProcess != null)
			{
				Response = new ArrayList(CurrentProcess.session.UpdateResponse);
			}
		}
		#endregion

		public void Cancel()
		{
			// The flag is set before it is forwarded, so no later step begins even if the current
			// step ignores Cancel.
			this.cancel = true;
			if(CurrentProcess != null)
			{
				CurrentProcess.Cancel();
			}
		}

		/// <summary>
		/// Runs PreTask, the steps, then PostTask; a failure clears running and reaches the caller.
		/// </summary>
		public void StartExecution()
		{
			try
			{
                logger.Information("PreTask for " + Name);
				
				this.PreTask();

                logger.Information("Start for " + Name);

				this.Start();
				
				// Cleared before PostTask, so PostTask already sees the task as not running.
				this.running = false;
				
                logger.Information("PostTask for" + Name);

				this.PostTask();
			}
			catch(System.Exception e)
			{
				// CurrentProcess is null when no step has been assigned yet.
				if(CurrentProcess == null)
				{
                    logger.Error("An error occurred while the task: " + Name + " was executed the message from exception is" + e.Message, e);
				}
				else
				{
                    logger.Error("An error occurred while the task: " + Name + " executed the process: " + CurrentProcess.processName + "the message from exception is " + e.Message, e);
				}
				this.running = false;
				// A bare throw rethrows with the original stack trace.
				throw;
			}
		}

		public abstract void PreTask();
		public abstract void PostTask();

	}

	/// <commentary>This Task extract update files and export them to XmlPackageProject for be edited</commentary>
	public class ExportUpdatesTask : Task
	{
		#region -> .. Costructor .. <-

		/// <summary>
		/// Holds exactly one step, an ExtractUpdateProcess, which the other constructor reads at
		/// index 0.
		/// </summary>
		public ExportUpdatesTask() : base()
		{
			this.ProcessList = new System.Collections.Generic.List<IProcess>();
			this.ProcessList.Add(new ExtractUpdateProcess());
		}

		/// <summary>
		/// Exports the updates (TinyUpdate) into the folder.
		/// </summary>
		public ExportUpdatesTask(string exportDirectory, IList updates) : this()
		{
			((ExtractUpdateProcess)this.ProcessList[0]).ExportDirectory = exportDirectory;
			// Request reaches the step as Session.UpdateRequest when the task starts.
			this.Request = updates;
		}

		#endregion

		#region -> .. Public Atributes .. <-

		public override string Name
		{
			get
			{
				return "ExportUpdatesTask";
			}
		}

		#endregion

		#region -> .. Public Methods .. <-

		public override void PreTask(){}
		public override void PostTask(){}

		#endregion
	}
}
