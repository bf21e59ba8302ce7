/*
 * LastDone is a change-notifying record of when an element type, held as an integer ElementType,
 * was last updated. Alongside that it keeps a nullable LastUpdate time and an integer TimeStamp.
 * Setters notify only on real changes. Equality uses the private GUID identifier when set.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;
    
    
    [DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    [Newtonsoft.Json.JsonObjectAttribute(IsReference=true)]
    public class LastDone : TrackableEntities.Client.ModelBase<LastDone>, System.IEquatable<LastDone>, TrackableEntities.ITrackable, IValidatedModel
    {
        /// <summary>
        /// Returns the same value as Id.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }
        [DataMemberAttribute()]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((object.Equals(value, this._Id) == false))
                {
                    this._Id = value;
                    this.NotifyPropertyChanged("Id");
                }
            }
        }
        private int _Id;
        [DataMemberAttribute()]
        public int ElementType
        {
            get
            {
                return this._ElementType;
            }
            set
            {
                if ((object.Equals(value, this._ElementType) == false))
                {
                    this._ElementType = value;
                    this.NotifyPropertyChanged("ElementType");
                }
            }
        }
        private int _ElementType;
        [DataMemberAttribute()]
        public Nullable<System.DateTime> LastUpdate
        {
            get
            {
                return this._LastUpdate;
            }
            set
            {
                // DateTime equality ignores Kind. An equal tick count with a different Kind raises
                // nothing and keeps the stored value, while null over null is also treated as
                // unchanged.
                if ((object.Equals(value, this._LastUpdate) == false))
                {
                    this._LastUpdate = value;
                    this.NotifyPropertyChanged("LastUpdate");
                }
            }
        }
        private Nullable<System.DateTime> _LastUpdate;
        [DataMemberAttribute()]
        public int TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                // This is a plain integer with no link to LastUpdate. Updating one does not touch
                // the other.
                if ((object.Equals(value, this._TimeStamp) == false))
                {
                    this._TimeStamp = value;
                    this.NotifyPropertyChanged("TimeStamp");
                }
            }
        }
        private int _TimeStamp;
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid EntityIdentifier { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid _entityIdentity = default(System.Guid);
        /// <summary>
        /// When EntityIdentifier is set, other must be non-null and only the GUIDs are compared.
        /// Otherwise the call falls back to Equals(object).
        /// </summary>
        bool System.IEquatable<SYTAREX.Domain.LastDone>.Equals(LastDone other)
        {
            if (EntityIdentifier != System.Guid.Empty)
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }

        /// <summary>
        /// Create a new LastDone object.
        /// </summary>
        public LastDone()
        {
        }
    }
}
