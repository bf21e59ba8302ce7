/*
 * Defines the request and reply contracts for sample-program calls, whose elements travel as
 * Schedule objects in both DataList and SamplePrograms. The request's nested DataType enum names
 * the int keys of the reply's ZipData.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class SampleProgramRequest : RequestBase
    {
        /// <summary>
        /// Keys of SampleProgramResponse.ZipData.
        /// </summary>
        public enum DataType
        {
            /// <summary>
            /// The values are implicit and start at 0, so SamplePrograms is 0 and Search_Strings is
            /// 4. Inserting or reordering members shifts every later key, and a caller casts a
            /// member to int to index ZipData.
            /// </summary>
            SamplePrograms,
            Lookup_Data,
            Validation_List,
            Group_Headers,
            Search_Strings,
        }

        [DataMember()]
        public ulong SubscriberId { get; set; }

        [DataMember()]
        public int Id { get; set; }

        [DataMember()]
        public List<Schedule> DataList { get; set; }

        /// <summary>
        /// The attribute sits on the private field, so the serializer writes this value under the
        /// field name selectSampleProgramId. The property below only wraps the field and is not
        /// itself a data member.
        /// </summary>
        [DataMember()]
        int selectSampleProgramId;
        public int SelectSampleProgramId
        {
            get
            { return this.selectSampleProgramId; }
            set
            { this.selectSampleProgramId = value; }
        }
        /// <summary>
        /// This property tells the backend you only want the validation list of each field on the entity...
        /// </summary>
        [DataMember()]
        public bool JustValidationList { get; set; }

        [DataMember()]
        public bool JustLookup { get; set; }

        [DataMember()]
        public List<int> Filters { get; set; }

        [DataMember()]
        public List<int> SortFields { get; set; }

    }

    [SerializableAttribute()]
    [DataContractAttribute()]
    public class SampleProgramResponse
    {
        [DataMember()]
        public List<Schedule> SamplePrograms { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.NameValidationList> ValidationList { get; set; }

        [DataMember()]
        public List<SYTAREX.Application.LookupData> LookupDataList { get; set; }

        [DataMember()]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember()]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember()]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
}
