using System;

namespace Velnelix.Engine.Event
{
	/// <summary>
	/// Represents an export process event
	/// </summary>
	public class ExportProcessEvent : AbstractEvent
	{
	    /// <summary>
	    /// Together with ExportedUpdateNumber this gives the export position, for example 3 of 10.
	    /// </summary>
	    public int TotalUpdateNumber { get; set; }

	    public int ExportedUpdateNumber { get; set; }

	    public String CurrentUpdateDescription { get; set; }

	    
		public ExportProcessEvent ()
		{}
	}
}
