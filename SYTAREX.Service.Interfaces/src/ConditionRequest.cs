/*
 * Request contract for conditions. A caller can select by id, by a list of ids, by name or by
 * group id, and DataList carries conditions. Flags named for lookup and validation shape the
 * request. Unlike the group request, it has no subscriber id.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ConditionRequest
    {
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<Condition> DataList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public int SelectByGroupId { get; set; }
        [DataMember]
        public bool GetValidationData { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
    }
}
