/*
 * Data contracts for a request and reply about Domain.FlowSource records. The request carries ids,
 * a list of records, several flags, and int lists of filters and sort fields. The reply carries
 * records, lookup and validation lists, search strings, a timestamp and a ZipData map of byte
 * arrays. Only members marked DataMember travel under DataContract serialization, and each uses
 * its property name as its wire name, so renaming a property changes the message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FlowSourceRequest : RequestBase
    {
        /// <summary>
        /// An int, so it reads 0 when the sender leaves it out, while every list member here reads
        /// null rather than empty.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<Domain.FlowSource> DataList { get; set; }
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
    public class FlowSourceResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum DataTypeEnum
        {
            /// <summary>
            /// These members have no explicit values, so they are numbered from 0 in declaration
            /// order, from FlowSource 0 to SearchStrings 5, and inserting or reordering one shifts
            /// the int keys used in ZipData.
            /// </summary>
            FlowSource,
            FlowSourceLookup,
            ValidationList,
            NameAccessValidationList,
            UserLookup,
            SearchStrings,
        }

        [DataMember]
        public List<Domain.FlowSource> FlowSources { get; set; }
        [DataMember]
        public List<Application.LookupData> LookupDataList { get; set; }
        [DataMember]
        public List<Application.IntValidationList> FieldList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
        [DataMember]
        public List<Application.LookupData> Users { get; set; }
    }
}
