/*
 * Wire types for FertType queries and replies. The request narrows by id, name or id list, adds
 * filter and sort codes and switches, or carries FertType items. The reply returns the items,
 * lookup and validation data, group headers, search strings, and a ZipData map whose keys follow
 * eZipDataType.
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
    public class FertTypeRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public List<FertType> DataList { get; set; }

        [DataMember]
        public bool IncludeProjectData { get; set; }
        [DataMember]
        public bool IncludeElements { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
    }

    [Serializable]
    [DataContract]
    public class FertTypeResponse 
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum eZipDataType
        {
            /// <summary>
            /// Members take implicit values in declaration order, so FertTypes is 0 and GroupHeader
            /// is 4; cast to int, these are the ZipData keys. Inserting or reordering a member
            /// shifts every later key and breaks agreement with any peer built on the old order.
            /// </summary>
            FertTypes,
            LookupData,
            ValidationList,
            FieldList,
            GroupHeader,
            SearchStrings,
        }

        [DataMember]
        public List<FertType> FertTypes { get; set; }
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Project Project { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }


        /// <summary>
        /// Read an entry with a cast, for example ZipData[(int)eZipDataType.SearchStrings], which
        /// is key 5.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


    }
}
