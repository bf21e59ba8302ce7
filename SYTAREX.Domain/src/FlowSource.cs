/*
 * FlowSource is a change-notifying entity for a flow source. It holds identity and descriptive
 * text, MaxFlowAlert and MaxFlowError thresholds, the detected maximum flow with its time, a valve
 * count, a status, detail text and update metadata. It also carries three ChangeTrackingCollection
 * navigation properties: Parents and Children, both of FlowSource, and FlowSourceUsers. The
 * constructor creates all three and registers their names with the base class's
 * ExcludedProperties. Scalar setters raise NotifyPropertyChanged only when the value actually
 * changes. FlowSourceUsers additionally ties its collection to this entity through SetOwner.
 */
namespace SYTAREX.Domain
{
    using System;
    using SYTAREX.Resources;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;
    using System.Data.SqlClient;
    using SYTAREX.Common;
    
    [DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    [Newtonsoft.Json.JsonObjectAttribute(IsReference=true)]
    public class FlowSource : TrackableEntities.Client.ModelBase<FlowSource>, System.IEquatable<FlowSource>, TrackableEntities.ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Create a new FlowSource object.
        /// </summary>
        public FlowSource()
        {
            // The collections are created here, so a newly constructed FlowSource never has null
            // navigation collections. FlowSourceUsers is assigned through its property setter, so
            // SetOwner runs for it at construction. Parents and Children are plain auto-properties
            // and get no owner.
            this.Parents = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSource>();
            this.Children = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSource>();
            this.FlowSourceUsers = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSourceUser>();
            
            // Track navigation properties
            this.ExcludedProperties.Add("Parents");
            // These strings must match the property names exactly, the same names the setters pass
            // to NotifyPropertyChanged. Renaming a navigation property therefore means updating
            // both places.
            this.ExcludedProperties.Add("Children");
            this.ExcludedProperties.Add("FlowSourceUsers");
        }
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
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                if ((object.Equals(value, this._Name) == false))
                {
                    this._Name = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }
        private string _Name;
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if ((object.Equals(value, this._Description) == false))
                {
                    this._Description = value;
                    this.NotifyPropertyChanged("Description");
                }
            }
        }
        private string _Description;
        [DataMemberAttribute()]
        public double MaxFlowAlert
        {
            get
            {
                return this._MaxFlowAlert;
            }
            set
            {
                // object.Equals on boxed doubles uses double.Equals. NaN assigned over NaN counts
                // as equal and raises nothing, and 0.0 over -0.0 is also treated as unchanged. No
                // range or ordering between MaxFlowAlert and MaxFlowError is enforced here.
                if ((object.Equals(value, this._MaxFlowAlert) == false))
                {
                    this._MaxFlowAlert = value;
                    this.NotifyPropertyChanged("MaxFlowAlert");
                }
            }
        }
        private double _MaxFlowAlert;
        [DataMemberAttribute()]
        public double MaxFlowError
        {
            get
            {
                return this._MaxFlowError;
            }
            set
            {
                if ((object.Equals(value, this._MaxFlowError) == false))
                {
                    this._MaxFlowError = value;
                    this.NotifyPropertyChanged("MaxFlowError");
                }
            }
        }
        private double _MaxFlowError;
        [DataMemberAttribute()]
        public int AccessId
        {
            get
            {
                return this._AccessId;
            }
            set
            {
                if ((object.Equals(value, this._AccessId) == false))
                {
                    this._AccessId = value;
                    this.NotifyPropertyChanged("AccessId");
                }
            }
        }
        private int _AccessId;
        [DataMemberAttribute()]
        public int Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((object.Equals(value, this._Status) == false))
                {
                    this._Status = value;
                    this.NotifyPropertyChanged("Status");
                }
            }
        }
        private int _Status;
        [DataMemberAttribute()]
        public int ValvesCount
        {
            get
            {
                return this._ValvesCount;
            }
            set
            {
                if ((object.Equals(value, this._ValvesCount) == false))
                {
                    this._ValvesCount = value;
                    this.NotifyPropertyChanged("ValvesCount");
                }
            }
        }
        private int _ValvesCount;
        [DataMemberAttribute()]
        public double MaxFlowDetected
        {
            get
            {
                return this._MaxFlowDetected;
            }
            set
            {
                if ((object.Equals(value, this._MaxFlowDetected) == false))
                {
                    this._MaxFlowDetected = value;
                    this.NotifyPropertyChanged("MaxFlowDetected");
                }
            }
        }
        private double _MaxFlowDetected;
        [DataMemberAttribute()]
        public string Details
        {
            get
            {
                return this._Details;
            }
            set
            {
                if ((object.Equals(value, this._Details) == false))
                {
                    this._Details = value;
                    this.NotifyPropertyChanged("Details");
                }
            }
        }
        private string _Details;
        [DataMemberAttribute()]
        public Nullable<System.DateTime> LastUpdateDetails
        {
            get
            {
                return this._LastUpdateDetails;
            }
            set
            {
                // Boxed nullable comparison treats null over null as equal, so clearing an already
                // empty value raises no notification.
                if ((object.Equals(value, this._LastUpdateDetails) == false))
                {
                    this._LastUpdateDetails = value;
                    this.NotifyPropertyChanged("LastUpdateDetails");
                }
            }
        }
        private Nullable<System.DateTime> _LastUpdateDetails;
        [DataMemberAttribute()]
        public System.DateTime MaxFlowDateTime
        {
            get
            {
                return this._MaxFlowDateTime;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind, such as Local versus Utc with equal ticks, counts
                // as unchanged and keeps the old Kind. An unset value is DateTime.MinValue,
                // because this property is not nullable.
                if ((object.Equals(value, this._MaxFlowDateTime) == false))
                {
                    this._MaxFlowDateTime = value;
                    this.NotifyPropertyChanged("MaxFlowDateTime");
                }
            }
        }
        private System.DateTime _MaxFlowDateTime;
        [DataMemberAttribute()]
        public string UpdatedByUserName
        {
            get
            {
                return this._UpdatedByUserName;
            }
            set
            {
                if ((object.Equals(value, this._UpdatedByUserName) == false))
                {
                    this._UpdatedByUserName = value;
                    this.NotifyPropertyChanged("UpdatedByUserName");
                }
            }
        }
        private string _UpdatedByUserName;
        [DataMemberAttribute()]
        public Nullable<int> UpdateByUserId
        {
            get
            {
                return this._UpdateByUserId;
            }
            set
            {
                // Nothing here links this nullable id to UpdatedByUserName; each one is set and
                // notified on its own.
                if ((object.Equals(value, this._UpdateByUserId) == false))
                {
                    this._UpdateByUserId = value;
                    this.NotifyPropertyChanged("UpdateByUserId");
                }
            }
        }
        private Nullable<int> _UpdateByUserId;
        [DataMemberAttribute()]
        public int TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                if ((object.Equals(value, this._TimeStamp) == false))
                {
                    this._TimeStamp = value;
                    this.NotifyPropertyChanged("TimeStamp");
                }
            }
        }
        private int _TimeStamp;
        /// <summary>
        /// Unlike FlowSourceUsers, these auto-properties raise no notification and call no SetOwner
        /// when they are replaced. Both are serialized, and the reference handling on the class
        /// lets the parent and child links between FlowSource instances form cycles.
        /// </summary>
        [DataMemberAttribute()]
        public TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSource> Parents { get; set; }
        [DataMemberAttribute()]
        public TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSource> Children { get; set; }
        [DataMemberAttribute()]
        public TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSourceUser> FlowSourceUsers
        {
            get
            {
                return this._FlowSourceUsers;
            }
            set
            {
                // Assigning the same collection instance again does nothing. A different instance,
                // including null, replaces the field and raises the notification before the owner
                // is set.
                if ((object.Equals(value, this._FlowSourceUsers) == false))
                {
                    this._FlowSourceUsers = value;
                    this.NotifyPropertyChanged("FlowSourceUsers");
                    if ((this._FlowSourceUsers != null))
                    {
                        // SetOwner registers this entity and the property name with the new
                        // collection, linking its FlowSourceUser items to this parent. Null skips
                        // the call.
                        this._FlowSourceUsers.SetOwner(this, "FlowSourceUsers");
                    }
                }
            }
        }
        private TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.FlowSourceUser> _FlowSourceUsers;
        /// <summary>
        /// This is private and assigned by nothing in this class, so only deserialization can fill
        /// it. It decides which branch the equality below takes.
        /// </summary>
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid EntityIdentifier { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid _entityIdentity = default(System.Guid);
        /// <summary>
        /// A non-empty EntityIdentifier makes equality depend only on matching GUIDs, and other
        /// must then not be null. Otherwise the call falls back to Equals(object), because the
        /// explicit interface member is not reachable through this.
        /// </summary>
        bool System.IEquatable<SYTAREX.Domain.FlowSource>.Equals(FlowSource other)
        {
            if (EntityIdentifier != System.Guid.Empty)
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }
    }
}
