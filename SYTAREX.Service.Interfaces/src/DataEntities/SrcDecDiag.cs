/*
 * Diagnostic readings for a source decoder: leak, temperature and voltage as floats, stamped with
 * the time of the last update.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [DataContract]
    public class SrcDecDiag
    {
        [DataMember]
        public float Leak { get; set; }

        [DataMember]
        public float Temperature { get; set; }

        [DataMember]
        public float Voltage { get; set; }

        [DataMember]
        public DateTime LastUpdate { get; set; }
    }
}
