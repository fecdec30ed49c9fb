using System;

namespace Telrevex.Helpcenter.Quest {

	/// <summary>
	/// This exception is raised when the SmartFileManager client tries to access a resource via HTTPS and the
	/// certificate of the ServerCertificate is invalid.
	/// </summary>
	public class InvalidCertificateException : Exception {
		/// <summary>
		/// Standard constructors only; the certificate is not kept, so put any details in the
		/// message.
		/// </summary>
		public InvalidCertificateException() : base() {}
		public InvalidCertificateException(string message) : base(message) {}
		public InvalidCertificateException(string message, Exception cause) : base(message, cause) {}
	}
}
