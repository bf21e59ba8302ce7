/*
 * Describes a flow source used by irrigation programs as a lookup item, with its group slot, main
 * line, latest flow reading with its time, a duration, owner and map position. ItemFilter and
 * AccessId carry no DataMember attribute, so only the other properties cross the data-contract
 * boundary, and those two come back as zero after deserialization.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class IrrProgFlowSourceLookupData : ILookupData
    {
        public int ItemFilter { get; set; }

        public int AccessId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int GroupId { get; set; }

        [DataMember]
        public int IndexInGroup { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int MainLineId { get; set; }
        /// <summary>
        /// Time is a non-nullable DateTime, so an unset value is DateTime.MinValue rather than
        /// null.
        /// </summary>
        [DataMember]

        public DateTime Time { get; set; }

        [DataMember]
        public double ActualFlow { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]

        public bool NotErasable { get; set; }

        /// <summary>
        /// Returns true when either Name or Description passes SearchUtility.FieldMatch with the
        /// given options; Description is skipped once Name matches.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        [DataMember]
        public int Duration { get; set; }
    }
}
