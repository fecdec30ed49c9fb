/*
 * Writes log messages as events through an event provider identified by a fixed GUID. The
 * constructor builds five event descriptors once, and the provider is created when the object is
 * created. Each public method sends its string as the single payload of its matching descriptor.
 * Each returns the result of the provider write.
 */
namespace Velnelix.Log
{

    using System;
    using System.Diagnostics.Eventing;

    public class EvritraZalneRiaUpdateRetriever
    {
        /// <summary>
        /// These fields are not readonly because WriteEvent takes the descriptor by ref.
        /// </summary>
        private EventDescriptor Evt_Exception;
        private EventDescriptor Evt_Warning;
        private EventDescriptor Evt_AuditSucess;
        private EventDescriptor Evt_AuditFailed;
        private EventDescriptor Evt_Information;
        private EventProviderVersionTwo m_provider = new EventProviderVersionTwo(new Guid("762308dc-83d1-4d18-8798-ab6fee39cbff"));

        public EvritraZalneRiaUpdateRetriever()
        {
            // The arguments are id, version, channel, level, opcode, task and keywords. Exception
            // uses id 1 at level 1, and Warning uses id 3 at level 3.
            this.Evt_Exception = new EventDescriptor(1, 0, 0x10, 1, 0, 0, unchecked((long)0x8000000000000000));
            this.Evt_Warning = new EventDescriptor(3, 0, 0x10, 3, 0, 0, unchecked((long)0x8000000000000000));
            // Event verbose/Informational(4) Event text: {0} UnicodeString
            this.Evt_AuditSucess = new EventDescriptor(4, 0, 0x10, 4, 0, 0, unchecked((long)0x8000000000000000));
            // Event verbose/Informational(4) Event text: {0} UnicodeString
            this.Evt_AuditFailed = new EventDescriptor(5, 0, 0x10, 4, 0, 0, unchecked((long)0x8000000000000000));
            // Event verbose/Informational(4) Event text: {0} UnicodeString
            this.Evt_Information = new EventDescriptor(6, 0, 0x11, 4, 0, 0, 0x4000000000000000L);
        }

        public bool EventWriteEvt_Exception(string Prop_UnicodeString)
        {
            // WriteEvent returns false when the event could not be written, and this method passes
            // that result on unchanged.
            return this.m_provider.WriteEvent(ref this.Evt_Exception, Prop_UnicodeString);
        }

        public bool EventWriteEvt_Warning(string Prop_UnicodeString)
        {
            return this.m_provider.WriteEvent(ref this.Evt_Warning, Prop_UnicodeString);
        }

        public bool EventWriteEvt_AuditSucess(string Prop_UnicodeString)
        {
            return this.m_provider.WriteEvent(ref this.Evt_AuditSucess, Prop_UnicodeString);
        }

        public bool EventWriteEvt_AuditFailed(string Prop_UnicodeString)
        {
            return this.m_provider.WriteEvent(ref this.Evt_AuditFailed, Prop_UnicodeString);
        }

        public bool EventWriteEvt_Information(string Prop_UnicodeString)
        {
            return this.m_provider.WriteEvent(ref this.Evt_Information, Prop_UnicodeString);
        }
    }

    /// <summary>
    /// Adds nothing to the base provider except forwarding the GUID to the base constructor.
    /// </summary>
    internal class EventProviderVersionTwo : EventProvider
    {
        internal EventProviderVersionTwo(Guid id) : base(id) { }

        /// <summary>
        /// The struct uses an explicit 16-byte layout: a 64-bit pointer at offset 0, a 32-bit size
        /// at offset 8 and a 32-bit reserved value at offset 12.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 16)]
        private struct EventData
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            internal UInt64 DataPointer;
            [System.Runtime.InteropServices.FieldOffset(8)]
            internal UInt32 Size;
            [System.Runtime.InteropServices.FieldOffset(12)]
            internal Int32 Reserved; //  Reserved for internal use 
        }
    }
}
