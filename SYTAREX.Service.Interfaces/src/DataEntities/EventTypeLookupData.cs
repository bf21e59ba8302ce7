/*
 * Describes an event type for lookup lists and transfer: identity, owner, an erasable flag, popup,
 * e-mail and SMS notification switches, and map position. MatchFilter searches Name and then
 * Description through SearchUtility.FieldMatch. Unlike several sibling lookup classes, AccessId is
 * a data member here, while ItemFilter is not.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class EventTypeLookupData : ILookupData
    {
        /// <summary>
        /// These are the backing fields for OwnerId and OwnerType. The data members are the
        /// properties, so DataContractSerializer reads and writes these fields through those
        /// accessors.
        /// </summary>
        private int ownerId;
        private IccEntityType ownerType;
        public int ItemFilter { get; set; }

        #region Membros de ILookupItem

        [DataMember] 
        public int AccessId { get; set; }
        [DataMember] 
        public int Id { get; set; }
        [DataMember] 
        public string Name { get; set; }
        [DataMember] 
        public string Description { get; set; }
        [DataMember] 
        public int ItemType { get; set; }

        /// <summary>
        /// Returns true if Name matches. Description is tested only when Name does not match.
        /// </summary>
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
        public bool PopupNotify { get; set; }
        [DataMember]
        public bool EMailNotify { get; set; }
        [DataMember]
        public bool SmsNotify { get; set; }
              

        [DataMember]
        public double? Latitude { get; set; }
        [DataMember]
        public double? Longitude { get; set; }
        [DataMember]
        public double? Zoom { get; set; }

    }
}
