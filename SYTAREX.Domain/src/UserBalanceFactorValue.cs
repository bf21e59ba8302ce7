/*
 * Holds one dated double value tied to a UserBalanceFactor, as a change-notifying entity that both
 * the data contract and Json.NET serializers carry with object references preserved. Setters store
 * a value only when it differs from the current one, then raise a notice under the property's
 * name. Assigning the UserBalanceFactor navigation wraps it in a private one-item change-tracking
 * collection and copies its Id into UserBalanceFactorId. The constructor registers both of those
 * property names as parent properties.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region UserBalanceFactorValue

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for UserBalanceFactorValue
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class UserBalanceFactorValue
        : ModelBase<UserBalanceFactorValue>, IEquatable<UserBalanceFactorValue>, ITrackable, IValidatedModel
    {
        #region Fields
        private int _Id;
        private DateTime _Date;
        private double _Value;
        private int _UserBalanceFactorId;
        private UserBalanceFactor _UserBalanceFactor;
        // Identifier to track entity
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Constructors
        /// <summary>
        /// The names are plain strings, so renaming UserBalanceFactor or
        /// UserBalanceFactorChangeTracker means changing these literals too.
        /// </summary>
        public UserBalanceFactorValue()
        {
            // Trackable entity properties
            ParentProperties.Add("UserBalanceFactor");
            ParentProperties.Add("UserBalanceFactorChangeTracker");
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
        /// Date
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is neither stored nor announced.
                if (Equals(value, _Date)) return;
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        [DataMember]
        public double Value
        {
            get { return _Value; }
            set
            {
                if (Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }

        /// <summary>
        /// UserBalanceFactorId
        /// </summary>
        [DataMember]
        public int UserBalanceFactorId
        {
            get { return _UserBalanceFactorId; }
            set
            {
                if (Equals(value, _UserBalanceFactorId)) return;
                _UserBalanceFactorId = value;
                NotifyPropertyChanged("UserBalanceFactorId");
            }
        }

        #endregion
        #region Navigation Properties

        [DataMember]
        public UserBalanceFactor UserBalanceFactor
        {
            get { return _UserBalanceFactor; }
            set
            {
                if (Equals(value, _UserBalanceFactor)) return;
                _UserBalanceFactor = value;
                // A new collection is built for every new parent and set to null when the parent
                // is cleared, so the previous tracker is dropped.
                UserBalanceFactorChangeTracker =
                    _UserBalanceFactor != null
                    ? new ChangeTrackingCollection<UserBalanceFactor>() { _UserBalanceFactor }
                    : null;
                // The key is copied before the UserBalanceFactor notice, so its handlers already
                // see the matching key; a factor with Id 7 sets UserBalanceFactorId to 7, and
                // clearing the factor later leaves 7 in place.
                if (_UserBalanceFactor != null)
                    UserBalanceFactorId = UserBalanceFactor.Id;
                NotifyPropertyChanged("UserBalanceFactor");
            }
        }

        private ChangeTrackingCollection<UserBalanceFactor> UserBalanceFactorChangeTracker { get; set; }
        #endregion

        #region Entity identifier

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<UserBalanceFactorValue> Members

        /// <summary>
        /// Explicitly implemented, so it runs only through an
        /// IEquatable&lt;UserBalanceFactorValue&gt; reference such as
        /// EqualityComparer&lt;T&gt;.Default; a call on the class type reaches the inherited Equals
        /// instead.
        /// </summary>
        bool IEquatable<UserBalanceFactorValue>.Equals(UserBalanceFactorValue other)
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
