using System;
using System.Diagnostics;
using System.Text;
using Telrevex.Log;

namespace Velnelix.Log
{
    /// <summary>
    /// Writes each message as one entry of the Windows event log through EventRepository, with
    /// the entry type of its kind.
    /// </summary>
    class EventLogger : ILogger
    {
        EventRepository repository;

        public EventLogger()
        {
        }

        public void Error(string message, Exception exception)
        {
            StringBuilder osb = new StringBuilder();

            // Same layout as TraceLogger: the message, a blank line, then the exception text.
            osb.AppendLine(message).AppendLine();
            if (exception != null)
            {
                osb.AppendLine(exception.ToString());
            }

            Log(osb.ToString(), EventLogEntryType.Error);
        }

        public void Warning(string message)
        {
            Log(message, EventLogEntryType.Warning);
        }

        public void Information(string message)
        {
            Log(message, EventLogEntryType.Information);
        }

        public void SuccessAudit(string message)
        {
            Log(message, EventLogEntryType.SuccessAudit);
        }

        public void FailureAudit(string message)
        {
            Log(message, EventLogEntryType.FailureAudit);
        }

        /// <summary>
        /// The repository is built on first use, and again after a failed attempt: on the first
        /// run its constructor creates the event source and throws, and the source is usable on a
        /// later attempt. Until then, or when the entry cannot be written, the message is lost,
        /// since a logger must not fail its caller.
        /// </summary>
        private void Log(string message, EventLogEntryType type)
        {
            try
            {
                if (repository == null)
                {
                    repository = new EventRepository();
                }
                repository.Log(message, type);
            }
            catch
            {
            }
        }
    }
}
