/*
 * Describes an irrigation program for lookup lists as a serializable data contract that implements
 * ILookupData. It carries the program's group, main line, irrigation basis and quantity, owner and
 * map position. Text search through MatchFilter looks only at Name and Description.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class IrrProgLookupData : ILookupData
    {
        /// <summary>
        /// ItemFilter and AccessId have no DataMember attribute, so data contract serialization
        /// drops them and receivers see 0.
        /// </summary>
        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int GroupId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        [DataMember]
        public int InternalNumber { get; set; }

        [DataMember]
        public int GroupInternalNumber { get; set; }

        [DataMember]
        public int MainLineId { get; set; }

        /// <summary>
        /// A byte, so the value is limited to 0 to 255.
        /// </summary>
        [DataMember]
        public byte IrrigationBasis { get; set; }

        [DataMember]
        public double IrrQuantity { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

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


        [DataMember]
        public int OwnerId { get; set; }


        [DataMember]
        public IccEntityType OwnerType { get; set; }

        /// <summary>
        /// Nullable coordinates and zoom let a program without map placement send null rather than
        /// 0.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        [DataMember]
        public int ControlType { get; set; }
    }
}
