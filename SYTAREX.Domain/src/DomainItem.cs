/*
 * Links one entity, identified by a byte type code and an integer id, to a domain id, and can also
 * hold the Domain object itself. Primitive properties use the same compare, store and notify
 * setter pattern. The Domain navigation property also keeps a private single-item
 * ChangeTrackingCollection in step with its reference. The constructor registers both navigation
 * member names in ParentProperties before any property is set.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;
namespace SYTAREX.Domain {
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    public partial class DomainItem : ModelBase<DomainItem>, IEquatable<DomainItem>, ITrackable, IValidatedModel {
        /// <summary>
        /// Every instance adds the same two strings, and they must stay identical to the names of
        /// the Domain property and its private tracker declared further down.
        /// </summary>
        public DomainItem()
        {
            ParentProperties.Add("Domain");
            ParentProperties.Add("DomainChangeTracker");
        }

    
        #region Primitive Properties
    
        [JsonProperty]
        [DataMember]
	    private Guid _entityIdentity = default(Guid);

	    private int _Id;
	    public int GetId() {
            return this.Id;
        }
        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Object.Equals(value, _Id))
                    return;                
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
    
	    /// <summary>
	    /// A byte, so only codes 0 to 255 fit; the setter compares boxed bytes, so assigning the
	    /// same code again raises no change.
	    /// </summary>
	    private byte _EntityType;
	    /// <summary>
        /// Gets or sets the EntityType value.
        /// </summary>
        [DataMember]
        public byte EntityType
        {
            get { return _EntityType; }
            set
            {
                if (Object.Equals(value, _EntityType))
                    return;                
                _EntityType = value;
                NotifyPropertyChanged("EntityType");
            }
        }
    
	    private int _EntityId;
	    /// <summary>
        /// Gets or sets the EntityId value.
        /// </summary>
        [DataMember]
        public int EntityId
        {
            get { return _EntityId; }
            set
            {
                if (Object.Equals(value, _EntityId))
                    return;                
                _EntityId = value;
                NotifyPropertyChanged("EntityId");
            }
        }
    
	    private int _DomainId;
	    /// <summary>
        /// Gets or sets the DomainId value.
        /// </summary>
        [DataMember]
        public int DomainId
        {
            get { return _DomainId; }
            set
            {
                if (Object.Equals(value, _DomainId))
                    return;                
                _DomainId = value;
                NotifyPropertyChanged("DomainId");
            }
        }
    
	    private int _TimeStamp;
	    /// <summary>
        /// Gets or sets the TimeStamp value.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Object.Equals(value, _TimeStamp))
                    return;                
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
    
        #endregion
        
        #region Navigation Properties
    
        private Domain _Domain;
	    /// <summary>
	    /// Gets or sets the Domain.
	    /// </summary>
        [DataMember]
        public Domain Domain
        {
            get
            {
                return _Domain;
            }
            set
            {
                // Object.Equals returns true for the same instance or for two nulls, so assigning
                // the current Domain again skips rebuilding the tracker and skips the
                // notification.
                if (Object.Equals(value, _Domain))
                    return;
                
                _Domain = value;              
                // Rebuilt on every real change: a non-null Domain gets a new collection holding
                // just that object, and null clears the tracker. This happens before listeners are
                // notified, so handlers already see a matching tracker. DomainId is not changed
                // here; the key and the reference are set independently.
                DomainChangeTracker = _Domain != null ? new ChangeTrackingCollection<Domain> { _Domain } : null;
                NotifyPropertyChanged("Domain");
            }
        }

        private ChangeTrackingCollection<Domain> DomainChangeTracker { get; set; }
        #endregion

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Reached only through IEquatable&lt;DomainItem&gt;. A set EntityIdentifier makes equality
        /// depend on the GUID alone, and Guid.Empty falls back to Equals(object).
        /// </summary>
        bool IEquatable<DomainItem>.Equals(DomainItem other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }
    }
}
