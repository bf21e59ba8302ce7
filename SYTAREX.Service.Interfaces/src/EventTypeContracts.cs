using System;
using System.Collections.Generic;

using System.Runtime.Serialization;


using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object for EventType service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class EventTypeRequest : RequestBase
    {
        /// <summary>
        /// Subscriber Id
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// EventType ID filter
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// List with EventType
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.EventType> DataList { get; set; }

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
        /// Login for request
        /// </summary>
        [DataMember]
        public string SelectLogin { get; set; }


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
        /// Callback to track request result
        /// </summary>
        [DataMember]
        public Guid Callback { get; set; }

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
    /// Response object for EventType service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class EventTypeResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum ZippedDataId
        {
            EventTypes,
            LookupDataList,
            ValidationList,
            FieldList,
        }

        /// <summary>
        /// EventTypes list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.EventType> EventTypes { get; set; }

        /// <summary>
        /// Lookup data list
        /// </summary>
        [DataMember]
        public List<EventTypeLookupData> LookupDataList { get; set; }

        /// <summary>
        /// Validation list to define field limits (common for all IccService entity types)
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        /// <summary>
        /// Validation list to check EventType parameters in request if they are valid
        /// </summary>
        [DataMember]
        public List<EventTypeValidationList> ValidationList { get; set; }

        /// <summary>
        /// Data change Time mark
        /// </summary>
       [DataMember]
        public long TimeStamp { get; set; }

        /// <summary>
        /// Compressed payloads keyed by an integer, in the same keyed form as
        /// EventGroupResponse.ZipData.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
}
