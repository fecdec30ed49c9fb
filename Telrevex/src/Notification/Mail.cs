/*
 * Sends one plain-text, high-priority message through System.Web.Mail. Authentication, port and
 * SSL are set as CDO configuration fields taken from string arguments, where an empty string means
 * not set. Any send failure is rethrown as MailNotSentException with the original exception
 * inside.
 */
using System;
using System.Web.Mail;

namespace Telrevex.Notification
{
	public class Mail : IMail
	{
		private const String NO_CREDENTIALS = "0";
		private const String CREDENTIALS = "1";

		public Mail() { }

		/// <summary>
		/// 
		/// </summary>
		/// <param name="to"></param>
		/// <param name="from"></param>
		/// <param name="cc"></param>
		/// <param name="bcc"></param>
		/// <param name="subject"></param>
		/// <param name="body"></param>
		/// <param name="username"></param>
		/// <param name="password"></param>
		/// <param name="smtpServer"></param>
		/// <param name="smtpPort"></param>
		/// <param name="smtpSSL"></param>
        public void Send(String to, String from, String cc, String bcc, String subject, String body,
			String username, String password, String smtpServer, String smtpPort, String smtpSSL)
		{
            // Construct message info
			MailMessage msg = new MailMessage();
			msg.To = to;
            // An empty sender falls back to the recipient address. The from, username, password,
            // smtpPort and smtpSSL arguments must be non-null, because Equals or ToString is
            // called on them.
            if (!from.Equals(""))
            {
                msg.From = from;
            }
            else
            {
                msg.From = to;
            }
			
			msg.Cc = cc;
			msg.Bcc = bcc;
			msg.Subject = subject;
			msg.Body = body;
			msg.BodyFormat = MailFormat.Text; 
			msg.Priority = MailPriority.High;
            

			// Update options
			if(username.Equals("") || password.Equals(""))
			{
				// If either credential is empty, authentication is turned off and neither
				// credential is added to the message.
				msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", NO_CREDENTIALS );
			}
			else
			{
				msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", CREDENTIALS );
				msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", username );
				msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", password ); 
			}

			// Port and SSL fields are added only when given; otherwise the transport's defaults
			// apply.
			if(!smtpPort.Equals(""))
			{
				msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", smtpPort);
			}

			if(!smtpSSL.ToString().Equals(""))
			{
				msg.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpusessl", smtpSSL.ToString()); 
			}

			// Send message
			try
			{
				// SmtpServer is a static setting shared by every SmtpMail send in the process, so
				// it is assigned immediately before this send.
				SmtpMail.SmtpServer = smtpServer;
				SmtpMail.Send(msg);
			}
			catch(Exception e)
			{
				throw new MailNotSentException("Email Notification - An error occurred and the email couldn't be sent", e);
			}
		}
	}
}
