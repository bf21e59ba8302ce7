using System;
using System.Runtime.Serialization;
using static SYTAREX.Domain.MeterDI;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Water meter event report. Flow is a ushort (0 to 65535) and Accumulator a uint (0 to
    /// 4294967295), so values beyond these ranges cannot be carried and must be scaled by the
    /// sender.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MeterDIEventRequest
    {
        /// <summary>
        /// The Event id
        /// </summary>
        [DataMember]
        public MeterDIEvent EventType { get; set; }

        /// <summary>
        /// The Id of message sene by unit
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// True in case of defective alarm
        /// </summary>
        [DataMember]
        public bool IsDefective { get; set; }

        /// <summary>
        /// The time of the command
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        /// <summary>
        /// The Flow
        /// </summary>
        [DataMember]
        public ushort Flow { get; set; }

        /// <summary>
        /// The Accumulator
        /// </summary>
        [DataMember]
        public uint Accumulator { get; set; }
    }
}
