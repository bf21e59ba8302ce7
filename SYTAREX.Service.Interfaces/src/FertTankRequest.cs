/*
 * Wire types for FertTank queries and replies. The request selects tanks by id, name, field unit,
 * domain, crop types, pump ids or id lists, carries a Value and several switches, or sends
 * FertTank items in DataList. The reply returns the tanks with their lookup data, validation
 * lists, fert types, pumps, group headers, search strings and integer-keyed byte payloads.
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
    public class FertTankRequest : RequestBase
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        /// <summary>
        /// A single SelectFieldUnitId and a SelectFieldUnitIds list both exist as separate members,
        /// and nothing in this type relates one to the other.
        /// </summary>
        [DataMember]
        public int SelectFieldUnitId { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public List<FertTank> DataList { get; set; }

        [DataMember]
        public bool JustInternalNumber { get; set; }
        [DataMember]
        public int SelectDomainId { get; set; }
        [DataMember]
        public bool IncludeProjectData { get; set; }
        [DataMember]
        public bool IncludeElements { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
        [DataMember]
        public List<int> SelectByFertPumpIds { get; set; }

        [DataMember]
        public List<int> Filters { get; set; }
        [DataMember]
        public List<int> SortFields { get; set; }
        /// <summary>
        /// A double, so it can carry fractional amounts; when unset it arrives as 0, which cannot
        /// be told apart from an explicit zero.
        /// </summary>
        [DataMember]
        public double Value { get; set; }
        [DataMember]
        public List<int> SelectCropTypeIds { get; set; }
        [DataMember]
        public bool SampleWithCOS { get; set; }
        [DataMember]
        public List<int> SelectFieldUnitIds { get; set; }
    }

    [Serializable]
    [DataContract]
    public class FertTankResponse 
    {
        [DataMember]
        public List<FertTank> FertTanks { get; set; }
        [DataMember]
        public List<FertTankLookupData> LookupDataList { get; set; }
        /// <summary>
        /// ValidationList and FieldList use different element types: NameAccessValidationList and
        /// IntValidationList.
        /// </summary>
        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Project Project { get; set; }
        [DataMember]
        public List<FertType> FertTypes { get; set; }
        /// <summary>
        /// Carries FertPumpLookupData records rather than full pump entities.
        /// </summary>
        [DataMember]
        public List<FertPumpLookupData> FertPumps { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }


        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


    }
}
