using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Role event type request. SelectById is an int and defaults to 0 when it is not set, so a
    /// sender cannot tell an omitted id apart from an explicit 0.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RoleEventTypeRequest
    {
        /// <summary>
        /// Id of element to select    
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }
        /// <summary>
        /// list of elements to insert, update or delete 
        /// </summary>       
        [DataMember]
        public List<SYTAREX.Domain.RoleEventType> DataList { get; set; }
        /// <summary>
        /// Get a group of roleEventTypes
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }
    }
}
