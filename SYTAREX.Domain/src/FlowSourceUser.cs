/*
 * FlowSourceUser is a change-notifying link entity that pairs a FlowSource with a user id and an
 * integer Authority. The FlowSource navigation setter keeps two things in step: the FlowSourceId
 * foreign key, and a private one-item ChangeTrackingCollection that wraps the referenced
 * FlowSource. The constructor registers both of those property names as ParentProperties of the
 * base class. Equality works as on the other entities: it uses the private GUID identifier when
 * set and otherwise falls back.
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
    public class FlowSourceUser : TrackableEntities.Client.ModelBase<FlowSourceUser>, System.IEquatable<FlowSourceUser>, TrackableEntities.ITrackable, IValidatedModel
    {
        /// <summary>
        /// Create a new FlowSourceUser object.
        /// </summary>
        public FlowSourceUser()
        {
            
            // Track navigation properties
            this.ParentProperties.Add("FlowSource");
            // These strings must equal the navigation property names used in the setter and in the
            // tracker property. Renaming either one requires changing them here too.
            this.ParentProperties.Add("FlowSourceChangeTracker");
        }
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
        public int FlowSourceId
        {
            get
            {
                return this._FlowSourceId;
            }
            set
            {
                // Setting FlowSourceId directly leaves the FlowSource reference untouched. The key
                // and the navigation property can therefore disagree until FlowSource is assigned
                // again.
                if ((object.Equals(value, this._FlowSourceId) == false))
                {
                    this._FlowSourceId = value;
                    this.NotifyPropertyChanged("FlowSourceId");
                }
            }
        }
        private int _FlowSourceId;
        [DataMemberAttribute()]
        public int UserId
        {
            get
            {
                return this._UserId;
            }
            set
            {
                if ((object.Equals(value, this._UserId) == false))
                {
                    this._UserId = value;
                    this.NotifyPropertyChanged("UserId");
                }
            }
        }
        private int _UserId;
        [DataMemberAttribute()]
        public int Authority
        {
            get
            {
                return this._Authority;
            }
            set
            {
                if ((object.Equals(value, this._Authority) == false))
                {
                    this._Authority = value;
                    this.NotifyPropertyChanged("Authority");
                }
            }
        }
        private int _Authority;
        [DataMemberAttribute()]
        public SYTAREX.Domain.FlowSource FlowSource
        {
            get
            {
                return this._FlowSource;
            }
            set
            {
                if ((object.Equals(value, this._FlowSource) == false))
                {
                    this._FlowSource = value;
                    // Each new reference gets a fresh one-item collection wrapping it, and null
                    // clears the wrapper. The wrapper is replaced before NotifyPropertyChanged
                    // runs, so handlers see the new tracker.
                    this.FlowSourceChangeTracker = (_FlowSource == null ? null : new ChangeTrackingCollection<FlowSource> { _FlowSource });
                    this.NotifyPropertyChanged("FlowSource");
                    if ((_FlowSource != null))
                    {
                        // The key is copied once at assignment. If a FlowSource with Id 7 is
                        // assigned, FlowSourceId becomes 7 and raises its own notification. A
                        // later change to that FlowSource's Id is not copied, and reassigning the
                        // same object is ignored by the equality check above. Assigning null
                        // resets the key to 0.
                        this.FlowSourceId = _FlowSource.Id;
                    }
                    else
                    {
                        this.FlowSourceId = default(int);
                    }
                }
            }
        }
        private SYTAREX.Domain.FlowSource _FlowSource;
        private TrackableEntities.Client.ChangeTrackingCollection<FlowSource> FlowSourceChangeTracker { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid EntityIdentifier { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid _entityIdentity = default(System.Guid);
        /// <summary>
        /// With EntityIdentifier set, other must be non-null and only the GUIDs decide equality.
        /// Without it, the call falls back to Equals(object).
        /// </summary>
        bool System.IEquatable<SYTAREX.Domain.FlowSourceUser>.Equals(FlowSourceUser other)
        {
            if (EntityIdentifier != System.Guid.Empty)
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }
    }
}
