using System;
using System.Security.Principal;

namespace Telrevex.Util
{
	/// <summary>
	/// Facts about the user and the operating system that the scheduler code branches on.
	/// </summary>
	public class EnvironmentUtilities
	{
		private EnvironmentUtilities() { }

		/// <summary>
		/// true when the process runs with administrator rights
		/// </summary>
		public static bool IsAdministrator
		{
			get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
		}

		/// <summary>
		/// true on Windows Vista or later
		/// </summary>
		public static bool IsWindowsVista
		{
			get { return Environment.OSVersion.Version.Major >= 6; }
		}
	}
}
