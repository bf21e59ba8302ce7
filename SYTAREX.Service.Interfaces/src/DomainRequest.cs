/*
 * Request data contract for domain operations. It extends RequestBase with a subscriber id,
 * selection by one id or by a list of ids, domain records to act on, and switches for lookup-only
 * or validation-only replies. It also carries per-element update lists, a lookup query with its
 * entity type, and filter and sort field lists.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DomainRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int   SelectById { get; set; }
        /// <summary>
        /// Fully qualified because, inside this namespace, a bare Domain would bind to the
        /// SYTAREX.Domain namespace before the using directive is consulted.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.Domain> DataList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public List<int>        SelectByIds { get; set; }
        [DataMember]
        public bool    JustValidationList { get; set; }
        [DataMember]
        public Dictionary<int, List<int>> ElementsToUpdate { get; set; }
        [DataMember]
        public LookupData QueryEntity { get; set; }
        [DataMember]
        public IccEntityType QueryEntityType { get; set; }
        [DataMember]
        public bool IncludeLookupData { get; set; }
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
