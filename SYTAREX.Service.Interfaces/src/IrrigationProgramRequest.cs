#region

using System;
using SYTAREX.Application;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query, edit and command request for irrigation programs. Its regions group common selectors,
    /// program-specific selectors, filters and pending-request paging. Every int selector defaults
    /// to 0 and every bool defaults to false, so a sender must set only the members it means to
    /// apply.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IrrigationProgramRequest : RequestBase
    {
        //used to get notifications via message and nothing else
        [DataMember]
        public ulong SubscriberId { get; set; }
        #region Common Fields

        /// <summary>
        /// The IrrigationProgram Id
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The FieldUnit Id to select by
        /// </summary>
        [DataMember]
        public int SelectFieldUnitId { get; set; }

        /// <summary>
        /// The FieldUnit Id to select by
        /// </summary>
        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }

        /// <summary>
        /// The InternalNumber - to use for select only
        /// </summary>
        [DataMember]
        public short SelectInternalNumber { get; set; }

        /// <summary>
        /// The name to select for
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }

        /// <summary>
        /// If request just returning the list for validation
        /// </summary>
        [DataMember]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// If request just returning the lookup data
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// list of elements to insert, update or delete 
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.IrrigationProgram> DataList { get; set; }

        /// <summary>
        /// If true so return irrigation programs number only
        /// </summary>
        [DataMember]
        public bool JustInternalNumber { get; set; }
        /// <summary>
        /// If true update from the field 
        /// </summary>
        [DataMember]
        public bool UpdateFromField { get; set; }

        /// <summary>
        /// If true so return valves output lines number only
        /// </summary>
        [DataMember]
        public bool JustValvesInternalNumber { get; set; }

        /// <summary>
        /// If true so return fert output lines number only
        /// </summary>
        [DataMember]
        public bool JustFertsInternalNumber { get; set; }

        /// <summary>
        /// If entity type was set, return only Ids of entity of this type that are using the requested programs.
        /// </summary>
        [DataMember]
        public IccEntityType JustUsingByEntityType { get; set; }

        #endregion

        #region PROGRAM SPECIFIC
      
        /// <summary>
        /// Main line to select programs by; 0 when unset, in the same way that SelectByFertPump
        /// treats 0.
        /// </summary>
        [DataMember]
        public int SelectByMainLine { get; set; }
        /// <summary>
        /// Select all irrigation programs if fert pump id is 0, else only those based on this fert pump id
        /// </summary>
        [DataMember]
        public int SelectByFertPump { get; set; }

        /// <summary>
        /// Include the lookup data for all the elements (scorpio, schedule,...)
        /// </summary>
        [DataMember]
        public bool IncludeElementsLookups { get; set; }
        /// <summary>
        /// Include project data
        /// </summary>
        [DataMember]
        public bool IncludeProjectData { get; set; }
        /// <summary>
        /// Domain Id to select by
        /// </summary>
        [DataMember]
        public int SelectDomainId { get; set; }

        /// <summary>
        /// The irrigation stop type
        /// </summary>
        [DataMember]
        public SYTAREX.Domain.IrrigationGroup.IrrigationCommandType IrrigateCommandType { get; set; }
        /// <summary>
        /// Used to select programs by output ids
        /// </summary>
        [DataMember]
        public SYTAREX.Application.IccEntityType SelectByOutputIds { get; set; }
        /// <summary>
        /// Ids of objects to select
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }
        /// <summary>
        /// Program Fert Ids to select
        /// </summary>
        [DataMember]
        public List<int> SelectByProgramFertIds { get; set; }
        /// <summary>
        /// Ids of irrigation groups that user needs to know about
        /// </summary>
        [DataMember]
        public List<int> SelectByGroupIds { get; set; }
        /// <summary>
        /// The hierarchy branch id
        /// </summary>
        [DataMember]
        public int AccessId { get; set; }

        /// <summary>
        /// schedule with program or only programs
        /// </summary>
        [DataMember]
        public bool SelectEntireGroup { get; set; }
        /// <summary>
        /// Determines if sample with COS field should be added to response
        /// </summary>
        [DataMember]
        public bool SampleWithCOS { get; set; }
        #endregion
        #region COMMON
        /// <summary>
        /// Field id to filter by
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }
        /// <summary>
        /// Select only active programs
        /// </summary>
        [DataMember]
        public bool FilterActiveOnly { get; set; }

        /// <summary>
        /// List of Crop type that user wants to filter by
        /// </summary>
        [DataMember]
        public List<int> FilterCropTypes { get; set; }

        /// <summary>
        /// List of sort fields, by order of sort
        /// </summary>
        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// Determines that we should not check time stamp and retrieve all data regardless.
        /// </summary>
        [DataMember]
        public bool DontCheckTimeStamp { get; set; }

        /// <summary>
        /// Limits the reply to irrigation groups.
        /// </summary>
        [DataMember]
        public bool GroupsOnly { get; set; }

        #endregion
        #region Pending Requests

        /// <summary>
        /// Day count for the pending-requests window, read together with UntilDateTime.
        /// </summary>
        [DataMember]
        public int Days { get; set; }

        /// <summary>
        /// End of the pending-requests window; it arrives as DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        public System.DateTime UntilDateTime { get; set; }

        /// <summary>
        /// Paging offset into pending requests.
        /// </summary>
        [DataMember]
        public int Offset { get; set; }

        /// <summary>
        /// Pending-requests flag, used together with Offset.
        /// </summary>
        [DataMember]
        public bool Chuck { get; set; }

        /// <summary>
        /// Need for pending requests
        /// </summary>
        [DataMember]
        public bool WithGroup { get; set; }

        /// <summary>
        /// Force requesting for live updates only, cache should NOT lookup
        /// </summary>
        [DataMember]
        public bool LookupFromCache { get; set; }

        /// <summary>
        /// False: load all required lookup data. True: wait for a client to request for it separately.
        /// </summary>
        [DataMember]
        public bool NotLoadLookup { get; set; }

        /// <summary>
        /// Notify all interested subscribers that a command has been sent.
        /// </summary>
        [DataMember]
        public bool ForChangeTracking { get; set; }
        #endregion  
    }
}
