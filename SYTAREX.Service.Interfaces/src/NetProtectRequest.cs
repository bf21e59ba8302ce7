/*
 * Describes a NetProtect request: selection by id or by name, records to carry, and flags that
 * narrow the result to lookup or validation data or widen it with meter and user lookups. Integer
 * lists hold filter and sort codes.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class NetProtectRequest : RequestBase
    {
        /// <summary>
        /// An unsigned 64-bit value, so it can never be negative.
        /// </summary>
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public List<NetProtect> DataList { get; set; }

        [DataMember]
        public bool IncludeMetersLookup { get; set; }

        [DataMember]
        public bool FromField { get; set; }


        [DataMember]
        public bool IncludeMetersFullLookup { get; set; }


        [DataMember]
        public bool IncludeUsersLookup { get; set; }

        //Filters & Sorting
        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
