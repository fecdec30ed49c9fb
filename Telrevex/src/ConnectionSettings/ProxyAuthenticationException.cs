/*
 * Application exception type with the three usual constructors, raised when proxy authentication
 * fails.
 */
using System;

namespace Telrevex.ConnectionSettings {
	public class ProxyAuthenticationException : ApplicationException {
		public ProxyAuthenticationException() : base() {}
		public ProxyAuthenticationException(String str) : base(str) {}
		public ProxyAuthenticationException(String str, Exception exc) : base(str, exc) {}
	}
}
