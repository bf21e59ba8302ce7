using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request object for FertPump service operation
    /// </summary>
    [Serializable] 
    [DataContract]
    public class FertPumpRequest : RequestBase 
    {
        /// <summary>
        /// Subscriber Id
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// FertPump ID filter
        /// </summary>
        [DataMember]
        public int Id { get; set; }
        
		/// <summary>
        /// FertPump Field Unit Id filter
        /// </summary>
        [DataMember]
        public int SelectFieldUnitId { get; set; }

        /// <summary>
        /// FertPump InternalNum filter
        /// </summary>
        [DataMember]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// Return only ID and Name properties
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }
        
        /// <summary>
        /// Return lookup of all not used fert pump with this Entity Type in backwash fert pump field 
        /// </summary>
        [DataMember]
        public SYTAREX.Application.IccEntityType JustUsingByEntityType { get; set; }

        /// <summary>
        /// Get Validation List from CoreManager by request
        /// </summary>
        [DataMember]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// True - update Field parameters in DB.
        /// </summary>
        [DataMember]
        public bool UpdateFromField { get; set; }

        /// <summary>
        /// FertPump entities sent to the service for saving or processing.
        /// </summary>
        [DataMember]
        public List<FertPump> DataList { get; set; }
       
        /// <summary>
        /// When true, asks only for internal numbers instead of full entities.
        /// </summary>
        [DataMember]
        public bool JustInternalNumber { get; set; }
		
        /// <summary>
        /// Restricts the result to pumps used by the given fertigation farm id.
        /// </summary>
        [DataMember]
        public int UsingFertFarmID { get; set; }
        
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
        public bool IncludeLooupElements { get; set; }

        /// <summary>
        /// Multi-value form of SelectFieldUnitId.
        /// </summary>
        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }
        
        /// <summary>
        /// Id filter list
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }
        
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

        /// <summary>
        /// Time stamp sent with the request, named as the end time of the operation. DateTime Kind
        /// is serialized with the value, so local and UTC values round-trip differently.
        /// </summary>
        [DataMember]
        public DateTime OperationEndTime { get; set; }

        /// <summary>
        /// Restricts the result to pumps tied to the given tank id.
        /// </summary>
        [DataMember]
        public int SelectByTankId { get; set; }

    }
}
