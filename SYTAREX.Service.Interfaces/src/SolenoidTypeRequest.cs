/*
 * Wire types for SolenoidType queries and replies. The request selects by id or id list, adds
 * switches and filter and sort codes, or carries SolenoidType items. The reply returns the items,
 * lookup and validation data, search strings and a ZipData map keyed by eZipDataType.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SolenoidTypeRequest : RequestBase
    {
        /// <summary>
        /// Unlike the other request types here, this one has no SubscriberId or SelectName member.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<SolenoidType> DataList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public bool GetValidationData { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public bool IncludeLookupData { get; set; }
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
    }

    [Serializable]
    [DataContract]
    public class SolenoidTypeResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum eZipDataType
        {
            /// <summary>
            /// Implicit values run 0 to 4 in declaration order, so SearchStrings is key 4 here,
            /// while in FertTypeResponse it is key 5. The numbering is per enum, so keys written
            /// for one reply type must not be read with another reply type's enum.
            /// </summary>
            SolenoidTypes,
            LookupData,
            ValidationList,
            FieldList,
            SearchStrings,
        }

        [DataMember]
        public List<SolenoidType> SolenoidTypes { get; set; }
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


    }
}
