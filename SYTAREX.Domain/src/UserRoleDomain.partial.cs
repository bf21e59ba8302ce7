/*
 * Holds integer role and domain codes, a user key and a time stamp for one User, as a
 * change-notifying entity that both the data contract and Json.NET serializers carry with object
 * references preserved. Setters store and announce a value only when it differs from the current
 * one. The User navigation is kept in step with UserId and wrapped in a private one-item
 * change-tracking collection, and the constructor registers both of those names as parent
 * properties. IEquatable equality prefers the Guid EntityIdentifier.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region UserRoleDomain

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for UserRoleDomain
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class UserRoleDomain
        : ModelBase<UserRoleDomain>, IEquatable<UserRoleDomain>, ITrackable, IValidatedModel
    {
        #region Fields
        private int _Id;
        private int _Role;
        private int _Domain;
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
        /// The names are string literals, so renaming User or UserChangeTracker requires changing
        /// them here as well.
        /// </summary>
        public UserRoleDomain()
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
        /// Role
        /// </summary>
        [DataMember]
        public int Role
        {
            get { return _Role; }
            set
            {
                // A plain int code with no range check; setting the current role again raises no
                // notice.
                if (Equals(value, _Role)) return;
                _Role = value;
                NotifyPropertyChanged("Role");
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
        /// UserId
        /// </summary>
        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                // Assigned directly it changes only the key; User keeps whatever object it held,
                // so the two agree only after User is next set to a non-null user.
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
            // The User change is raised first and the UserId synchronization second. A null User
            // keeps UserId.
            set
            {
                // The static object.Equals returns true for the same reference or two nulls and
                // otherwise defers to the new value's own Equals, so reassigning the same user
                // does nothing.
                if (Equals(value, _User)) return;
                _User = value;
                UserChangeTracker =
                    _User != null
                    ? new ChangeTrackingCollection<User>() { _User }
                    : null;
                NotifyPropertyChanged("User");
                // The Id is read once here, so a later change to the user's own Id is not copied
                // until User is assigned again; reassigning the same object is stopped by the
                // check above.
                if (_User != null)
                    UserId = _User.Id;
            }
        }

        private ChangeTrackingCollection<User> UserChangeTracker { get; set; }
        #endregion

        #region Entity identifier

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<UserRoleDomain> Members

        bool IEquatable<UserRoleDomain>.Equals(UserRoleDomain other)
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
