using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using static SYTAREX.Domain.SensorDI;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object to report a SensorDI event
    /// </summary>
    [Serializable]
    [DataContract]
    public class SensorDIEventRequest
    {

        /// <summary>
        /// EventType
        /// </summary>
        [DataMember]
        public SensorDIEvent EventType { get; set; }

        /// <summary>
        /// SensorDI Id
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Flag for MALFUNCTION Type of event
        /// </summary>
        [DataMember]
        public bool IsDefective { get; set; }

        /// <summary>
        /// Event timemark
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        /// <summary>
        /// Flow value for event
        /// </summary>
        [DataMember]
        public ushort Flow { get; set; }

        /// <summary>
        /// Accumulator value for event
        /// </summary>
        [DataMember]
        public uint Accumulator { get; set; }
    }
}
