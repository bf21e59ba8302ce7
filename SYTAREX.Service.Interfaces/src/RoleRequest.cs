using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and edit request for roles. A single request carries selectors (SelectById,
    /// SelectByIds, SelectName), mode flags and an edit list, and the service decides which to
    /// honour. Unset selectors arrive as 0 or null.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RoleRequest : RequestBase
    {
        /// <summary>
        /// id of current subscriber
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// Id of element to select 
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// list of elements to insert, update or delete 
        /// </summary>       
        [DataMember]
        public List<SYTAREX.Domain.Role> DataList { get; set; }

        /// <summary>
        /// If request just returning the lookup data
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// If request just returning the list for validation
        /// </summary>
        [DataMember]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// The name to select for
        /// </summary>
        [DataMember]
        public string SelectName { get; set; }

        /// <summary>
        /// If true, include headers and validation data
        /// </summary>
        [DataMember]
        public bool GetValidationData { get; set; }

        /// <summary>
        /// Get a group of roles
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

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
