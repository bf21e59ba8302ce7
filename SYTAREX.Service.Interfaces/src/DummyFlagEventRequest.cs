/*
 * Data contract for a dummy flag event: the event kind, the flag id, whether it is on, and when.
 */
using static SYTAREX.Domain.DummyFlag;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DummyFlagEventRequest
    {
        [DataMember]
        public DummyFlagEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsOn{ get; set; }
        [DataMember]
        public DateTime Time { get; set; }
    }
}
