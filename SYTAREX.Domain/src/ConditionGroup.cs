using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// There are no comments for SYTAREX.Domain.ConditionGroup, SYTAREX.Domain.ConditionGroup in the schema.
    /// </summary>
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference=true)]
    public class ConditionGroup : ModelBase<ConditionGroup>, IEquatable<ConditionGroup>, ITrackable, IValidatedModel, IElement
    {
    
    	#region Field Names
    
        /// <summary>
        /// Serialized for both JSON and data contracts, so this identity goes with the entity
        /// between client and server.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;
        
        #endregion
        /// <summary>
        /// Returns the scalar key Id.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConditionGroup() 		{
      		// The collection is created here, so Conditions is never null after construction
      		// unless it is later replaced with null.
      		Conditions = new ChangeTrackingCollection<Condition>();
      					// The name here must match the property name exactly, because the base
      					// class only receives the string.
      					ExcludedProperties.Add("Conditions");
      }
        #endregion
    
        
        #region Scaler Properties
    	private int _Id;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.ConditionGroup.Id, SYTAREX.Domain.ConditionGroup.Id in the schema.
    	/// </summary>
    	[DataMember]
    	public int Id
    	{
    		get { return _Id; }
    		set
    		{
    			// An equal value returns early, so assigning the current value raises no
    			// notification.
    			if (object.Equals(value, _Id)) return;
    
    			_Id = value;
                NotifyPropertyChanged("Id");
    		}
    	}    
        private string _Name;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.ConditionGroup.Name, SYTAREX.Domain.ConditionGroup.Name in the schema.
    	/// </summary>
    	[DataMember]
    	public string Name
    	{
    		get { return _Name; }
    		set
    		{
    			// Strings are compared by value, so assigning equal text in a new instance does
    			// not notify.
    			if (object.Equals(value, _Name)) return;
    
    			_Name = value;
                NotifyPropertyChanged("Name");
    		}
    	}    
        private string _Description;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.ConditionGroup.Description, SYTAREX.Domain.ConditionGroup.Description in the schema.
    	/// </summary>
    	[DataMember]
    	public string Description
    	{
    		get { return _Description; }
    		set
    		{
    			if (object.Equals(value, _Description)) return;
    
    			_Description = value;
                NotifyPropertyChanged("Description");
    		}
    	}    
        private int _AccessId;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.ConditionGroup.AccessId, SYTAREX.Domain.ConditionGroup.AccessId in the schema.
    	/// </summary>
    	[DataMember]
    	public int AccessId
    	{
    		get { return _AccessId; }
    		set
    		{
    			if (object.Equals(value, _AccessId)) return;
    
    			_AccessId = value;
                NotifyPropertyChanged("AccessId");
    		}
    	}    
        private int _TimeStamp;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.ConditionGroup.TimeStamp, SYTAREX.Domain.ConditionGroup.TimeStamp in the schema.
    	/// </summary>
    	[DataMember]
    	public int TimeStamp
    	{
    		get { return _TimeStamp; }
    		set
    		{
    			if (object.Equals(value, _TimeStamp)) return;
    
    			_TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
    		}
    	}
        
        #endregion
        #region Navigation Properties
        
        private ChangeTrackingCollection<Condition> _Conditions;
        /// <summary>
    	/// There are no comments for Conditions in the schema.
    	/// </summary>
    	[DataMember]
    	public ChangeTrackingCollection<Condition> Conditions
    	{
    		get { return _Conditions; }
    		set
    		{
    			if (object.Equals(value, _Conditions)) return;
    
    			_Conditions = value; 
                NotifyPropertyChanged("Conditions");
    			// A replacement collection gets this group as its owner under the name
    			// "Conditions". Assigning null skips this step, and the old collection is simply
    			// dropped.
    			if (_Conditions != null)
                {
                    _Conditions.SetOwner(this, "Conditions");
                }
                
    		}
    	}
        
        #endregion
        #region Extended Properties
    
        #endregion        
        #region Equality
        
    	/// <summary>
    	/// Once a non-empty identifier exists, only the identifiers are compared. With the empty
    	/// Guid it falls back to Equals(object).
    	/// </summary>
    	bool IEquatable<ConditionGroup>.Equals(ConditionGroup other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// This is private but still serialized, so equality by identifier holds across a round
        /// trip.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }
        
        #endregion
    }
}
