#region

using System;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Irrigation group result, shaped like RoleResponse but without ZipData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IrrigationGroupResponse
    {
        /// <summary>
        /// List of IrrigationGroups
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.IrrigationGroup> IrrigationGroups { get; set; }

        /// <summary>
        /// List of all the lookup id and name data
        /// </summary>
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        /// <summary>
        /// Validation collections for the edit fields, filled when validation data is requested.
        /// </summary>
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        /// <summary>
        /// List of all the fields of the view
        /// </summary>
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        /// <summary>
        /// If TimeStamp not changed - return true (nothing changed)
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        /// <summary>
        /// All the groups headers of the view
        /// </summary>
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Map of all the searchbale strings for the list of the entity per (FieldUnitId)
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
    }
}
