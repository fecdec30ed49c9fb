/*
 * Application exception type with the three usual constructors, raised when proxy authentication
 * is canceled.
 */
using System;

namespace Telrevex.ConnectionSettings {
	public class ProxyAuthenticationCanceledException : ApplicationException {
		public ProxyAuthenticationCanceledException() : base() {}
		public ProxyAuthenticationCanceledException(String str) : base(str) {}
		public ProxyAuthenticationCanceledException(String str, Exception exc) : base(str, exc) {}
	}
}
