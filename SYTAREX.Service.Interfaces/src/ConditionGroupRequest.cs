/*
 * Request contract for condition groups. A caller can select by one id, by a list of ids or by a
 * name, and DataList carries the groups themselves. Boolean flags named for lookup-only,
 * validation data, validation list, elements and field origin shape the request. Only DataMember
 * members are serialized.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ConditionGroupRequest
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<ConditionGroup> DataList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public bool GetValidationData { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
		[DataMember]
		public bool IncludeElements { get; set; }
        [DataMember]
        public bool FromField { get; set; }
    }
}
