/*
 * Logging contract whose levels rise with severity, from Finest = 1 to Severe = 6; callers can
 * check IsLoggeable before logging.
 */
namespace Telrevex.Util.Log
{
  public interface ILogger
  {
    void LogHead(string loghead);
    void Log(Level level, string msg);
    void Log(Level level, string msg, System.Exception ex);
    bool IsLoggeable(Level level);
  }
  public enum Level { Severe = 6, Warning = 5, Info = 4, Fine = 3, Finer = 2, Finest = 1 }
}
