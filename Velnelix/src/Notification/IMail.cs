namespace Velnelix.Notification
{
    /// <summary>
    ///   Sends a notification to the administrator named in the settings.
    /// </summary>
    public interface IMail
    {
        /// <summary>
        ///   Sends the notification.
        /// </summary>
        void Send(string subject, string body);
    }
}
