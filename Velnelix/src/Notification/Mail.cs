namespace Velnelix.Notification
{

    /// <summary>
    ///   Capsulates sending notification via e-mail.
    /// </summary>
    public class Mail : IMail
    {
        #region Constructor

        /// <summary>
        ///   Initializes a new instance of the <see cref = "Mail" /> class.
        /// </summary>
        public Mail()
        {
        }

        #endregion

        #region IMail Members

        /// <summary>
        ///   Sends the notification.
        /// </summary>
        public void Send(string subject, string body)
        {
            try
            {
                Telrevex.Notification.Mail nm = new Telrevex.Notification.Mail();
                nm.Send(sm.AdminEmailAddress, sm.AdminEmailFrom, sm.AdminEmailCc, sm.AdminEmailBcc, subject, body, sm.AdminEmailUser,
                        sm.AdminEmailPassword, sm.AdminSMTPServer, sm.SmtpServerPort, sm.SmtpUseSsl);
            }
            catch (System.Exception ex)
            {
                // Logged before rethrowing, so the failure is recorded even if the caller swallows
                // the exception.
                tl.Error("An error occured while trying to send the email.", ex);
                // Every failure, whatever its type, reaches the caller as MailNotSentException,
                // with the original exception kept as the inner one.
                throw new Telrevex.Notification.MailNotSentException("An error occured when trying to send the email.", ex);
            }
        }

        #endregion

        #region Singleton member

        /// <summary>
        ///   Current instance.
        /// </summary>
        private static Mail instance = null;

        /// <summary>
        ///   Gets the current instance.
        /// </summary>
        /// <value>The instance.</value>
        public static Mail Instance
        {
            get
            {
                // Created on first access, then reused for the rest of the program.
                if (instance == null)
                {
                    instance = new Mail();
                }
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Logger and settings are captured once, when the instance is built.
        /// </summary>
        private Telrevex.Log.ILogger tl = Velnelix.Log.LogManager.Logger;
        private Velnelix.SettingsManager.SettingsManager sm = Velnelix.SettingsManager.SettingsManager.Instance;
    }
}
