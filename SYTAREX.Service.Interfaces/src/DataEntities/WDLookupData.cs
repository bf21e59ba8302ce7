/*
 * Base lookup item for water distribution entities and the parent of the consumer point type. It
 * carries identity, domain and main line links, an optional disable time, maximum flow, owner, map
 * position and timestamps. ItemFilter is the only property without DataMember, so it is not
 * serialized.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class WDLookupData : ILookupData
    {
        public int ItemFilter { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public int AccessId { get; set; }
        [DataMember]
        public int ItemType { get; set; }
        [DataMember]
        public int DomainId { get; set; }
        [DataMember]
        public int MainLineId { get; set; }
        [DataMember]
        public DateTime? Disable { get; set; }
        [DataMember]
        public double MaxFlow { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IccEntityType OwnerType { get; set; }

        /// <summary>
        /// Public, so callers can filter through the class or through ILookupData; Name is tested
        /// first and Description only if Name fails.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

        [DataMember]
        public bool NotErasable { get; set; }

        [DataMember]
        public double? Latitude { get; set; }

        [DataMember]
        public double? Longitude { get; set; }

        [DataMember]
        public double? Zoom { get; set; }

        [DataMember]
        public DateTime? LastUpdate { get; set; }

        [DataMember]
        public DateTime? LastSample { get; set; }

        [DataMember]
        public int PendingRequest { get; set; }
    }
}
