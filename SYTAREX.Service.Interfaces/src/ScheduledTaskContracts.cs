/*
 * Data contracts for a request and reply about Domain.ScheduledTask records. The request can
 * select by Id, by name, or by an entity given as SelectEntityType plus SelectEntityId. It also
 * carries flags, a subscriber id, records in DataList, and int lists of filters and sort fields.
 * The reply returns tasks along with lookup, user lookup, validation and field lists, group
 * headers, a Domain.Project, search strings, a timestamp and a ZipData map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ScheduledTaskRequest : RequestBase
    {
        /// <summary>
        /// A ulong, unlike the int ids beside it, so values above int.MaxValue fit; if left out it
        /// reads 0.
        /// </summary>
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public List<Domain.ScheduledTask> DataList { get; set; }
        [DataMember]
        public bool FromField { get; set; }
        [DataMember]
        public bool IncludeUsersLookup { get; set; }
        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
        /// <summary>
        /// When left unset this holds the zero value of IccEntityType, and SelectEntityId reads 0.
        /// </summary>
        [DataMember]
        public IccEntityType SelectEntityType { get; set; }
        [DataMember]
        public int SelectEntityId { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ScheduledTaskResponse
    {
        /// <summary>
        /// Keys of ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum eScheduledTaskResponseData
        {
            /// <summary>
            /// These are numbered implicitly from 0 in order, so ScheduledTasks is 0, FieldList 3
            /// and UsersLookup 6; adding a member anywhere but the end renumbers the later keys
            /// used in ZipData.
            /// </summary>
            ScheduledTasks,
            LookupDataList,
            ValidationList,
            FieldList,
            GroupsHeaders,
            SearchStrings,
            UsersLookup,
        }

        [DataMember]
        public List<Domain.ScheduledTask> ScheduledTasks { get; set; }
        [DataMember]
        public List<Application.LookupData> LookupDataList { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public List<Application.IntValidationList> FieldList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        /// <summary>
        /// A single project object rather than a list; it stays null unless it is set.
        /// </summary>
        [DataMember]
        public Domain.Project Project { get; set; }
        [DataMember]
        public List<Application.LookupData> UsersLookup { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
