using Velnelix.Engine.Event;

namespace Velnelix.Engine.Process
{
	/// <summary>
	/// One step of a task. The task sets the session, then calls PreProcess, Start and
	/// PostProcess in turn; the step reads session.UpdateRequest and fills session.UpdateResponse.
	/// progress may be read from another thread while Start runs.
	/// </summary>
	public interface IProcess
	{
		IEvent progress {get;}
		string processName {get;}
		string GroupProcessName {get;}
		Session session {get; set;}

		void PreProcess();
		void Start();
		void PostProcess();
		void Cancel();
	}
}
