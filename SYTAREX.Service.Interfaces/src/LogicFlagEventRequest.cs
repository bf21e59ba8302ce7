/*
 * Data contract for a logic flag event: the event kind, the flag id, whether it is on, and the
 * time.
 */
using static SYTAREX.Domain.LogicFlag;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class LogicFlagEventRequest
    {
        [DataMember]
        public LogicFlagEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsOn { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
    }
}
