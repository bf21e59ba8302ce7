using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Request for PIU elements. Unlike AI and DI it sets no physical connection default and
    /// selects by address.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class PIURequest : RequestBase
    {
        [DataMember()]
        public ulong SubscriberId { get; set; }

        [DataMember()]
        public int SelectById { get; set; }

        [DataMember()]
        public List<PIU> DataList { get; set; }

        [DataMember()]
        public bool JustLookup { get; set; }

        [DataMember()]
        public bool JustInternalNumber { get; set; }

        [DataMember()]
        public int SelectFieldUnitId { get; set; }

        [DataMember()]
        public string SelectName { get; set; }

        /// <summary>
        /// This property should only be used by the client when saving data, because it's the field the validation list uses for
        /// business rule validations...
        /// </summary>
        [DataMember()]
        public int SelectInternalNum { get; set; }

        [DataMember()]
        public bool JustValidationList { get; set; }

        /// <summary>
        /// uint, so addresses cannot be negative; 0 is the default and may mean "not set".
        /// </summary>
        [DataMember()]
        public uint SelectAddress { get; set; }

        /// <summary>
        /// This property has the purpose to centralize all editions in the database from the data that the file have...
        /// That means that the data of the parameter "DataList" are ignored...
        /// So, if this property is true, there's no need of send the whole data list, because it will be mapped directly from the field...
        /// </summary>
        [DataMember()]
        public bool UpdateFromField { get; set; }

        [DataMember()]
        public List<int> SelectByIds { get; set; }

        [DataMember()]
        public bool IncludeProjectData { get; set; }

        [DataMember()]
        public int SelectDomainId { get; set; }

        /// <summary>
        /// These two flags add extra lookup lists to the response and make it larger.
        /// </summary>
        [DataMember()]
        public bool IncludeElementsLookups { get; set; }
        /// <summary>
        /// The misspelled name is the wire name and must not change.
        /// </summary>
        [DataMember()]
        public bool IncludePiccoloes { get; set; }

        [DataMember()]
        public List<int> Filters { get; set; }

        [DataMember()]
        public List<int> SortFields { get; set; }

    }
    /// <summary>
    /// Response for PIU. It carries lookups for every child element type so one call can fill an
    /// editor.
    /// </summary>
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class PIUResponse
    {
        [DataMember()]
        public List<PIU> PIUs { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> LookupDataList { get; set; }

        [DataMember()]
        public List<SYTAREX.Application.IntValidationList> FieldList { get; set; }

        /// <summary>
        /// Validates by name and address rather than by name and access, in line with
        /// SelectAddress.
        /// </summary>
        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.NameAddrValidationList> ValidationList { get; set; }

        [DataMember()]
        public long TimeStamp { get; set; }

        [DataMember()]
        public SYTAREX.Domain.Project Project { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.DigitalOutputLookupData> DO_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.DigitalInputLookupData> DI_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.MeterLookupData> Meter_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> Sensor_Lookup { get; set; }
        
        /// <summary>
        /// AI and AO lookups reuse SensorLookupData, the same type as Sensor_Lookup.
        /// </summary>
        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> AI_Lookup { get; set; }
        
        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> AO_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Application.LookupData> FieldUnits_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.IOModuleLookupData> Piccolo_Lookup { get; set; }

        [DataMember()]
        public List<SYTAREX.Domain.DataClass.IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember()]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember()]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember()]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
