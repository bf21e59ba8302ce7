/*
 * Holds a filter program's lookup row: identity, internal number, number of filter valves, a
 * byte-sized filter basis, status, owner, field unit, timestamps, pending requests and map
 * position. MatchFilter tests Name and then Description through SearchUtility.FieldMatch.
 * GetLookupDateList takes a list of MeterLookupData and converts it into LookupData items in the
 * same way as ChannelBaseLookupData.GetLookupDataList.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FilterProgramLookupData : ILookupData
    {
        public int ItemFilter { get; set; }

        #region Membros de ILookupItem
        /// <summary>
        /// AccessId, ItemFilter and IsDeleted carry no DataMember attribute. They are not part of
        /// the contract and arrive as 0 or false.
        /// </summary>
        public int AccessId { get; set; }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public int ItemType { get; set; }

        
        [DataMember]
        public int InternalNumber { get; set; }

        [DataMember]
        public int NumberOfFilterValves { get; set; }

        /// <summary>
        /// This is a byte, so its values are limited to 0 through 255.
        /// </summary>
        [DataMember]
        public byte FilterBasis { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }
        #endregion

        
        /// <summary>
        /// A null list gives null. Otherwise the result holds one LookupData per meter, in order,
        /// with a null first argument and that meter's Id, Name and Description. For example, one
        /// meter with Id 3 gives a one-item list holding Id 3.
        /// </summary>
        public static List<LookupData> GetLookupDateList(List<MeterLookupData> list)
        {
            if (list == null)
            {
                return null;
            }
            List<LookupData> ld = new List<LookupData>();

            foreach (MeterLookupData mld in list)
            {
                ld.Add(new LookupData(null, mld.Id, mld.Name, mld.Description));
            }
            return ld;
        }

        [DataMember]
        public int DP { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }
        public bool IsDeleted { get; set; }

        [DataMember]
        public DateTime? LastSample { get; set; }
        [DataMember]
        public double? Latitude { get; set; }
        [DataMember]
        public double? Longitude { get; set; }
        [DataMember]
        public double? Zoom { get; set; }
        [DataMember]
        public DateTime? LastUpdate { get; set; }
        [DataMember]
        public int PendingRequest { get; set; }
    }
}
