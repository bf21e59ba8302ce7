/*
 * Defines the wire shape of an FUParametersProfile query or update. It is smaller than the flag
 * requests: it has no field-unit, domain or internal-number selectors, but it adds the AutoInsert
 * boolean.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SYTAREX.Domain;
    [DataContract]
    [Serializable]
    public class FUParametersProfileRequest : RequestBase {
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public Int32 SelectById { get; set; }

        [DataMember]
        public List<FUParametersProfile> DataList { get; set; }

        [DataMember]
        public Boolean JustLookup { get; set; }

        /// <summary>
        /// SelectName is a string and arrives as null, not as an empty string, when omitted.
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public Boolean JustValidationList { get; set; }

        [DataMember]
        public Boolean AutoInsert { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
