/*
 * Reply for SCComm queries: the module list, lookup lists per element kind, the validation field
 * list, a timestamp, field unit type, project, group headers and search strings, all as data
 * members. ZipData and the nested enum form a second, byte-array channel keyed by int.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SCCommResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum eSCCommResponseData
        {
            /// <summary>
            /// Members take implicit values in declaration order, FieldUnitModules 0 up to
            /// Sensor_Lookup 10; used as int keys, inserting or reordering members shifts the
            /// numbers that sender and receiver must agree on.
            /// </summary>
            FieldUnitModules,
            LookupDataList,
            FieldList,
            GroupsHeaders,
            SearchStrings,
            FieldUnits_InUploadDownload,
            FieldUnits_Lookup,
            DI_Lookup,
            DO_Lookup,
            Meter_Lookup,
            Sensor_Lookup,
        }

        [DataMember]
        public List<IOModuleLocal> FieldUnitModules { get; set; }

        [DataMember]
        public List<IOModuleLookupData> LookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public SlotType FieldUnitType { get; set; }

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

        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        /// <summary>
        /// A Dictionary cannot hold the same int key twice, so each key maps to exactly one string.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Values are raw byte arrays, so a reader must know how each entry was encoded before it
        /// can rebuild the list it holds.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
