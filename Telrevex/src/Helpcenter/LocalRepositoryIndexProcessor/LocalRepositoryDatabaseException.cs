using System;

namespace Telrevex.Helpcenter.LocalRepositoryIndexProcessor {
	
	/// <summary>
	/// This exception is raised when an error occurrs processing a local index. This exception encapsules
	/// exceptions generated from the XML parsing or database access carried on by the Repository.
	/// </summary>
	public class LocalRepositoryDatabaseException : ApplicationException {
		/// <summary>
		/// Pass the parser or database error as the cause, so that its stack trace is kept.
		/// </summary>
		public LocalRepositoryDatabaseException():base() {}
		public LocalRepositoryDatabaseException(String message):base(message) {}
		public LocalRepositoryDatabaseException(String message, Exception cause):base(message,cause) {}
	}
}
