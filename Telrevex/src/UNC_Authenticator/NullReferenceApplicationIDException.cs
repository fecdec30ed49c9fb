/*
 * Exception with the three standard constructors, each forwarding its message and optional inner
 * exception to Exception.
 */
using System;

namespace Telrevex.UNC_Authenticator
{
	public class NullReferenceApplicationIDException:Exception
	{
		public NullReferenceApplicationIDException()
		{
		}

		public NullReferenceApplicationIDException(string str):base(str)
		{
		}

		public NullReferenceApplicationIDException(string str, Exception exc): base(str, exc)
		{
		}
	}
}
