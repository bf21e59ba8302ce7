/*
 * Holds integer event type, group and domain codes, SMS and Email flags, a user key and a time
 * stamp for one User, as a change-notifying entity that the data contract and Json.NET serializers
 * carry with references preserved, so several of these can share one User object. Setters ignore
 * an assignment equal to the current value and otherwise store it and raise a notice by name.
 * Setting User rebuilds a private one-item change-tracking collection, announces User and then
 * copies the user's Id into UserId. The constructor registers both navigation-side names as parent
 * properties.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region UserGetEvent

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for UserGetEvent
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class UserGetEvent
        : ModelBase<UserGetEvent>, IEquatable<UserGetEvent>, ITrackable, IValidatedModel
    {
        #region Fields
        private int _Id;
        private int _EventType;
        private int _EventGroup;
        private int _Domain;
        private bool _SMS;
        private bool _Email;
        private int _UserId;
        private int _TimeStamp;
        private User _User;
        // Identifier to track entity
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Constructors
        /// <summary>
        /// Json.NET runs this parameterless constructor when it creates an instance, while the data
        /// contract serializer creates objects without running constructors.
        /// </summary>
        public UserGetEvent()
        {
            // Trackable entity properties
            ParentProperties.Add("User");
            ParentProperties.Add("UserChangeTracker");
        }
        #endregion

        #region Primitive properties

        public int GetId()
        {
            return Id;
        }
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// EventType
        /// </summary>
        [DataMember]
        public int EventType
        {
            get { return _EventType; }
            set
            {
                // A bare int with no range check, so any code value is accepted and announced.
                if (Equals(value, _EventType)) return;
                _EventType = value;
                NotifyPropertyChanged("EventType");
            }
        }

        /// <summary>
        /// EventGroup
        /// </summary>
        [DataMember]
        public int EventGroup
        {
            get { return _EventGroup; }
            set
            {
                if (Equals(value, _EventGroup)) return;
                _EventGroup = value;
                NotifyPropertyChanged("EventGroup");
            }
        }

        /// <summary>
        /// Domain
        /// </summary>
        [DataMember]
        public int Domain
        {
            get { return _Domain; }
            set
            {
                if (Equals(value, _Domain)) return;
                _Domain = value;
                NotifyPropertyChanged("Domain");
            }
        }

        /// <summary>
        /// SMS
        /// </summary>
        [DataMember]
        public bool SMS
        {
            get { return _SMS; }
            set
            {
                // Boxed bool equality means only a real flip raises a notice: false to true
                // notifies, true to true does nothing.
                if (Equals(value, _SMS)) return;
                _SMS = value;
                NotifyPropertyChanged("SMS");
            }
        }

        /// <summary>
        /// Email
        /// </summary>
        [DataMember]
        public bool Email
        {
            get { return _Email; }
            set
            {
                if (Equals(value, _Email)) return;
                _Email = value;
                NotifyPropertyChanged("Email");
            }
        }

        /// <summary>
        /// UserId
        /// </summary>
        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                // The User setter also writes this; assigning UserId directly leaves User
                // untouched, so the key and the object can differ until User is set again.
                if (Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// TimeStamp
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        #endregion
        #region Navigation Properties

        [DataMember]
        public User User
        {
            get { return _User; }
            set
            {
                if (Equals(value, _User)) return;
                _User = value;
                UserChangeTracker =
                    _User != null
                    ? new ChangeTrackingCollection<User>() { _User }
                    : null;
                // Raised before UserId is synchronized, so a User handler still reads the old key:
                // replacing a user with Id 3 by one with Id 12 announces User while UserId is 3,
                // then announces UserId.
                NotifyPropertyChanged("User");
                // Clearing User keeps UserId, so an event sent without its user keeps its user link.
                // For example, the user with Id 12 gives a key of 12, and null then leaves 12.
                if (_User != null)
                    UserId = _User.Id;
            }
        }

        /// <summary>
        /// Private and without DataMember or JsonProperty, so neither serializer writes it; a fresh
        /// collection replaces it on each User assignment.
        /// </summary>
        private ChangeTrackingCollection<User> UserChangeTracker { get; set; }
        #endregion

        #region Entity identifier

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<UserGetEvent> Members

        /// <summary>
        /// Explicit implementation, reached only through an IEquatable&lt;UserGetEvent&gt;
        /// reference; while EntityIdentifier is the default Guid the comparison falls back to the
        /// inherited Equals.
        /// </summary>
        bool IEquatable<UserGetEvent>.Equals(UserGetEvent other)
        {
            if (EntityIdentifier != default(Guid))
            {
                // Using trackable entity surrogate identifier
                return EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                // Using persistent identifier
                return this.Equals(other);
            }
        }

        #endregion
    }

    #endregion
}
