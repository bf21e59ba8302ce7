/*
 * Returns weather station data: the stations, lookup and validation lists, and actual, forced and
 * used ET lists. It also carries a single actual ET entry, the users and UsedByOperDomain lookups,
 * group headers, search strings and byte data by key. A success flag, an error message, the
 * project, a timestamp and the next sample time complete it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class WeatherStationResponse
    {
        [DataMember]
        public List<WeatherStation> WeatherStations { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Success and ErrorMessage are independent members, and nothing here keeps ErrorMessage
        /// empty when Success is true.
        /// </summary>
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public List<WeatherStationET> WeatherStationActualETs { get; set; }

        /// <summary>
        /// A single entry alongside the WeatherStationActualETs list, with the same element type.
        /// </summary>
        [DataMember]
        public WeatherStationET WeatherStationActualET { get; set; }

        [DataMember]
        public List<WeatherStationForceET> WeatherStationForceETs { get; set; }

        [DataMember]
        public List<LookupData> UsedByOperDomain { get; set; }
        
        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public List<WeatherStationUsedET> WeatherStationUsedETs { get; set; }

        [DataMember]
        public List<LookupData> UsersLookup { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        //Zip Information
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// DateTime.MinValue when the producer leaves it unset.
        /// </summary>
        [DataMember]
        public DateTime NextSample { get; set; }

    }
}
