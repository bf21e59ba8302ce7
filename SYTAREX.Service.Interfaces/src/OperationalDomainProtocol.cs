/*
 * Carries OperationalDomain reads and updates over WCF. OperationalDomainRequest extends
 * RequestBase with subscriber, Id and name selection, lookup and validation switches, and a
 * DataList to write. It also carries an OperationEndTime, lists of crop type, domain and
 * irrigation program ids, and flags for weather station use, resuming manual programs and updating
 * all programs. OperationalDomainResponse returns the domains with their DO valve, main line and
 * field unit lookups, weather stations, users, group headers, search strings and keyed byte
 * arrays.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace SYTAREX.Service.Interfaces
{
    #region OperationalDomain
    [Serializable]
    [DataContract]
    public class OperationalDomainRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string SelectName { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public List<OperationalDomain> DataList { get; set; }

        [DataMember]
        public bool IncludeElements { get; set; }

        /// <summary>
        /// OperationEndTime is non-nullable, so leaving it unset sends DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime OperationEndTime { get; set; }

        [DataMember]
        public bool UsedByWeatherStation { get; set; }

        [DataMember]
        public List<int> CropTypeIds { get; set; }

        [DataMember]
        public List<int> OperationalDomains { get; set; }

        [DataMember]
        public bool ResumeManualPrograms { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

        /// <summary>
        /// The contract does not tie UpdateAllPrograms to IrrigationProgramIds; both can be sent
        /// together, or either can be left at its default of false or null.
        /// </summary>
        [DataMember]
        public bool UpdateAllPrograms { get; set; }

        [DataMember]
        public List<int> IrrigationProgramIds { get; set; }
    }

    [Serializable]
    [DataContract]
    public class OperationalDomainResponse
    {
        [DataMember]
        public List<OperationalDomain> OperationalDomains { get; set; }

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
        [DataMember]
        public List<DigitalOutputLookupData> OperationalDomainsDOValves { get; set; }

        [DataMember]
        public List<MainLineLookupData> OperationalDomainsMainLines { get; set; }

        [DataMember]
        public List<LookupData> OperationalDomainsFieldUnits { get; set; }
        [DataMember]
        public List<WeatherStation> WeatherStations { get; set; }
        [DataMember]
        public List<LookupData> Users { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// SearchStrings maps an int key to a string; like the other dictionaries here, it is null
        /// when unset, not empty.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
    #endregion
}
