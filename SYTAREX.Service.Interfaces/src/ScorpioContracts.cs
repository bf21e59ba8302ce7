/*
 * Data contracts for querying, saving and sampling Scorpio units, serialized through DataContract
 * attributes. The request carries id, field-unit, domain and slave-type filters, entities to save,
 * and flags that narrow the reply. The response returns the units with validation data, I/O
 * lookups, counts and project data. Neither class holds logic; the service that reads the flags
 * decides which combinations it honours.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query, save and sample request for Scorpio remote units.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ScorpioRequest : RequestBase
    {
        /// <summary>
        /// Single-id filter. An unset int is 0, so 0 is what a missing filter looks like on the
        /// wire.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }

        /// <summary>
        /// Multi-id form of SelectById. A null list travels as null, which the receiver can tell
        /// apart from an empty list.
        /// </summary>
        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public int SelectInternalNum { get; set; }

        /// <summary>
        /// Slave kind filter as an IccEntityType. When the caller does not set it, it holds the
        /// enum's zero value.
        /// </summary>
        [DataMember]
        public IccEntityType SelectSlaveType { get; set; }

        /// <summary>
        /// Scorpio entities sent to the service for saving or processing, in the same role as
        /// FilterProgramRequest.DataList.
        /// </summary>
        [DataMember]
        public List<Scorpio> DataList { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustInternalNumber { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool JustUsingBy { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }

        [DataMember]
        public bool GetElementsCount { get; set; }

        /// <summary>
        /// Filter criteria as plain int codes, whose meaning client and service must agree on, as
        /// in the other requests here.
        /// </summary>
        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Reply for Scorpio remote units with the lookups of their I/O; large lists may arrive in
    /// ZipData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ScorpioResponse
    {
        [DataMember]
        public List<Scorpio> Scorpios { get; set; }

        [DataMember]
        public List<ScorpioValidationList> ValidationList { get; set; }

        /// <summary>
        /// Uses IOModuleLookupData, the same element type as LookupDataList.
        /// </summary>
        [DataMember]
        public List<IOModuleLookupData> Routers_Lookup { get; set; }

        [DataMember]
        public int TotalPiccolos { get; set; }

        [DataMember]
        public int TotalIRRInetMs { get; set; }

        [DataMember]
        public List<IOModuleLookupData> LookupDataList { get; set; }

        [DataMember]
        public List<LookupData> IOLookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// Data change time mark, as in the other responses.
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }

        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }

        /// <summary>
        /// AI_Lookup and AO_Lookup use SensorLookupData, the same element type as Sensor_Lookup.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }

        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Compressed payloads keyed by an integer. This class declares no key enum, so sender and
        /// receiver must agree on the keys.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
