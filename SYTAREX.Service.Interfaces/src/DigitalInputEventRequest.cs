/*
 * Data contract for a digital input event: the event kind, the input id, its on/off state, a
 * defect flag and the time it happened.
 */
using static SYTAREX.Domain.DI;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DigitalInputEventRequest
    {
        [DataMember]
        public DigitalInputEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsOn { get; set; }
        [DataMember]
        public bool IsDefective { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
    }
}
