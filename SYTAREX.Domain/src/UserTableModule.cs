using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;

[assembly: SuppressMessage("Style", "IDE1006")]

namespace SYTAREX.Domain
{
    /// <summary>
    ///     A type representing a row from the 'UserTableModule' table.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class UserTableModule : ModelBase<UserTableModule>,
        IEquatable<UserTableModule>, IValidatedModel
    {

        /// <summary>
        /// Carried in both JSON and data-contract payloads alongside the public identifier.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        ///     A primary identifier to identify the entity
        /// </summary>
        [JsonProperty, DataMember]
        Guid EntityIdentifier { get; set; }

        /// <summary>
        ///     Gets an indication whether the value of the
        ///     given instance equals the value of this instance.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        bool IEquatable<UserTableModule>.Equals(UserTableModule other)
        {
            // A non-empty identifier decides equality by value alone. With an empty identifier,
            // the comparison falls back to the base class.
            if (EntityIdentifier != Guid.Empty)
            {
                // If key properties are populated, compare on key values
                return EntityIdentifier == other.EntityIdentifier;
            }
            // Check reference equality
            return base.Equals(other);
        }

        /// <summary>
        /// Returns Id unchanged. It exists so callers can get the key through a method call.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
        private int _FieldUnitId;
        /// <summary>
        /// Gets or sets the value for the FieldUnitId property.
        /// </summary>
        [DataMember]
        public int FieldUnitId
        {
            get => _FieldUnitId;
            set
            {
                // Setting the same value again raises no notification and leaves the record
                // unmodified.
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged();
            }
        }

        private int _InternalNumber;
        /// <summary>
        /// Gets or sets the value for the InternalNumber property.
        /// </summary>
        [DataMember]
        public int InternalNumber
        {
            get => _InternalNumber;
            set
            {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged();
            }
        }

        private int? _Status;
        /// <summary>
        /// Gets or sets the value for the Status property.
        /// </summary>
        [DataMember]
        public int? Status
        {
            get => _Status;
            set
            {
                // Null and 0 are different values, so moving from null to 0 is reported as a
                // change.
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged();
            }
        }

        private DateTime? _LastSample;
        /// <summary>
        /// Gets or sets the value for the LastSample property.
        /// </summary>
        [DataMember]
        public DateTime? LastSample
        {
            get => _LastSample;
            set
            {
                // DateTime equality ignores Kind, so a change in Kind alone is not reported.
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged();
            }
        }

        private DateTime? _LastUpdate;
        /// <summary>
        /// Gets or sets the value for the LastUpdate property.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get => _LastUpdate;
            set
            {
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged();

            }

        }
        private int _TimeStamp;
        /// <summary>
        /// Gets or sets the value for the TimeStamp property.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // Any differing int, including 0, is reported as a change.
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged();

            }
        }

        private int _Id;
        /// <summary>
        /// Gets or sets the value for the Id property.
        /// </summary>
        [DataMember]
        public int Id
        {
            get => _Id;
            set
            {
                // GetId returns this value, so a change here changes the reported identifier.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged();
            }
        }
        
    }
}
