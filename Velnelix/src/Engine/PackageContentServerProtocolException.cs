/*
 * An exception type whose three constructors pass an optional message and inner exception
 * unchanged to the base Exception.
 */
using System;

namespace Velnelix.Engine
{
	public class PackageContentServerProtocolException : Exception
	{
		public PackageContentServerProtocolException ()
		{
		}

		public PackageContentServerProtocolException (string msg)
			: base (msg)
		{
		}

		/// <summary>
		/// Keeps the causing exception as InnerException, so its details stay reachable when this
		/// type is thrown instead.
		/// </summary>
		public PackageContentServerProtocolException (string msg, Exception inner)
			: base (msg, inner)
		{
		}
	}
}
