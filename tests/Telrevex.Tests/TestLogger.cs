using System;
using System.Collections.Generic;

namespace UpdateRetriever.Tests
{
    /// <summary>The logger the library's classes are handed; it keeps the errors, so a failure tells why.</summary>
    internal class TestLogger : Telrevex.Log.ILogger
    {
        public readonly List<string> Errors = new List<string>();

        public void Error(string message, Exception exception) { Errors.Add(message + ": " + exception); }
        public void Warning(string message) { }
        public void Information(string message) { }
        public void SuccessAudit(string message) { }
        public void FailureAudit(string message) { }
    }
}
