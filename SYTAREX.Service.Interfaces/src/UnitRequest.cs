/*
 * Request for Unit data, on top of any RequestBase members: an id, a unit type, sort codes, two
 * reply-shaping flags and a list of Unit objects, all serialized as data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using SYTAREX.Application;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces
{
    [Serializable, DataContract]
    public class UnitRequest : RequestBase
    {
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public List<Unit> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        /// <summary>
        /// A plain int, not an enum, so any integer value is accepted on the wire.
        /// </summary>
        [DataMember]
        public int SelectByUnitType { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }
    }
}
