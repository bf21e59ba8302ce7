/*
 * Defines the reply to an ExternalFlag request. It matches DummyFlagResponse member for member,
 * except that its main list is ExternalFlags and it has no IrrigationPrograms.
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
    public class ExternalFlagResponse {
        [DataMember]
        public List<ExternalFlag> ExternalFlags { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        /// <summary>
        /// TimeStamp is a long that reads 0 when the sender leaves it out. A receiver cannot tell
        /// an omitted stamp from a real zero.
        /// </summary>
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
