/*
 * Wire types for SrcDec queries and replies. The request selects by id, id list, field unit,
 * domain, name or internal number, with switches and filter and sort codes, or it carries SrcDec
 * items. The reply returns the items with lookup lists per kind, field-unit and adapter lookups,
 * validation data, a total count, per-field-unit flags, group headers, search strings and
 * integer-keyed byte payloads.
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
    [Serializable]
    [DataContract]
    public class SrcDecRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public List<SrcDec> DataList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public bool JustInternalNumber { get; set; }
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        /// <summary>
        /// An int, so 0 is both the default and a possible value, and an unset selector cannot be
        /// told from a request for 0; the same holds for SelectById, SelectFieldUnitId and
        /// SelectDomainId.
        /// </summary>
        [DataMember]
        public int SelectInternalNum { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public bool UpdateFromField { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public bool JustUsingBy { get; set; }
        [DataMember]
        public bool IncludeProjectData { get; set; }

        [DataMember]
        public int SelectDomainId { get; set; }

        [DataMember]
        public bool IncludeElementsLookups { get; set; }
        [DataMember]
        public bool GetElementsCount { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
    }

    [Serializable]
    [DataContract]
    public class SrcDecResponse
    {
        [DataMember]
        public List<SrcDec> SrcDecs { get; set; }
        /// <summary>
        /// Lookup Data of SRC DEC Type
        /// </summary>
        [DataMember]
        public List<IOModuleLookupData> LookupDataList { get; set; }
        /// <summary>
        /// Lookup Data of IO Type
        /// </summary>
        [DataMember]
        public List<LookupData> IOLookupDataList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        /// <summary>
        /// Uses FUSlaveValidationList here, where other replies use name-based validation lists.
        /// </summary>
        [DataMember]
        public List<FUSlaveValidationList> ValidationList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Project Project { get; set; }
        /// <summary>
        /// Several lookup lists share an element type, such as SensorLookupData for Sensor, AI and
        /// AO, so only the property tells them apart.
        /// </summary>
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }
        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }
        /// <summary>
        /// Reuses IOModuleLookupData, the same element type as LookupDataList.
        /// </summary>
        [DataMember]
        public List<IOModuleLookupData> Adapter_Lookup { get; set; }
        /// <summary>
        /// A separate count member, so it need not match SrcDecs.Count; when unset it arrives as 0.
        /// </summary>
        [DataMember]
        public int TotalSrcDecs { get; set; }
        /// <summary>
        /// Per-field-unit entries of IntBoolData, the same type DispatchData registers as a
        /// KnownType.
        /// </summary>
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }


        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


    }
}
