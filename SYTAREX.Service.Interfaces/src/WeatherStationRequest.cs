/*
 * Describes a weather station request: selection by id or name, station data with actual and
 * forced ET lists, and a time window. Flags ask for lookup, validation or used-by data, and the
 * request also carries filter and sort codes and a day count for sampling.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class WeatherStationRequest : RequestBase
    {
        [DataMember]
        public UInt64 SubscriberId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public List<WeatherStation> DataList { get; set; }
        
        [DataMember]
        public List<WeatherStationET> ActualETList { get; set; }
        
        [DataMember]
        public List<WeatherStationForceET> ForceETList { get; set; }

        /// <summary>
        /// Both bounds are DateTime.MinValue when unset, and nothing here checks that StartPeriod
        /// comes before EndPeriod.
        /// </summary>
        [DataMember]
        public DateTime StartPeriod { get; set; }

        [DataMember]
        public DateTime EndPeriod { get; set; }

        [DataMember]
        public bool FromField { get; set; }

        [DataMember]
        public bool IncludeUsedBy { get; set; }

        //Filters & Sorting
        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// A plain int, so zero or negative values pass through this contract unchecked.
        /// </summary>
        [DataMember]
        public int NumberOfDaysToSample { get; set; }

    }
}
