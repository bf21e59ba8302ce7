/*
 * Summarizes one hardware type for lookup views: a Count, output and failure indicators, a
 * nullable status, the time since which communication has been failing, and owner and map
 * position. MatchFilter searches Name, and searches Description only if Name fails. It has the
 * same indicator members as HWModuleViewLookupData but no rack, slot or address.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class HWTypeViewLookupData : ILookupData
    {
        public int ItemFilter { get; set; }

        /// <summary>
        /// This is not a data member, so, like ItemFilter, it is left out by
        /// DataContractSerializer.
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
        public int Count { get; set; }

        [DataMember]
        public bool HasOutputOn { get; set; }

        [DataMember]
        public SlotType HWTypeId { get; set; }

        /// <summary>
        /// This is nullable, so null stays distinct from 0 when sent.
        /// </summary>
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
