/*
 * Defines the data contracts exchanged for communication profiles: a request carrying an id,
 * profiles to save, flags and integer filter and sort lists, and a response carrying profiles,
 * lookup rows, name validation rows, search strings and byte blobs.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and save request for communication profiles.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CommProfileRequest : RequestBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public List<CommProfile> DataList { get; set; }

        [DataMember]
        public bool AutoInsert { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }
    }

    /// <summary>
    /// Reply for communication profiles; large lists may arrive in ZipData, keyed by ZipDataType.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CommProfileResponse
    {
        [DataMember]
        public List<CommProfile> commProfiles { get; set; }

        [DataMember]
        public List<LookupData> commProfileLookupList { get; set; }

        [DataMember]
        public List<NameValidationList> ValidationList { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
