using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using static SYTAREX.Domain.MainLine;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Event report from a main line. It carries no field unit id, so the sender must be resolved
    /// from Id.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MainLineEventRequest
    {
        /// <summary>
        /// The Event id
        /// </summary>
        [DataMember]
        public MainLineEvent EventType { get; set; }

        /// <summary>
        /// The Id of message sene by unit
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The time of the command
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        /// <summary>
        /// Meter type (water or fert)
        /// </summary>
        [DataMember]
        public IccEntityType MeterType { get; set; }
    }
}
