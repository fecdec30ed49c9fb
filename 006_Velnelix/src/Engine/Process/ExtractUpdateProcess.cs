using Velnelix.Engine.Event;

namespace Velnelix.Engine.Process
{
	/// <summary>
	/// The step of ExportUpdatesTask that extracts the requested updates into the export folder.
	/// Its extraction is not built yet: it comes with the export's issue, and until then the step
	/// passes nothing on.
	/// </summary>
	public class ExtractUpdateProcess : AbstractProcess
	{
		private const string PROCESS_NAME = "ExtractUpdateProcess";
		private const string GROUP_PROCESS_NAME = "ExportGroup";

		public ExtractUpdateProcess()
		{
		}

		public override IEvent progress
		{
			get
			{
				ExportProcessEvent processEvent = new ExportProcessEvent();
				processEvent.ProcessName = PROCESS_NAME;
				processEvent.GroupProcessName = GROUP_PROCESS_NAME;
				processEvent.Progress = 100;
				return processEvent;
			}
		}

		public override string processName
		{
			get
			{
				return PROCESS_NAME;
			}
		}

		public override string GroupProcessName
		{
			get
			{
				return GROUP_PROCESS_NAME;
			}
		}

		public override void PreProcess()
		{
		}

		public override void Start()
		{
			Velnelix.Log.LogManager.Logger.Warning("The export of updates is not available yet");
		}

		public override void PostProcess()
		{
		}

		public override void Cancel()
		{
		}
	}
}
