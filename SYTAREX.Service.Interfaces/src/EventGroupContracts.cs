using System;
using System.Collections.Generic;

using System.Runtime.Serialization;


using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object for EventGroup service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class EventGroupRequest : RequestBase
    {
        /// <summary>
        /// Subscriber Id
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// EventGroup ID filter
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// List with EventGroup
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.EventGroup> DataList { get; set; }

        /// <summary>
        /// Return only ID and Name properties
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// Get Validation List from CoreManager by request
        /// </summary>
        [DataMember]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// True - request validation data
        /// </summary>
        [DataMember]
        public bool GetValidationData { get; set; }

        /// <summary>
        /// Id filter list
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

        /// <summary>
        /// Filters
        /// </summary>
       [DataMember]
        public List<int> Filters { get; set; }

        /// <summary>
        /// Sort fields
        /// </summary>
        [DataMember]
        public List<int> SortFields { get; set; }
        
    }



    /// <summary>
    /// Response object for EventGroup service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class EventGroupResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum ZippedDataId
        {
            EventGroups,
            LookupDataList,
            ValidationList,
            FieldList,
            GroupsHeaders,
            SearchStrings,
        }

        /// <summary>
        /// EventGroups list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.EventGroup> EventGroups { get; set; }

        /// <summary>
        /// Lookup data list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.LookupData> LookupDataList { get; set; }

        /// <summary>
        /// Validation list to define field limits (common for all IccService entity types)
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        /// <summary>
        /// Validation list to check EventGroup parameters in request if they are valid
        /// </summary>
        [DataMember]
        public List<EventGroupValidationList> ValidationList { get; set; }

        /// <summary>
        /// Data change Time mark
        /// </summary>
       [DataMember]
        public long TimeStamp { get; set; }

        #region Common fields ...
        /// <summary>
        /// Group list
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Search strings list 
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Compressed payloads keyed by an integer. The key set is not defined by this contract, so
        /// sender and receiver must agree on the meaning of each key.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
        #endregion

    }
}
