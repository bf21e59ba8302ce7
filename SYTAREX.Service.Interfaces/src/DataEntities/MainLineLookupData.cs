/*
 * Describes a main line for lookup lists as a serializable data contract that implements
 * ILookupData. It carries the line's meter, main valve, filter program, four fert slots, status
 * and alarm, two owner pairs, map position and update times. MatchFilter lets a text search hit
 * Name or Description.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class MainLineLookupData : ILookupData
    {
        /// <summary>
        /// ItemFilter and AccessId lack DataMember, so data contract serialization drops them and
        /// receivers see 0.
        /// </summary>
        public int ItemFilter { get; set; }
        public int AccessId { get; set; }


        /// <summary>
        /// Backing fields for OwnerId and OwnerType; the properties only pass values through.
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

        /// <summary>
        /// A byte, so the meter type is limited to 0 to 255.
        /// </summary>
        [DataMember]
        public byte MeterType { get; set; }

        [DataMember]
        public int MeterID { get; set; }

        [DataMember]
        public int MainValve { get; set; }

        [DataMember]
        public int PulseUnit { get; set; }

        [DataMember]
        public int FilterProgramID { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int Alarm { get; set; }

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

        /// <summary>
        /// WDOwnerType is a plain int while OwnerType is an IccEntityType, so its values are not
        /// tied to that enum.
        /// </summary>
        [DataMember]
        public int WDOwnerId { get; set; }

        [DataMember]
        public int WDOwnerType { get; set; }

        [DataMember]
        public bool NotErasable { get; set; }


        /// <summary>
        /// True when str matches Name or, failing that, Description, with the same case and
        /// whole-word options for both.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                   SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        /// <summary>
        /// Fert1 to Fert4 are four fixed slots, so this object holds at most four such references.
        /// </summary>
        [DataMember]
        public int Fert1 { get; set; }

        [DataMember]
        public int Fert2 { get; set; }

        [DataMember]
        public int Fert3 { get; set; }

        [DataMember]
        public int Fert4 { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public int FertFarm { get; set; }


        [DataMember]
        public int OperationalDomain { get; set; }


        /// <summary>
        /// Nullable coordinates and zoom let a line with no map placement send null instead of 0.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        /// <summary>
        /// Nullable, so null can mark a time never recorded.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate { get; set; }

        [DataMember]
        public DateTime? LastSample { get; set; }

        [DataMember]
        public int PendingRequest { get; set; }

        [DataMember]
        public int ExStatus { get; set; }
    }
}
