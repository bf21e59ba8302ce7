/*
 * Defines the reply to a VirtualAI request. It carries the VirtualAI list, sensor and general
 * lookups, validation data and a data-logger count, along with the TimeStamp, Project and ZipData
 * members the other replies also have.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using SYTAREX.Domain;
    using SYTAREX.Domain.DataClass;
    using SYTAREX.Application;
    using SYTAREX.Service.Interfaces.DataEntities;
    [DataContract]
    [Serializable]
    public class VirtualAIResponse
    {
        [DataMember]
        public List<VirtualAI> VirtualAIs { get; set; }

        /// <summary>
        /// SensorLookupDataList and AIs are both List&lt;SensorLookupData&gt; but are separate
        /// members under separate names. Filling one leaves the other null.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> SensorLookupDataList { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<SensorLookupData> AIs { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// TotalDataLoggers is an int that defaults to 0, so a missing count and a real count of
        /// zero look the same to the receiver.
        /// </summary>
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
    }
}
