using System;

namespace Telrevex.Nls
{
	/// <summary>
	/// ResourceNotLoadedException 
	/// </summary>
	public class ResourceNotLoadedException:Exception
	{

		/// <summary>
		/// ResourceNotLoadedEx constructor default
		/// </summary>
		public ResourceNotLoadedException()
		{}

		/// <summary>
		/// ResourceNotLoadedException constructor
		/// </summary>
		/// <param name="msg">msg</param>
		public ResourceNotLoadedException( string msg) : base( msg )
		{}

		
		/// <summary>
		/// ResourceNotLoadedException constructor
		/// </summary>
		/// <param name="msg">msg</param>
		/// <param name="inner">related</param>
		public ResourceNotLoadedException( string msg, Exception inner) : base( msg , inner )
		{}

	}

	/// <summary>
	/// Like ResourceNotLoadedException, this carries no state of its own. Its constructors only
	/// pass the message and inner exception to Exception.
	/// </summary>
	public class LanguageNotFoundException:Exception
	{

		/// <summary>
		/// constructor
		/// </summary>
		public LanguageNotFoundException()
		{}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="msg">msg</param>
		public LanguageNotFoundException( string msg) : base( msg )
		{}

		
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="msg">msg</param>
		/// <param name="inner">related</param>
		public LanguageNotFoundException( string msg, Exception inner) : base( msg , inner )
		{}

	}
}
