/*
 * GISParam is a change-notifying entity that stores map view settings, namely Latitude, Longitude
 * and Zoom, for an entity identified by EntityType and EntityId on behalf of a UserId. It has its
 * own integer Id. Each property setter stores the value and raises NotifyPropertyChanged only when
 * the value differs. The class serializes through DataContract and Json.NET with reference
 * preservation. IEquatable equality compares a private GUID when one was deserialized.
 */
namespace SYTAREX.Domain
{
    using System;
    using SYTAREX.Resources;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;

    [DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    [Newtonsoft.Json.JsonObjectAttribute(IsReference=true)]
    public class GISParam : TrackableEntities.Client.ModelBase<GISParam>, System.IEquatable<GISParam>, TrackableEntities.ITrackable, IValidatedModel
    {
        /// <summary>
        /// Create a new GISParam object.
        /// </summary>
        public GISParam()
        {
        }
        /// <summary>
        /// Returns the same value as Id.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }
        [DataMemberAttribute()]
        public int EntityType
        {
            get
            {
                return this._entityType;
            }
            set
            {
                // No check ties EntityType and EntityId together. Each is stored and notified
                // independently, and zero is accepted like any other integer.
                if ((object.Equals(value, this._entityType) == false))
                {
                    this._entityType = value;
                    this.NotifyPropertyChanged("EntityType");
                }
            }
        }
        private int _entityType;
        [DataMemberAttribute()]
        public int EntityId
        {
            get
            {
                return this._entityId;
            }
            set
            {
                if ((object.Equals(value, this._entityId) == false))
                {
                    this._entityId = value;
                    this.NotifyPropertyChanged("EntityId");
                }
            }
        }
        private int _entityId;
        [DataMemberAttribute()]
        public int UserId
        {
            get
            {
                return this._userId;
            }
            set
            {
                if ((object.Equals(value, this._userId) == false))
                {
                    this._userId = value;
                    this.NotifyPropertyChanged("UserId");
                }
            }
        }
        private int _userId;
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
        public Nullable<double> Latitude
        {
            get
            {
                return this._latitude;
            }
            set
            {
                // No coordinate range is enforced, so any double or null is stored. Null over
                // null, or an identical value, raises no notification. NaN over NaN also counts as
                // equal, because double.Equals treats NaN as equal to NaN.
                if ((object.Equals(value, this._latitude) == false))
                {
                    this._latitude = value;
                    this.NotifyPropertyChanged("Latitude");
                }
            }
        }
        private Nullable<double> _latitude;
        [DataMemberAttribute()]
        public Nullable<double> Longitude
        {
            get
            {
                return this._longitude;
            }
            set
            {
                if ((object.Equals(value, this._longitude) == false))
                {
                    this._longitude = value;
                    this.NotifyPropertyChanged("Longitude");
                }
            }
        }
        private Nullable<double> _longitude;
        [DataMemberAttribute()]
        public Nullable<double> Zoom
        {
            get
            {
                return this._zoom;
            }
            set
            {
                // Zoom follows the same rules as the coordinates; no bounds are checked here.
                if ((object.Equals(value, this._zoom) == false))
                {
                    this._zoom = value;
                    this.NotifyPropertyChanged("Zoom");
                }
            }
        }
        private Nullable<double> _zoom;
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid EntityIdentifier { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid _entityIdentity = default(System.Guid);
        /// <summary>
        /// A non-empty EntityIdentifier makes equality a GUID match, which requires a non-null
        /// other. An empty one falls back to Equals(object) rather than recursing into this
        /// explicit implementation.
        /// </summary>
        bool System.IEquatable<SYTAREX.Domain.GISParam>.Equals(GISParam other)
        {
            if (EntityIdentifier != System.Guid.Empty)
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }
    }
}
