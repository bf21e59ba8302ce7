/*
 * Carries UserBalanceFactor reads and writes over WCF in the same shape as the CropType and
 * OperationalDomain contracts. The request derives from RequestBase and holds a subscriber, an Id,
 * lookup and validation switches, a DataList, a StartPeriod to EndPeriod range, and int filter and
 * sort lists. The response returns the factors with their DailyFactors values, lookups, users,
 * group headers, search strings, keyed byte arrays and a timestamp.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace SYTAREX.Service.Interfaces
{
    #region UserBalanceFactor
    [Serializable]
    [DataContract]
    public class UserBalanceFactorRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }

        /// <summary>
        /// Unlike the CropType and OperationalDomain requests, this request has no SelectName
        /// member, so it offers no selection by name.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public List<UserBalanceFactor> DataList { get; set; }

        [DataMember]
        public bool IncludeElements { get; set; }

        [DataMember]
        public DateTime StartPeriod { get; set; }

        [DataMember]
        public DateTime EndPeriod { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }

        [DataMember]
        public List<int> SortFields { get; set; }

    }


    [Serializable]
    [DataContract]
    public class UserBalanceFactorResponse
    {
        [DataMember]
        public List<UserBalanceFactor> UserBalanceFactors { get; set; }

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
        public List<LookupData> Users { get; set; }

        /// <summary>
        /// DailyFactors is a flat list of UserBalanceFactorValue items kept beside
        /// UserBalanceFactors rather than nested inside each factor.
        /// </summary>
        [DataMember]
        public List<UserBalanceFactorValue> DailyFactors { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
    #endregion

}
