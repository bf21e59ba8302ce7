/*
 * Defines the reply to a DummyFlag request as a set of independent serialized members. Nothing
 * here assigns a value, so any member the sender leaves unset arrives null, or 0 for TimeStamp.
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
    public class DummyFlagResponse {
        [DataMember]
        public List<DummyFlag> DummyFlags { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }

        [DataMember]
        public List<IrrigationProgram> IrrigationPrograms { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }

        /// <summary>
        /// The XML form of DataContractSerializer writes each byte array as base64 text, so a
        /// 300-byte entry becomes 400 characters on the wire. The int key is the only thing that
        /// tells entries apart.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
