using System;

namespace Telrevex.Helpcenter.Quest {
	
	/// <summary>
	/// This exception is raised when an HTTP retrive gets a 302 response. When recieving a 302 response the new location
	/// is informed to SmartFileManager clients.
	/// </summary>
	public class MovedTemporarilyException:Exception {
		/// <summary>
		/// The new location for a retry; null unless it is set.
		/// </summary>
		private string url;

		public MovedTemporarilyException() : base() {}
		public MovedTemporarilyException(string message) : base(message) {}
		public MovedTemporarilyException(string message, Exception cause) : base(message, cause) {}
		public string Url {
			set { url = value; }
			get { return url; }
		}
	}
}
