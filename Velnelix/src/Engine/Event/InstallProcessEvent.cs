using System;

namespace Velnelix.Engine.Event
{
	/// <summary>
	/// Represents an install process event
	/// </summary>
	public class InstallProcessEvent:AbstractEvent
	{
		/// <summary>
		/// The progress counters are not checked against each other. Nothing ensures the current
		/// value stays at or below the total.
		/// </summary>
		private int currentUpdateInstalled;
		private int totalUpdatesToInstall;
		private String currentDescriptionInstalling;

		public InstallProcessEvent ()
		{
		}
		//counter of updates already installed
		public int CurrentUpdateInstalled
		{
			set
			{
				currentUpdateInstalled = value;
			}
			get
			{
				return currentUpdateInstalled;
			}
		}
		//total of updates being installed
		public int TotalUpdatesToInstall
		{
			set
			{
				totalUpdatesToInstall = value;
			}
			get
			{
				return totalUpdatesToInstall;
			}	
		}
		//description of update being installed
		public String CurrentDescriptionInstalling
		{
			set
			{
				currentDescriptionInstalling = value;
			}
			get
			{
				return currentDescriptionInstalling;
			}
		}
	}
}
