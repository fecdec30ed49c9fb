namespace Velnelix.Engine.Event
{
	/// <summary>
	/// The progress of a process: its percent (0 to 100) and the names of the process and its
	/// group.
	/// </summary>
	public interface IEvent
	{
		int Progress {get; set;}
		string ProcessName {get; set;}
		string GroupProcessName {get; set;}
	}
}
