using SYTAREX.Application;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Members every request carries.
    /// </summary>
    [Serializable]
    [DataContract]
    public class RequestBase
    {
        /// <summary>
        /// Entity type the reply's lists are grouped by (the reply's GroupsHeaders); None gives
        /// no grouping.
        /// </summary>
        [DataMember]
        public IccEntityType GroupBy { get; set; }
    }
}
