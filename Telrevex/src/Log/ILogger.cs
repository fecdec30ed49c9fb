using System;

namespace Telrevex.Log
{
  /// <summary>
  /// Not the same as Telrevex.Util.Log.ILogger; GenerateDownloader uses this one.
  /// </summary>
  public interface ILogger
  {
    void Error(string message, Exception exception);
    void Warning(string message);
    void Information(string message);
    void SuccessAudit(string message);
    void FailureAudit(string message);
    
  }
}
