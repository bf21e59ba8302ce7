#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Application;

#endregion

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and edit request for irrigation groups. SelectInternalNumber is a short and is used
    /// only for selection. JustUsingByEntityType switches the reply to ids of entities that use the
    /// groups, and its enum default means the switch is off.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IrrigationGroupRequest : RequestBase
    {
        /// <summary>
        /// The IrrigationGroup Id
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The FieldUnit Id to select by
        /// </summary>
        [DataMember]
        public int SelectFieldUnitId { get; set; }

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
        public List<SYTAREX.Domain.IrrigationGroup> DataList { get; set; }

        /// <summary>
        /// If true so return irrigation groups number only
        /// </summary>
        [DataMember]
        public bool JustInternalNumber { get; set; }

        /// <summary>
        /// If entity type was set, return only Ids of entity of this type that are using the requested groups.
        /// </summary>
        [DataMember]
        public IccEntityType JustUsingByEntityType { get; set; }

        /// <summary>
        /// Field id to filter by
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }

        /// <summary>
        /// List of sort fields, by order of sort
        /// </summary>
        [DataMember]
        public List<int> SortFields { get; set; }
    }
}
