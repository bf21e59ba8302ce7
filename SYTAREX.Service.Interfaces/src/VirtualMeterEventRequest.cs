/*
 * Defines a single virtual meter event message made of a VirtualMeterEvent kind, an id, a time, a
 * flow and an accumulator. It has no base class, so it carries no RequestBase members.
 */
namespace SYTAREX.Service.Interfaces {
    using SYTAREX.Domain;
    using static SYTAREX.Domain.VirtualMeter;
    using System;
    using System.Runtime.Serialization;
    [DataContract]
    [Serializable]
    public class VirtualMeterEventRequest {
        [DataMember]
        public VirtualMeterEvent EventType { get; set; }

        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// If the sender omits Time, it arrives as default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        /// <summary>
        /// Flow is UInt16 and Accumulator is UInt32, so they span 0 to 65535 and 0 to 4294967295.
        /// </summary>
        [DataMember]
        public UInt16 Flow { get; set; }

        [DataMember]
        public UInt32 Accumulator { get; set; }
    }
}
