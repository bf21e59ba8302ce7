/*
 * Holds an integer user key, a view identifier, grid and profile strings and an integer time stamp
 * as an entity with change notices, serialized by both the data contract and Json.NET serializers
 * with object references preserved. It has no navigation property and no constructor, so UserId is
 * only a number here and nothing is registered as a parent property. Equality through IEquatable
 * compares the Guid EntityIdentifier once it is set and otherwise falls back to the inherited
 * Equals.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region UserCustomization

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for UserCustomization
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class UserCustomization
        : ModelBase<UserCustomization>, IEquatable<UserCustomization>, ITrackable, IValidatedModel
    {
        #region Fields
        private int _Id;
        private int _UserId;
        private string _ViewId;
        private string _Grid;
        private string _Profile;
        private int _TimeStamp;
        // Identifier to track entity
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Primitive properties

        /// <summary>
        /// Returns the Id property; an instance not yet given a key returns 0, the int default.
        /// </summary>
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
        /// UserId
        /// </summary>
        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                if (Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// ViewId
        /// </summary>
        [DataMember]
        public string ViewId
        {
            get { return _ViewId; }
            set
            {
                // String equality compares contents, so the same text in a different string
                // instance is ignored, as is null over null; null over any text counts as a
                // change.
                if (Equals(value, _ViewId)) return;
                _ViewId = value;
                NotifyPropertyChanged("ViewId");
            }
        }

        /// <summary>
        /// Grid
        /// </summary>
        [DataMember]
        public string Grid
        {
            get { return _Grid; }
            set
            {
                // The whole grid text is one string with no parsing or length check here, so any
                // content passes straight through to serialization.
                if (Equals(value, _Grid)) return;
                _Grid = value;
                NotifyPropertyChanged("Grid");
            }
        }

        /// <summary>
        /// Profile
        /// </summary>
        [DataMember]
        public string Profile
        {
            get { return _Profile; }
            set
            {
                if (Equals(value, _Profile)) return;
                _Profile = value;
                NotifyPropertyChanged("Profile");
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

        #region Entity identifier

        /// <summary>
        /// Private, yet the JsonProperty and DataMember attributes make both serializers write and
        /// read it, so the Guid travels with the entity; it stays the default Guid until assigned.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<UserCustomization> Members

        bool IEquatable<UserCustomization>.Equals(UserCustomization other)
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
