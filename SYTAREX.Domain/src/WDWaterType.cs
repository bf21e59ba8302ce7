/*
 * WDWaterType is a change-notifying entity for a water type. It has a name, description, access
 * id, unit id, pending-request counter, last-update time and TimeStamp. It owns a
 * WDWaterTypePrices collection and refers to one WDWaterAssoc. The constructor creates the price
 * collection through its setter, which ties the collection to this entity with SetOwner. It also
 * registers the navigation property names with the base class. The WDWaterAssoc setter keeps the
 * WDWaterAssocId key and a private one-item tracking collection in step with the reference. Scalar
 * setters raise NotifyPropertyChanged only on changed values.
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
    public class WDWaterType : TrackableEntities.Client.ModelBase<WDWaterType>, System.IEquatable<WDWaterType>, TrackableEntities.ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Create a new WDWaterType object.
        /// </summary>
        public WDWaterType()
        {
            // Assigning through the property setter, rather than the field, makes SetOwner run at
            // construction. A new instance therefore starts with an owned, empty price collection.
            this.WDWaterTypePrices = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.WDWaterTypePrice>();
            
            // Track navigation properties
            this.ExcludedProperties.Add("WDWaterTypePrices");
            // These names must match the WDWaterAssoc property and its private tracker exactly,
            // just as WDWaterTypePrices must match its own NotifyPropertyChanged name.
            this.ParentProperties.Add("WDWaterAssoc");
            this.ParentProperties.Add("WDWaterAssocChangeTracker");
        }
        /// <summary>
        /// Returns the same value as Id.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }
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
        public TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.WDWaterTypePrice> WDWaterTypePrices
        {
            get
            {
                return this._WDWaterTypePrices;
            }
            set
            {
                if ((object.Equals(value, this._WDWaterTypePrices) == false))
                {
                    this._WDWaterTypePrices = value;
                    this.NotifyPropertyChanged("WDWaterTypePrices");
                    if ((this._WDWaterTypePrices != null))
                    {
                        // SetOwner links the new collection and its price items to this entity
                        // under this property name. A null collection is stored without an owner.
                        this._WDWaterTypePrices.SetOwner(this, "WDWaterTypePrices");
                    }
                }
            }
        }
        private TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.WDWaterTypePrice> _WDWaterTypePrices;
        [DataMemberAttribute()]
        public int WDWaterAssocId
        {
            get
            {
                return this._WDWaterAssocId;
            }
            set
            {
                // Setting the key directly leaves WDWaterAssoc unchanged. Key and reference can
                // disagree until a different association object is assigned.
                if ((object.Equals(value, this._WDWaterAssocId) == false))
                {
                    this._WDWaterAssocId = value;
                    this.NotifyPropertyChanged("WDWaterAssocId");
                }
            }
        }
        private int _WDWaterAssocId;
        [DataMemberAttribute()]
        public SYTAREX.Domain.WDWaterAssoc WDWaterAssoc
        {
            get
            {
                return this._WDWaterAssoc;
            }
            set
            {
                if ((object.Equals(value, this._WDWaterAssoc) == false))
                {
                    this._WDWaterAssoc = value;
                    // The new reference is wrapped in a fresh one-item tracking collection, and
                    // null drops the wrapper. This happens before the notification, so handlers
                    // see the current tracker.
                    this.WDWaterAssocChangeTracker = (_WDWaterAssoc == null ? null : new ChangeTrackingCollection<WDWaterAssoc> { _WDWaterAssoc });
                    this.NotifyPropertyChanged("WDWaterAssoc");
                    if ((_WDWaterAssoc != null))
                    {
                        // The key is copied at assignment only. An association with Id 3 gives
                        // WDWaterAssocId 3, and null gives 0. A later change to that association's
                        // Id is not picked up, since reassigning the same object is skipped.
                        this.WDWaterAssocId = _WDWaterAssoc.Id;
                    }
                    else
                    {
                        this.WDWaterAssocId = default(int);
                    }
                }
            }
        }
        private SYTAREX.Domain.WDWaterAssoc _WDWaterAssoc;
        private TrackableEntities.Client.ChangeTrackingCollection<WDWaterAssoc> WDWaterAssocChangeTracker { get; set; }
        [DataMemberAttribute()]
        public Nullable<System.DateTime> LastUpdate
        {
            get
            {
                return this._LastUpdate;
            }
            set
            {
                if ((object.Equals(value, this._LastUpdate) == false))
                {
                    this._LastUpdate = value;
                    this.NotifyPropertyChanged("LastUpdate");
                }
            }
        }
        private Nullable<System.DateTime> _LastUpdate;
        [DataMemberAttribute()]
        public int PendingRequest
        {
            get
            {
                return this._PendingRequest;
            }
            set
            {
                // This is a plain counter with no range check. Negative values are stored like any
                // other.
                if ((object.Equals(value, this._PendingRequest) == false))
                {
                    this._PendingRequest = value;
                    this.NotifyPropertyChanged("PendingRequest");
                }
            }
        }
        private int _PendingRequest;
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
        [DataMemberAttribute()]
        public int UnitId
        {
            get
            {
                return this._UnitId;
            }
            set
            {
                if ((object.Equals(value, this._UnitId) == false))
                {
                    this._UnitId = value;
                    this.NotifyPropertyChanged("UnitId");
                }
            }
        }
        private int _UnitId;
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid EntityIdentifier { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid _entityIdentity = default(System.Guid);
        /// <summary>
        /// With a non-empty EntityIdentifier, two instances are equal when their GUIDs match, and
        /// other must not be null. With an empty one, the call falls back to Equals(object).
        /// </summary>
        bool System.IEquatable<SYTAREX.Domain.WDWaterType>.Equals(WDWaterType other)
        {
            if (EntityIdentifier != System.Guid.Empty)
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }
    }
}
