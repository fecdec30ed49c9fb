using System;

namespace Telrevex.Helpcenter.Quest
{
	/// <summary>
	/// Thrown when the system found that the catalog is not available to use.
	/// </summary>
	public class CatalogErrorException : System.Exception
	{
		/// <summary>
		/// Signals that the catalog cannot be used.
		/// </summary>
		public CatalogErrorException()
		{
		}

		public CatalogErrorException(  String message ) : base( message )
		{
		}

		/// <summary>
		/// The cause becomes InnerException, so its stack trace is kept.
		/// </summary>
		public CatalogErrorException( String message, System.Exception cause ) : base( message, cause )
		{
		}
	}
}
