/*
 * Contract that runs a command with an argument string and returns an integer.
 */
using Telrevex.Log;


namespace Telrevex.UNC_Authenticator
{
 public interface IWindowsServiceCommandExecutor
  {
    int ExecuteCommand(string cmd, string args);
  }
}
