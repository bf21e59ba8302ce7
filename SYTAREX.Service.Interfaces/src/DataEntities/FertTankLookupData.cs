/*
 * Describes one fertilizer tank as a lookup item: identity and access fields, tank level figures,
 * map position, timestamps and owner. Every property except ItemFilter is a data member, so
 * ItemFilter is left out by the data-contract serializer and comes back as zero after
 * deserialization. MatchFilter lets a text search hit either the name or the description.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FertTankLookupData : ILookupData
    {
        public int ItemFilter { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int AccessId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int InternalNumber { get; set; }

        [DataMember]
        public int FertTypeID { get; set; }

        [DataMember]
        public double CurrQuantity { get; set; }

        [DataMember]
        public double TankSize { get; set; }

        [DataMember]
        public double MinQuantity { get; set; }


        /// <summary>
        /// Tests Name first and checks Description only when Name does not match; both checks get
        /// the same case and whole-word options.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }
        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }
        /// <summary>
        /// This attribute sits before the blank line but still applies to LastFillDate, so that
        /// date is serialized like the others.
        /// </summary>
        [DataMember]

        public DateTime? LastFillDate { get; set; }

        [DataMember]
        public DateTime? LastUpdate { get; set; }

        [DataMember]
        public int PendingRequest { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

    }
}
