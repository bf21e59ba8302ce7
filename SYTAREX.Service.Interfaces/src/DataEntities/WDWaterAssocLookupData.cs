/*
 * Lookup item for a water association, holding its display units and decimal digit counts for
 * flow, volume and area, weekly values, owner and map position. Unlike the other lookup types
 * here, ItemFilter and AccessId are data members and are serialized with the object.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class WDWaterAssocLookupData : ILookupData
    {
        [DataMember]
        public int FlowUnit { get; set; }

        [DataMember]
        public int WaterVolumeUnit { get; set; }

        [DataMember]
        public int AreaUnit { get; set; }

        /// <summary>
        /// Each decimal digit count belongs to the unit of the same quantity above: flow, area or
        /// water volume.
        /// </summary>
        [DataMember]
        public int FlowDecimalDigits { get; set; }

        [DataMember]
        public int AreaDecimalDigits { get; set; }

        [DataMember]
        public int WaterVolumeDecimalDigits { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public int OngoingWeekMax { get; set; }

        [DataMember]
        public int OngoingWeekDefault { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }

        [DataMember]
        public int ItemFilter { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        /// <summary>
        /// Implemented explicitly, so MatchFilter can be called only through an ILookupData
        /// reference, not on a WDWaterAssocLookupData variable; it returns true when Name or
        /// Description matches.
        /// </summary>
        bool ILookupData.MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }
    }
}
