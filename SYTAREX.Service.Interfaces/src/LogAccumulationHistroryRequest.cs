/*
 * Narrows an accumulation history request by entity, field unit, domain and time window. Two flags
 * decide whether lookup data is added to the result or returned on its own.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{    
    [DataContract]
    [Serializable]
    public class LogAccumulationHistroryRequest
    {
        [DataMember]
        public int EntityId { get; set; }

        [DataMember]
        public IccEntityType EntityType { get; set; }

        /// <summary>
        /// Maps each entity type to a list of ids, so several entities of several types can be
        /// named next to the single EntityId and EntityType pair.
        /// </summary>
        [DataMember]
        public Dictionary<IccEntityType, List<int>> EntitiesIds { get; set; }

        [DataMember]
        public int FieldUnit { get; set; }

        [DataMember]
        public int DomainId { get; set; }

        /// <summary>
        /// Both bounds are DateTime.MinValue when unset, and nothing here checks that FromTime
        /// comes before ToTime.
        /// </summary>
        [DataMember]
        public DateTime FromTime { get; set; }

        [DataMember]
        public DateTime ToTime { get; set; }

        [DataMember]
        public Boolean IncludeLookupData { get; set; }

        [DataMember]
        public Boolean JustLookupData { get; set; }

        [DataMember]
        public MeterAccChangeInfo MeterAccChange { get; set; }
    }
}
