/*
 * Data contract for a fert pump event: the event kind, the pump id, the time, whether the pump is
 * in use, and a program id.
 */
using static SYTAREX.Domain.FertPump;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FertPumpEventRequest
    {
        [DataMember]
        public FertPumpEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        [DataMember]
        public bool IsInUse { get; set; }
        [DataMember]
        public int ProgramId { get; set; }
    }
}
