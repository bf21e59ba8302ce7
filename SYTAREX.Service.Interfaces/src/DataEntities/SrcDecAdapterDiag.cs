/*
 * Diagnostic snapshot of a source decoder adapter: two-wire current and voltage, two software
 * version numbers and the update time. It is a data contract only and has no [Serializable]
 * attribute.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [DataContract]
    public class SrcDecAdapterDiag
    {
        [DataMember]
        public float TwoWireCurrent { get; set; }

        [DataMember]
        public float TwoWireVoltage { get; set; }

        [DataMember]
        public ushort SwVersion { get; set; }

        [DataMember]
        public ushort CUSwVersion { get; set; }

        [DataMember]
        public DateTime LastUpdate { get; set; }
    }
}
