/*
 * Defines the reply to a VirtualMeter request. It carries the VirtualMeter list with meter and
 * general lookups, validation data, MainLines_Lookup and FertPumps_Lookup, irrigation programs and
 * three int totals, plus TimeStamp, Project and ZipData.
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
    public class VirtualMeterResponse {
        [DataMember]
        public List<VirtualMeter> VirtualMeters { get; set; }

        [DataMember]
        public List<MeterLookupData> MeterLookupDataList { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        /// <summary>
        /// Meters has the same element type as MeterLookupDataList but is a member of its own. Each
        /// is serialized under its own name and may be filled independently of the other.
        /// </summary>
        [DataMember]
        public List<MeterLookupData> Meters { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// TotalMeters, TotalSensors and TotalDataLoggers are ints that read 0 when omitted, which
        /// looks the same as a real zero.
        /// </summary>
        [DataMember]
        public int TotalMeters { get; set; }

        [DataMember]
        public int TotalSensors { get; set; }

        [DataMember]
        public List<MainLineLookupData> MainLines_Lookup { get; set; }

        [DataMember]
        public List<FertPumpLookupData> FertPumps_Lookup { get; set; }

        [DataMember]
        public List<IrrigationProgram> IrrigationPrograms { get; set; }

        [DataMember]
        public int TotalDataLoggers { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// ReportTableValidationList is the only member here typed IOChannelValidationList. It is
        /// kept apart from the NameAccessValidationList items in ValidationList.
        /// </summary>
        [DataMember]
        public List<IOChannelValidationList> ReportTableValidationList { get; set; }
    }
}
