/*
 * Defines a small FieldUnitType request. Having no base class, it serializes only its own three
 * members: SelectById, DataList and JustLookup.
 */
namespace SYTAREX.Service.Interfaces {
    using SYTAREX.Domain;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    [DataContract]
    [Serializable]
    public class FieldUnitTypeRequest {
        [DataMember]
        public Int32 SelectById { get; set; }

        [DataMember]
        public List<FieldUnitType> DataList { get; set; }

        [DataMember]
        public Boolean JustLookup { get; set; }
    }
}
