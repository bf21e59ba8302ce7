/*
 * Describes a hardware module for lookup views: module and slot types, address, rack and slot
 * position, output and failure indicators, status and map position. MatchFilter searches Name and
 * then Description. The status and failure members are nullable, so a missing reading travels
 * separately from 0 or false.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class HWModuleViewLookupData : ILookupData
    {
        public int ItemFilter { get; set; }

        /// <summary>
        /// AccessId and ItemFilter are not data members, so DataContractSerializer does not
        /// serialize them.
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
        public int ModuleType { get; set; }

        [DataMember]
        public int SlotType { get; set; }

        [DataMember]
        public int Address { get; set; }

        /// <summary>
        /// Rack and Slot are bytes, so each ranges from 0 to 255.
        /// </summary>
        [DataMember]
        public byte Rack { get; set; }

        [DataMember]
        public byte Slot { get; set; }

        [DataMember]
        public bool HasOutputOn { get; set; }

        /// <summary>
        /// The int property SlotType and the enum type of HWTypeId share a name. In a type
        /// position, C# resolves SlotType to the type and not to the property.
        /// </summary>
        [DataMember]
        public SlotType HWTypeId { get; set; }

        [DataMember]
        public int? Status { get; set; }

        [DataMember]
        public bool? ACFailure { get; set; }

        [DataMember]
        public bool? AcOverCurrent { get; set; }

        [DataMember]
        public DateTime? CommFailureSince { get; set; }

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
        public bool NotErasable { get; set; }

        [DataMember]
        public double? Latitude { get; set; }
        [DataMember]
        public double? Longitude { get; set; }
        [DataMember]
        public double? Zoom { get; set; }
    }
}
