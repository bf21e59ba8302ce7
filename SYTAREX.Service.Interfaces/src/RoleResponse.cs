using System;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Role query result. Which lists are filled depends on the request flags, such as JustLookup
    /// and GetValidationData. Members that were not filled arrive as null, not as empty lists.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RoleResponse
    {
        /// <summary>
        /// List of roles
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.Role> Roles { get; set; }

        /// <summary>
        /// List of all the lookup id and name data
        /// </summary>
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        /// <summary>
        /// List of all the fields of the view
        /// </summary>
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        /// <summary>
        /// List of all validation collections for all edit fields in this view
        /// </summary>
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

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

        /// <summary>
        /// Map of all the zip data compressed (General config)
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
