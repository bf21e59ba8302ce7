/*
 * Carries CropType reads and writes over WCF. CropTypeRequest extends RequestBase with a
 * subscriber id, selection by Id or SelectName, lookup-only and validation-list-only switches, a
 * DataList of CropType records, a StartPeriod to EndPeriod range, and int filter and sort lists.
 * CropTypeResponse returns the records with lookups, Kc, daily depth and user factor lists, group
 * headers, search strings, keyed byte arrays and a timestamp. Unset collections arrive as null.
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
    #region CropType
    [Serializable]
    [DataContract]
    public class CropTypeRequest : RequestBase
    {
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
        public List<CropType> DataList { get; set; }

        [DataMember]
        public bool IncludeElements { get; set; }

        /// <summary>
        /// StartPeriod and EndPeriod are non-nullable, so an unset bound reaches the receiver as
        /// DateTime.MinValue rather than as absent.
        /// </summary>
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
    public class CropTypeResponse
    {
        [DataMember]
        public List<CropType> CropTypes { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        /// <summary>
        /// TimeStamp is a plain long with no conversion in this contract, and it stays 0 when the
        /// sender does not set it.
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public Project Project { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData> DOValves { get; set; }
        [DataMember]
        public List<LookupData> Users { get; set; }
        [DataMember]
        public List<CropTypeKc> CropTypeKcs { get; set; }
        [DataMember]
        public List<CropTypeDailyDepth> CropTypeDailyDepths { get; set; }
        [DataMember]
        public List<CropTypeUserFactor> CropTypeUserFactors { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
    #endregion
}
