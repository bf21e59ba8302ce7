/*
 * Defines the reply to a LogicFlag request: the LogicFlag list with its lookup and validation
 * data, plus separate lookup lists per element kind. The nested enum names the ZipData keys. Each
 * of its 19 members shares its name with a list property of this class, so every keyed list can be
 * matched to its ZipData entry by name. Only TimeStamp, Project and ZipData itself have no key.
 */
namespace SYTAREX.Service.Interfaces {
    using SYTAREX.Application;
    using SYTAREX.Domain;
    using SYTAREX.Domain.DataClass;
    using SYTAREX.Service.Interfaces.DataEntities;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    [DataContract]
    [Serializable]
    public class LogicFlagResponse {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum ZipDateType
        {
            /// <summary>
            /// Members take implicit values counting up from 0, so DataList is 0, Meters is 12 and
            /// FertPumps is 18. Casting a member to int gives its ZipData key. Inserting or
            /// reordering members shifts every later key and breaks any peer built with the old
            /// order.
            /// </summary>
            DataList,
            LookupDataList,
            ValidationList,
            FieldList,
            GroupsHeaders,
            SearchStrings,
            FieldUnits_InUploadDownload,
            DIs,
            DOs,
            AIs,
            AOs,
            VAIs,
            Meters,
            VirtualMeters,
            Sensors,
            ExternalFlags,
            InternalFlags,
            FertFarms,
            FertPumps,
        }

        /// <summary>
        /// DIs and DOs each use their own lookup type, while AIs, AOs, VAIs and Sensors all share
        /// SensorLookupData.
        /// </summary>
        [DataMember]
        public List<DigitalOutputLookupData> DOs { get; set; }

        [DataMember]
        public List<DigitalInputLookupData> DIs { get; set; }

        [DataMember]
        public List<SensorLookupData> AIs { get; set; }

        [DataMember]
        public List<SensorLookupData> AOs { get; set; }

        [DataMember]
        public List<SensorLookupData> VAIs { get; set; }

        [DataMember]
        public List<LookupData> ExternalFlags { get; set; }

        [DataMember]
        public List<FertFarmLookupData> FertFarms { get; set; }

        [DataMember]
        public List<FertPumpLookupData> FertPumps { get; set; }

        [DataMember]
        public List<LookupData> InternalFlags { get; set; }

        [DataMember]
        public List<MeterLookupData> Meters { get; set; }

        [DataMember]
        public List<MeterLookupData> VirtualMeters { get; set; }

        [DataMember]
        public List<SensorLookupData> Sensors { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public List<LogicFlag> DataList { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
