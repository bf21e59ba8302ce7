/*
 * Represents one entity entry belonging to a NetProtect: the entity key, its type, an inlet flag,
 * and the last quantity and flow, both nullable. Scalar setters skip equal values, and otherwise
 * store the value and raise PropertyChanged with the property name. Assigning NetProtect wraps it
 * in a one-item ChangeTrackingCollection and raises its notification. It then sets NetProtectId
 * from the assigned object's Id, or to 0 for null. The constructor registers the reference and its
 * tracker as parent properties.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;

    /// <summary>
    /// NetProtectItem Model
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class NetProtectItem : TrackableEntities.Client.ModelBase<NetProtectItem>, IEquatable<NetProtectItem>, ITrackable, IValidatedModel
    {
        #region Primitive Properties
		
        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMemberAttribute()]
        private Guid _entityIdentity;
		
        private int _Id;
	    [System.Runtime.Serialization.DataMember]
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
			
        private int _NetProtectId;
	    [System.Runtime.Serialization.DataMember]
	    public int NetProtectId
	    {
	        get { return _NetProtectId; }
	        set
	        {
	            if (Equals(value, _NetProtectId)) return;
	            _NetProtectId = value;
	            NotifyPropertyChanged("NetProtectId");
	        }
	    }
			
        private int _Entity;
	    [System.Runtime.Serialization.DataMember]
	    public int Entity
	    {
	        get { return _Entity; }
	        set
	        {
	            if (Equals(value, _Entity)) return;
	            _Entity = value;
	            NotifyPropertyChanged("Entity");
	        }
	    }
			
        private int _EntityType;
	    [System.Runtime.Serialization.DataMember]
	    public int EntityType
	    {
	        get { return _EntityType; }
	        set
	        {
	            if (Equals(value, _EntityType)) return;
	            _EntityType = value;
	            NotifyPropertyChanged("EntityType");
	        }
	    }
			
        private bool _IsInlet;
	    [System.Runtime.Serialization.DataMember]
	    public bool IsInlet
	    {
	        get { return _IsInlet; }
	        set
	        {
	            if (Equals(value, _IsInlet)) return;
	            _IsInlet = value;
	            NotifyPropertyChanged("IsInlet");
	        }
	    }
			
        /// <summary>
        /// This is nullable, so null and 0 are different states. Moving between them raises a
        /// notification, because Equals treats null and 0 as unequal.
        /// </summary>
        private double? _LastQuantity;
	    [System.Runtime.Serialization.DataMember]
	    public double? LastQuantity
	    {
	        get { return _LastQuantity; }
	        set
	        {
	            // The comparison goes through Equals(object, object), so NaN assigned over NaN
	            // counts as equal and returns early, unlike with the == operator.
	            if (Equals(value, _LastQuantity)) return;
	            _LastQuantity = value;
	            NotifyPropertyChanged("LastQuantity");
	        }
	    }
			
        private double? _LastFlow;
	    [System.Runtime.Serialization.DataMember]
	    public double? LastFlow
	    {
	        get { return _LastFlow; }
	        set
	        {
	            if (Equals(value, _LastFlow)) return;
	            _LastFlow = value;
	            NotifyPropertyChanged("LastFlow");
	        }
	    }
	
        #endregion
        #region Navigation Properties
    
        private NetProtect _NetProtect;
        /// <summary>
        /// For reference navigation properties only
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public NetProtect NetProtect
        {
            get { return _NetProtect; }
            set
            {
                // Equal assignments return early whatever the tracking state.
                if (Equals(value, _NetProtect)) return;
                _NetProtect = value;
                // A new one-item ChangeTrackingCollection replaces the previous tracker, and a
                // null NetProtect clears it.
                NetProtectChangeTracker = _NetProtect != null ? 
                new ChangeTrackingCollection<NetProtect> { _NetProtect } : null;
                // The notification is raised before NetProtectId changes. For example, replacing a
                // NetProtect with Id 4 by one with Id 9 notifies while NetProtectId is still 4,
                // then sets the key to 9.
                NotifyPropertyChanged("NetProtect");
                if (_NetProtect != null)
                    NetProtectId = _NetProtect.Id;
                else
                    NetProtectId = 0;
                
            }
        }

        private ChangeTrackingCollection<NetProtect> NetProtectChangeTracker { get; set; }
    
        #endregion
        #region ChangeTrackingCollections
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMemberAttribute()]
		private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// With a non-empty EntityIdentifier, only the Guids are compared. With Guid.Empty, the
        /// call falls back to Equals(object).
        /// </summary>
        bool IEquatable<NetProtectItem>.Equals(NetProtectItem other)
		{
		    if (EntityIdentifier != new Guid())
		        return this.EntityIdentifier == other.EntityIdentifier;

			return this.Equals(other);
		}	
		#endregion
    	/// <summary>
    	/// The registered strings must stay identical to the NetProtect and NetProtectChangeTracker
    	/// property names.
    	/// </summary>
    	public NetProtectItem()
        {
            ParentProperties.Add("NetProtect");
            ParentProperties.Add("NetProtectChangeTracker");
        }
		#region trackable
		public int GetId()
        {
            return Id;
        }
		#endregion
    }
}
