/*
 * Describes a fertilizer pump for lookup lists as a serializable data contract that implements
 * ILookupData. It carries the pump's meter, output, tank, owner, map position, update times and
 * pause state. MatchFilter lets a text search hit the pump by its Name or Description.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FertPumpLookupData : ILookupData
    {
        /// <summary>
        /// ItemFilter and AccessId have no DataMember attribute, so data contract serialization
        /// leaves them out and the receiver sees 0.
        /// </summary>
        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        /// <summary>
        /// Backing fields for OwnerId and OwnerType; those properties only read and write them.
        /// </summary>
        private int ownerId;
        private IccEntityType ownerType;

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
        public int MeterID { get; set; }

        [DataMember]
        public int PulseUnit { get; set; }


        /// <summary>
        /// Returns true when str matches Name or Description, applying the same case and whole-word
        /// options to both; the || skips Description once Name matches.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                   SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int OwnerId
        {
            get { return ownerId; }
            set { ownerId = value; }
        }

        [DataMember]
        public IccEntityType OwnerType
        {
            get { return ownerType; }
            set { ownerType = value; }
        }

        [DataMember]
        public bool NotErasable { get; set; }

        [DataMember]
        public int OutputId { get; set; }

        [DataMember]
        public int FertTankId { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }


        /// <summary>
        /// Latitude, Longitude and Zoom are nullable, so a pump with no map placement can send null
        /// rather than 0.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        /// <summary>
        /// LastUpdate and LastSample are nullable, so null can stand for a time never recorded.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate { get; set; }

        [DataMember]
        public DateTime? LastSample { get; set; }

        [DataMember]
        public int PendingRequest { get; set; }


        [DataMember]
        public double MaxFertRatio { get; set; }

        [DataMember]
        public double MaxLiterPerDunam { get; set; }

        [DataMember]
        public int PauseStatus { get; set; }

        /// <summary>
        /// Nullable, so null can mean no pause end time is set.
        /// </summary>
        [DataMember]
        public DateTime? PauseUntil { get; set; }
    }
}
