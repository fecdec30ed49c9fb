/*
 * Provides one process-wide logger, chosen by the Windows major version on first use and reused
 * afterwards. Version 4 is rejected with an exception, version 5 gets an EventLogger, and any
 * other version gets a TraceLogger. A TraceLogger first applies the enable flag, log mode and
 * maximum size from settings to its two event log channels. It then writes each level through the
 * matching provider method.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Text;
using Telrevex.Log;
using Velnelix.SettingsManager;

namespace Velnelix.Log
{
    /// <summary>
    /// Writes through the EvritraZalneRiaUpdateRetriever provider and, on construction, pushes
    /// enable state, mode and size from settings onto both event log channels.
    /// </summary>
    class TraceLogger : ILogger
    {
        const string ADMIN_LOG_NAME = "Evritra-ZalneRia-UpdateRetriever/Admin";
        const string OP_LOG_NAME = "Evritra-ZalneRia-UpdateRetriever/Operational";

        EvritraZalneRiaUpdateRetriever provider;
        public TraceLogger()
        {
            provider = new EvritraZalneRiaUpdateRetriever();

            try
            {
                // Both channels get the same settings. IsEnabled is true only when the setting
                // equals "Yes".
                EventLogConfiguration adminConfig = new EventLogConfiguration(ADMIN_LOG_NAME);
                adminConfig.IsEnabled = (SettingsManager.SettingsManager.IsEnabled.Equals("Yes")) ? true : false;

                try
                {
                    // The mode name is matched ignoring case. A name that does not parse falls
                    // back to Circular.
                    adminConfig.LogMode = (EventLogMode)Enum.Parse(typeof(EventLogMode),
                        SettingsManager.SettingsManager.LogMode, true);
                }
                catch
                {
                    adminConfig.LogMode = EventLogMode.Circular;
                }

                try
                {
                    // A size that does not parse as a 64-bit integer falls back to 1052672 bytes.
                    adminConfig.MaximumSizeInBytes = (long)Int64.Parse(SettingsManager.SettingsManager.MaximumSizeInBytes);
                }
                catch (Exception)
                {
                    adminConfig.MaximumSizeInBytes = (long)1052672;
                }

                // If anything in this block throws, for example opening a channel or saving its
                // configuration, the outer catch swallows it. Any later steps, such as configuring
                // the operational channel, are skipped, but construction still succeeds because
                // the provider was created before the try.
                adminConfig.SaveChanges();


                EventLogConfiguration operConfig = new EventLogConfiguration(OP_LOG_NAME);
                operConfig.IsEnabled = (SettingsManager.SettingsManager.IsEnabled.Equals("Yes")) ? true : false;

                try
                {
                    operConfig.LogMode = (EventLogMode)Enum.Parse(typeof(EventLogMode),
                        SettingsManager.SettingsManager.LogMode, true);
                }
                catch
                {
                    operConfig.LogMode = EventLogMode.Circular;
                }

                try
                {
                    operConfig.MaximumSizeInBytes = (long)Int64.Parse(SettingsManager.SettingsManager.MaximumSizeInBytes);
                }
                catch (Exception)
                {
                    operConfig.MaximumSizeInBytes = (long)1052672;
                }

                operConfig.SaveChanges();
            }
            catch
            {
            }
        }


        public void Error(string message, Exception exception)
        {

            StringBuilder osb = new StringBuilder();

            // The text is the message and a blank line, followed by the exception text when one is
            // given. With a null exception only the message and line breaks are written.
            osb.AppendLine(message).AppendLine();
            if (exception != null)
            {
                osb.AppendLine(exception.ToString());
            }

            provider.EventWriteEvt_Exception(osb.ToString());
        }

        public void Warning(string message)
        {
            provider.EventWriteEvt_Warning(message);
        }

        public void Information(string message)
        {
            provider.EventWriteEvt_Information(message);
        }

        public void SuccessAudit(string message)
        {
            provider.EventWriteEvt_AuditSucess(message);
        }

        public void FailureAudit(string message)
        {
            provider.EventWriteEvt_AuditFailed(message);
        }
    }
    
    public class LogManager
    {
        private static ILogger logger;
        public static ILogger Logger
        {
            get
            {
                // Created on first access and kept in the static field for later calls.
                return logger ?? (logger = GetLoggerByOsMajorVersion());
            }
        }

        private static ILogger GetLoggerByOsMajorVersion()
        {
            // The version 4 exception propagates out of the Logger getter. Because nothing is
            // stored in that case, every later access throws again.
            switch (Environment.OSVersion.Version.Major)
            {
                case 4:
                    throw new ArgumentException("Windows with major version is 4 is not supported.");
                case 5:
                    return new EventLogger();
                default:
                    return new TraceLogger();
            }
        }
    }
}
