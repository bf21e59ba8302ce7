/*
 * Defines the request and reply contracts for sample-profile calls. The request inherits from
 * RequestBase, and the reply bundles profiles with their validation, lookup, grouping and search
 * data, all sent through [DataMember].
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [SerializableAttribute()]
    [DataContractAttribute()]
    public class SampleProfileRequest : RequestBase
    {
        [DataMember()]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// Named Id rather than the SelectById used by the I/O requests; with no constructor it is
        /// 0 when the client leaves it unset.
        /// </summary>
        [DataMember()]
        public int Id { get; set; }

        [DataMember()]
        public List<SampleProfile> DataList { get; set; }

        [DataMember()]
        public bool JustLookup { get; set; }

        [DataMember()]
        public bool JustUsedBy { get; set; }

        [DataMember()]
        public bool JustValidationList { get; set; }

        [DataMember()]
        public bool UpdateFromField { get; set; }

        [DataMember()]
        public List<int> Filters { get; set; }

        [DataMember()]
        public List<int> SortFields { get; set; }

    }

    [SerializableAttribute()]
    [DataContractAttribute()]
    public class SampleProfileResponse
    {
        [DataMember()]
        public List<SampleProfile> SampleProfiles { get; set; }

        [DataMember()]
        public List<SYTAREX.Service.Interfaces.DataEntities.NameValidationList> ValidationList { get; set; }

        [DataMember()]
        public List<SYTAREX.Application.LookupData> LookupDataList { get; set; }

        [DataMember()]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember()]
        public Dictionary<int, string> SearchStrings { get; set; }

        /// <summary>
        /// Stays null unless the service fills it, and nothing in this class decides which int keys
        /// it uses.
        /// </summary>
        [DataMember()]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
