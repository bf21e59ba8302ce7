/*
 * Data contract for a digital output reject: the reject kind, the output id, where the output
 * sits, the time and an int value.
 */
using static SYTAREX.Domain.DOValve;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DigitalOutputRejectRequest
    {
        [DataMember]
        public DigitalOutputReject RejectType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsInMainLine { get; set; }
        [DataMember]
        public bool IsInFertPump { get; set; }
        /// <summary>
        /// One int holds the id of either a main line or a fert pump; only the two flags above say
        /// which, and this class does not require exactly one of them to be set.
        /// </summary>
        [DataMember]
        public int MainLineOrFertPumpId { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        [DataMember]
        public int Value { get; set; }
    }
}
