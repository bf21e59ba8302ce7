/*
 * Data contract that holds three flags choosing which alarm kinds to clear, plus a field unit id
 * and a domain id. All five members are serialized.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ConditionProgramClearAlarms
    {
        [DataMember]
        public bool ClearProgramAlarms { get; set; }
        [DataMember]
        public bool ClearMainLineAlarms { get; set; }
        [DataMember]
        public bool ClearFertPumpsAlarms { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]
        public int DomainId { get; set; }

    }
}
