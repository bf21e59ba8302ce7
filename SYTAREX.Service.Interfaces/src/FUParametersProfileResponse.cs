/*
 * Defines the reply to an FUParametersProfile request. Unlike the flag replies, its FieldList is a
 * plain List<int>, its ValidationList holds NameValidationList items, and it carries no TimeStamp
 * or Project.
 */
namespace SYTAREX.Service.Interfaces {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SYTAREX.Application;
    using SYTAREX.Domain;
    using SYTAREX.Service.Interfaces.DataEntities;
    [DataContract]
    [Serializable]
    public class FUParametersProfileResponse {
        [DataMember]
        public List<FUParametersProfile> FUParametersProfiles { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<int> FieldList { get; set; }

        [DataMember]
        public List<NameValidationList> ValidationList { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<Int32, String> SearchStrings { get; set; }

        /// <summary>
        /// ZipData keys are plain ints, so no type here limits which keys appear.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
