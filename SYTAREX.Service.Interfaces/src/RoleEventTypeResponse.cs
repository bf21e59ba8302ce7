using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Role event type result. TimeStamp lets a caller tell whether the data has changed since its
    /// last request.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RoleEventTypeResponse
    {
        /// <summary>
        /// List of roleEventTypes
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.RoleEventType> RoleEventTypes { get; set; }
        /// <summary>
        /// If TimeStamp not changed - return true (nothing changed)
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }
    }
}
