/*
 * Reply for SrcDecAdapter queries: the adapters, lookup lists per element kind, validation and
 * field lists, a timestamp, the project, group headers, search strings and ZipData, all serialized
 * as data members.
 */
using SYTAREX.Domain;
using static SYTAREX.Domain.SrcDecAdapter;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using SYTAREX.Domain.DataClass;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SrcDecAdapterResponse
    {
        [DataMember]
        public List<SrcDecAdapter> SrcDecAdapters { get; set; }
        [DataMember]
        public List<IOModuleLookupData> LookupDataList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        /// <summary>
        /// NameAddrValidationList here, whereas UnitResponse and the water-association technician
        /// reply use NameAccessValidationList.
        /// </summary>
        [DataMember]
        public List<NameAddrValidationList> ValidationList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Project Project { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }
        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }
        /// <summary>
        /// AI_Lookup and AO_Lookup reuse SensorLookupData, the item type of Sensor_Lookup, so all
        /// three lists share one shape.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }
        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }
        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }
        /// <summary>
        /// SrcDec_Lookup uses IOModuleLookupData, the same item type as LookupDataList.
        /// </summary>
        [DataMember]
        public List<IOModuleLookupData> SrcDec_Lookup { get; set; }
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        /// <summary>
        /// Byte-array values keyed by int, like ZipData in SCCommResponse; the reader must know
        /// each entry's encoding.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
