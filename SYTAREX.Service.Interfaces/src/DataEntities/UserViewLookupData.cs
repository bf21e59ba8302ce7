/*
 * Describes a user view in lookup lists: identity, item type, a parent view number, owner, an
 * erasable flag and map position. MatchFilter searches Name and then Description through
 * SearchUtility.FieldMatch. OwnerId and OwnerType are backed by explicit private fields, and
 * AccessId and ItemFilter are outside the data contract.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class UserViewLookupData : ILookupData
    {
        /// <summary>
        /// These are the backing fields for OwnerId and OwnerType. DataContractSerializer reaches
        /// them only through those properties.
        /// </summary>
        private int ownerId;
        private IccEntityType ownerType;
        public int ItemFilter { get; set; }

        public int AccessId { get; set; }

        #region Membros de ILookupItem

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int ItemType { get; set; }

        /// <summary>
        /// This is a plain int. Nothing here checks that it refers to an existing view or that it
        /// differs from Id.
        /// </summary>
        [DataMember]
        public int ParentView { get; set; }

        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SearchUtility.FieldMatch(Name, str, caseSensitive, wholeWord) ||
                    SearchUtility.FieldMatch(Description, str, caseSensitive, wholeWord);
        }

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

        #endregion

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
