/*
 * Contract to connect to a named share and later disconnect, which takes no share argument.
 */
namespace Telrevex.UNC_Authenticator
{
  public interface IUncAuthenticator
  {
    void Connect(string share);
    void Disconnect();
  }
}
