/*
 * Data contract for one data logger event: the event kind, the logger and field unit ids, a
 * timestamp, a reading and the entity type of the source.
 */
using static SYTAREX.Domain.DataLogger;
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DataLoggerEventRequest
    {
        [DataMember]
        public DataLoggerEvent EventType { get; set; }
        [DataMember]
        public int             Id { get; set; }
        [DataMember]
        public int             FieldUnitId { get; set; }
        [DataMember]
        public DateTime        Time { get; set; }
        /// <summary>
        /// Held as float, so copying it into the double Data of DataLoggerData widens it without
        /// loss.
        /// </summary>
        [DataMember]
        public float           Value { get; set; }
        [DataMember]
        public IccEntityType Type { get; set; }
    }
}
