/*
 * Data contract for a field unit event: the event kind, the unit id, its on and defect state, the
 * time, three version numbers and one general-purpose int.
 */
using static SYTAREX.Domain.FieldUnit;
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FieldUnitEventRequest
    {
        [DataMember]
        public FieldUnitEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsOn { get; set; }
        [DataMember]
        public bool IsDefective { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        /// <summary>
        /// The version fields are decimal, so a value such as 1.2 is stored exactly rather than as
        /// a binary approximation.
        /// </summary>
        [DataMember]
        public decimal SystemVersion { get; set; }
        [DataMember]
        public decimal ApplVersion { get; set; }
        [DataMember]
        public decimal CDataVersion { get; set; }
        [DataMember]
        public int IntData { get; set; }
    }
}
