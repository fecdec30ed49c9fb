using System;

namespace Telrevex.Helpcenter.Quest {
	/// <summary>
	/// This exception is raised when no resultes are found for a given query.
	/// </summary>
	public class NoResultsFoundException : Exception {
		/// <summary>
		/// Standard constructors only; carries nothing beyond the message and cause.
		/// </summary>
		public NoResultsFoundException() : base() {}
		public NoResultsFoundException(string message) : base(message) {}
		public NoResultsFoundException(string message, Exception cause) : base(message, cause) {}
	}
}
