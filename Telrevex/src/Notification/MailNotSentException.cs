/*
 * Exception carrying an optional message and inner cause, with the three standard constructors
 * passing straight to Exception.
 */
using System;

namespace Telrevex.Notification
{
	public class MailNotSentException:Exception
	{
		public MailNotSentException()
		{
		}

		public MailNotSentException(string message): base(message)
		{
		}

		public MailNotSentException(string message, Exception innerException): base(message, innerException)
		{
		}
	}
}
