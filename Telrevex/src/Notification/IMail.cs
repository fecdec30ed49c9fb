/*
 * Contract for sending one mail, where every field, including the SMTP port and SSL flag, is a
 * string.
 */
namespace Telrevex.Notification
{
  public interface IMail
  {
    void Send(string to, string from, string cc, string bcc, string subject, string body, string username, string password, string smtpServer, string smtpPort, string smtpSSL);
  }
}
