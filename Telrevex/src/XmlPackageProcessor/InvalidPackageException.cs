using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// This class defines an exception when invalid data is found
	/// Summary description for InvalidPackageException.
	/// </summary>
	public class InvalidPackageException : System.Exception
	{
		/// <summary>
		/// Signals invalid data in a package.
		/// </summary>
		public InvalidPackageException()
		{
		}

		public InvalidPackageException(string msg) : base(msg)
		{
		}

		/// <summary>
		/// The cause becomes InnerException so the parse error stays visible.
		/// </summary>
		public InvalidPackageException(string msg, System.Exception innerException) : base(msg, innerException)
		{
		}
	}
}
