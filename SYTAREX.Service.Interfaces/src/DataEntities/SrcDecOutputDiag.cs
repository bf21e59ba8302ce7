/*
 * Diagnostic readings for one decoder output. Every reading is nullable, so a missing measurement
 * travels as null rather than zero, while the non-nullable LastUpdate always holds a value.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [DataContract]
    public class SrcDecOutputDiag
    {
        [DataMember]
        public bool? CoilStatus { get; set; }

        [DataMember]
        public float? Induction { get; set; }

        [DataMember]
        public float? Resistance { get; set; }

        [DataMember]
        public float? InrushVolts { get; set; }

        [DataMember]
        public int? InrushTime { get; set; }

        [DataMember]
        public float? HoldVolts { get; set; }

        [DataMember]
        public DateTime LastUpdate { get; set; }
    }
}
