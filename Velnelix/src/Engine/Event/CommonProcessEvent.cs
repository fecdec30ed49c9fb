namespace Velnelix.Engine.Event
{
	/// <summary>
	/// ProcessEvent
	/// </summary>
	public class CommonProcessEvent : AbstractEvent
	{
		/// <summary>
		/// CommonProcessEvent Constructor
		/// </summary>
		public CommonProcessEvent ()
		{
		}
	}
}
