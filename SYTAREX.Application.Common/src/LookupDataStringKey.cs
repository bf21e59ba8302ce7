// ===============================================================================
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

// ===============================================================================

namespace SYTAREX.Application
{
    /// <summary>
    /// Lookup item keyed by a string Key in addition to the integer Id. Every property except
    /// ItemFilter and AccessId is a data member, so those two are dropped when the object goes
    /// through the data-contract serializer.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LookupDataStringKey : ILookupData
    {
        // ----------------------------------------------------------------------- Constructors

        public LookupDataStringKey()
        { }

        /// <summary>
        /// Sets only Key, Id, Name and Description; ItemType, the owner fields, NotErasable and the
        /// coordinates keep their defaults (0, default enum, false, null).
        /// </summary>
        public LookupDataStringKey(string key, int id, string name, string description)
        {
            Key = key;
            Id = id;
            Name = name;
            Description = description;
        }

        // ----------------------------------------------------------------------- Properties
        // ! Exclude ItemFilter and AccessId
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public int ItemType { get; set; }
        [DataMember]
        public int OwnerId { get; set; }
        [DataMember]
        public IccEntityType OwnerType { get; set; }
        [DataMember]
        public bool NotErasable { get; set; }
        // Non DataMember  properties
        public int ItemFilter { get; set; }
        public int AccessId { get; set; }

        // ----------------------------------------------------------------------- Functions
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            // Succeeds if either Name or Description matches, whereas IdText checks only the name.
            // A null Name or Description is passed unchanged to SearchUtility.FieldMatch.
            return (SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord));
        }
        /// <summary>
        /// The coordinates are nullable, so an item with no position differs from one at 0,0;
        /// unlike ItemFilter and AccessId, they are serialized.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }
        [DataMember]
        public double? Longitude { get; set; }
        [DataMember]
        public double? Zoom { get; set; }
    }
    // ===============================================================================
}
