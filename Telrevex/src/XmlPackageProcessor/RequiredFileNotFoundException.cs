using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This class defines an exception when the required file is not found
	/// Summary description for RequiredFileNotFoundException.
	/// </summary>
	public class RequiredFileNotFoundException : System.Exception
	{
		/// <summary>
		/// Signals that a file the package needs was not found.
		/// </summary>
		public RequiredFileNotFoundException()
		{
		}

		public RequiredFileNotFoundException(string msg) : base(msg)
		{
		}

		/// <summary>
		/// The innerException argument can carry the original file-system error.
		/// </summary>
		public RequiredFileNotFoundException(string msg, System.Exception innerException) : base(msg, innerException)
		{
		}
	}
}
