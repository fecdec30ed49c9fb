// Stand-in for System.Diagnostics.Eventing.EventDescriptor (System.Core), which Mono lacks.
// It names one kind of event of an ETW provider: its id, version, channel, level, opcode, task
// and keywords. The log file of EventProvider.cs records the id and the level; the other parts
// steer ETW sessions and channels, which the file does not have, so they are not kept.
namespace System.Diagnostics.Eventing
{
    public struct EventDescriptor
    {
        private int id;
        private byte level;

        public EventDescriptor(int id, byte version, byte channel, byte level, byte opcode, int task, long keywords)
        {
            this.id = id;
            this.level = level;
        }

        public int EventId
        {
            get { return this.id; }
        }

        public byte Level
        {
            get { return this.level; }
        }
    }
}
