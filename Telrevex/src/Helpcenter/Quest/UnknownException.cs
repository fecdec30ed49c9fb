using System;

namespace Telrevex.Helpcenter.Quest
{
	/// <summary>
	/// Thrown when the System is error and can not work.
	/// </summary>
	public class UnknownException : System.Exception
	{
		/// <summary>
		/// Signals a general system failure.
		/// </summary>
		public UnknownException()
		{
		}

		public UnknownException( String message ) : base( message )
		{
		}

		/// <summary>
		/// The cause becomes InnerException, so the original error stays visible.
		/// </summary>
		public UnknownException( String message, System.Exception cause ) : base( message, cause )
		{
		}
	}
}
