/*
 * Wire types for CalcValue queries and their replies. A CalcValueRequest narrows what is fetched
 * by id, name, id lists, filter and sort codes and a set of boolean switches, or it carries
 * CalcValue items in DataList. A CalcValueResponse returns the items with many separate lookup
 * lists, validation lists, group headers, search strings and integer-keyed byte payloads. Only
 * members marked DataMember cross the wire, and no constructor fills the collections, so a list
 * the sender leaves unset arrives as null rather than empty.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class CalcValueRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// The boolean switches default to false, so a client that omits one is read exactly like a
        /// client that sent false.
        /// </summary>
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public List<CalcValue> DataList { get; set; }
        [DataMember]
        public bool IncludeElementsLookup { get; set; }
        [DataMember]
        public bool FromField { get; set; }
        [DataMember]
        public bool IncludeUsersLookup { get; set; }
        /// <summary>
        /// Filters and SortFields carry integer codes; a null list and an empty list serialize
        /// differently, so the receiver can tell them apart.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
        /// <summary>
        /// Travels as an IccEntityType enum value, so both ends need the same enum members for the
        /// value to round-trip.
        /// </summary>
        [DataMember]
        public IccEntityType CalcValueType { get; set; }
        [DataMember]
        public List<int> SelectIds { get; set; }
    }


    [Serializable]
    [DataContract]
    public class CalcValueResponse 
    {
        [DataMember]
        public List<CalcValue> CalcValues { get; set; }
        /// <summary>
        /// Several lookup lists below share the SensorLookupData element type, so only the property
        /// that holds a list tells its kind apart.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> LookupDataList { get; set; }
        [DataMember]
        public List<NameValidationList> ValidationList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Project Project { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> VAI_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }
        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }
        [DataMember]
        public List<MeterLookupData> VMeter_Lookup { get; set; }
        [DataMember]
        public List<LookupData> InternalFlag_Lookup { get; set; }
        [DataMember]
        public List<LookupData> ExternalFlag_Lookup { get; set; }
        [DataMember]
        public List<LookupData> LogicalFlag_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> CVD_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> CVA_Lookup { get; set; }
        [DataMember]
        public List<LookupData> UsersLookup { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// Integer-keyed strings; a dictionary holds each key once, so one key cannot carry two
        /// strings.
        /// </summary>
        [DataMember]
        public Dictionary<int,string> SearchStrings { get; set; }

        /// <summary>
        /// Opaque byte payloads under integer keys; this type does not interpret them.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


    }
}
