using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object for FilterProgram service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class FilterProgramRequest : RequestBase 
    {
        /// <summary>
        /// Subscriber Id
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// FilterProgram ID filter
        /// </summary>
        [DataMember]
        public int Id { get; set; }
        
		/// <summary>
        /// FilterProgram Field Unit Id filter
        /// </summary>
        [DataMember]
        public int SelectFieldUnitId { get; set; }

        /// <summary>
        /// FilterProgram InternalNum filter
        /// </summary>
        [DataMember]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// Return only ID and Name properties
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }
        
        /// <summary>
        /// Return lookup for "IccEntityType"
        /// </summary>
        [DataMember]
        public SYTAREX.Application.IccEntityType JustUsedBy { get; set; }

        /// <summary>
        /// Return lookup of all not used filter programs with this Entity Type in backwash filter program field 
        /// </summary>
        [DataMember]
        public SYTAREX.Application.IccEntityType JustUsingByEntityType { get; set; }

        /// <summary>
        /// Get Validation List from CoreManager by request
        /// </summary>
        [DataMember]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// Id filter list
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

        /// <summary>
        /// True - update Field parameters in DB.
        /// </summary>
        [DataMember]
        public bool UpdateFromField { get; set; }

        /// <summary>
        /// FilterProgram entities sent to the service for saving or processing.
        /// </summary>
        [DataMember]
        public List<FilterProgram> DataList { get; set; }
       
        /// <summary>
        /// When true, asks only for internal numbers instead of full entities.
        /// </summary>
        [DataMember]
        public bool JustInternalNumber { get; set; }

        /// <summary>
        /// When true, asks only for input and output internal numbers.
        /// </summary>
        [DataMember]
        public bool JustInOutInternalNumbers { get; set; }
		
        /// <summary>
        /// Restricts the result to one domain.
        /// </summary>
        [DataMember]
        public int SelectDomainId { get; set; }
        
        /// <summary>
        /// Include Subscriber, Area, FieldUnits list to response
        /// </summary>
        [DataMember]
        public bool IncludeProjectData { get; set; }

        /// <summary>
        /// Include Lookup Data Elements to response
        /// </summary>
        [DataMember]
        public bool IncludeLookupElements { get; set; }

        /// <summary>
        /// Multi-value form of SelectFieldUnitId, filtering by several field units at once.
        /// </summary>
        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }
        
        /// <summary>
        /// Result must be by request context
        /// </summary>
        [DataMember]
        public int AccessId { get; set; }
        
        /// <summary>
        /// Flag asking the service to apply COS when sampling; it is passed through unchanged.
        /// </summary>
        [DataMember]
        public bool SampleWithCOS { get; set; }
        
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
    /// Response object for FilterProgram service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class FilterProgramResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum BitValues
        {
            FilterPrograms,
            LookupDataList,
            ValidationList,
            FieldList,
            GroupsHeaders,
            SearchStrings,
            DO_Lookup,
            DI_Lookup,
            FieldUnits_InUploadDownload,
        }

        /// <summary>
        /// FilterPrograms list
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.FilterProgram> FilterPrograms { get; set; }

        /// <summary>
        /// Lookup data list
        /// </summary>
        [DataMember]
        public List<FilterProgramLookupData> LookupDataList { get; set; }
                
        /// <summary>
        /// Validation list to check FilterProgram parameters in request if they are valid
        /// </summary>
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        /// <summary>
        /// Data change Time mark
        /// </summary>
		[DataMember]
        public long TimeStamp { get; set; }

        /// <summary>
        /// Field validation list to set limits for fields during edit
        /// </summary>
        [DataMember]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        /// <summary>
        /// Project DataObject
        /// </summary>
        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Digital inputs lookup info list
        /// </summary>
        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        
        /// <summary>
        /// Digital outputs lookup info list
        /// </summary>
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }

        /// <summary>
        /// Field units in upload/download list
        /// </summary>
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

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
        /// Compressed payloads keyed by an integer, in the same keyed form as the other responses
        /// in this service.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


        #endregion

    }
}
