/*
 * Defines the reply to a FieldUnitType request as two lists plus a ZipData dictionary of byte
 * arrays keyed by int. Each member stays null unless the sender sets it.
 */
namespace SYTAREX.Service.Interfaces {
    using SYTAREX.Application;
    using SYTAREX.Domain;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    [DataContract]
    [Serializable]
    public class FieldUnitTypeResponse {
        [DataMember]
        public List<FieldUnitType> FieldUnitTypes { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
