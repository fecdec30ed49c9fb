// Stand-in for System.Diagnostics.Eventing.Reader.EventLogConfiguration and EventLogMode
// (System.Core), which Mono lacks. On Windows they set up one channel of the event log service.
// Here every channel of the provider lands in the one log file of EventProvider.cs, so SaveChanges
// hands the channel's settings to it: whether it records, the largest size of the file and what
// happens when the file is full.
namespace System.Diagnostics.Eventing.Reader
{
    public enum EventLogMode
    {
        Circular = 0,
        AutoBackup = 1,
        Retain = 2
    }

    public class EventLogConfiguration
    {
        private string logName;
        private bool isEnabled = true;
        private EventLogMode logMode = EventLogMode.Circular;
        private long maximumSizeInBytes = 1052672;

        public EventLogConfiguration(string logName)
        {
            if (logName == null)
            {
                throw new ArgumentNullException("logName");
            }
            this.logName = logName;
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        public EventLogMode LogMode
        {
            get { return this.logMode; }
            set { this.logMode = value; }
        }

        public long MaximumSizeInBytes
        {
            get { return this.maximumSizeInBytes; }
            set { this.maximumSizeInBytes = value; }
        }

        public void SaveChanges()
        {
            EventProvider.Configure(this.logName, this.isEnabled, this.logMode, this.maximumSizeInBytes);
        }
    }
}
