/*
 * Stores a link between a CalcValue and a user id, along with an integer Authority. Each scalar
 * setter returns early when the value is unchanged; otherwise it stores the value and raises a
 * change notification by property name. Assigning CalcValue rebuilds a one-item tracking
 * collection, raises its notification, and then syncs CalcValueId from the assigned object. The
 * constructor lists both the CalcValue property and its tracker in ParentProperties. IEquatable
 * equality compares EntityIdentifier when one is set.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// There are no comments for SYTAREX.Domain.CalcValueUser, SYTAREX.Domain.CalcValueUser in the schema.
    /// </summary>
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference=true)]
    public class CalcValueUser : ModelBase<CalcValueUser>, IEquatable<CalcValueUser>, ITrackable, IValidatedModel
    {
    
    	#region Field Names
    
        [JsonProperty, DataMember]
        private Guid _entityIdentity;
        
        #endregion
    
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public CalcValueUser() 		{
      		// Set parent properties.
            ParentProperties.Add("CalcValue");
            // The private tracker is registered next to CalcValue, so it is listed alongside the
            // public navigation property.
            ParentProperties.Add("CalcValueChangeTracker");            
        }
        #endregion
    
        public int GetId()
        {
            return Id;
        }
        #region Scaler Properties
    	private int _Id;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.CalcValueUser.Id, SYTAREX.Domain.CalcValueUser.Id in the schema.
    	/// </summary>
    	[DataMember]
    	public int Id
    	{
    		get { return _Id; }
    		set
    		{
    			// The unchanged-value check means reassigning the same Id raises no notification.
    			if (object.Equals(value, _Id)) return;
    
    			_Id = value;
                NotifyPropertyChanged("Id");
    		}
    	}    
        private int _CalcValueId;
        /// <summary>
    	/// There are no comments for CalcValueId in the schema.
    	/// </summary>
    	[DataMember]
    	public int CalcValueId
    	{
    		get { return _CalcValueId; }
    		set
    		{
    			if (object.Equals(value, _CalcValueId)) return;
    
    			_CalcValueId = value;
                NotifyPropertyChanged("CalcValueId");
    		}
    	}    
        private int _UserId;
        /// <summary>
    	/// There are no comments for UserId in the schema.
    	/// </summary>
    	[DataMember]
    	public int UserId
    	{
    		get { return _UserId; }
    		set
    		{
    			if (object.Equals(value, _UserId)) return;
    
    			_UserId = value;
                NotifyPropertyChanged("UserId");
    		}
    	}    
        private int _Authority;
        /// <summary>
    	/// There are no comments for Authority in the schema.
    	/// </summary>
    	[DataMember]
    	public int Authority
    	{
    		get { return _Authority; }
    		set
    		{
    			if (object.Equals(value, _Authority)) return;
    
    			_Authority = value;
                NotifyPropertyChanged("Authority");
    		}
    	}
        
        #endregion
        #region Navigation Properties
        
        private CalcValue _CalcValue;
        /// <summary>
    	/// There are no comments for CalcValue in the schema.
    	/// </summary>
    	[DataMember]
    	public CalcValue CalcValue
    	{
    		get { return _CalcValue; }
    		set
    		{
    			// An assignment that object.Equals reports as equal does nothing: the tracker is
    			// not rebuilt and nothing is notified.
    			if (object.Equals(value, _CalcValue)) return;
    
    			_CalcValue = value; 
                // The tracker is rebuilt before the notification is raised, so it already holds
                // the new CalcValue, or is null, when listeners run.
                CalcValueChangeTracker = _CalcValue == null ? null : 
                    new ChangeTrackingCollection<CalcValue> {_CalcValue};
                NotifyPropertyChanged("CalcValue");
                if (_CalcValue != null)
                {
                    // Going through the CalcValueId setter raises its own notification only if the
                    // id changes. For example, assigning a CalcValue with Id 5 while CalcValueId
                    // is 0 raises "CalcValue" and then "CalcValueId".
                    CalcValueId = _CalcValue.Id;
                }
                else
                {
                    // Clearing the navigation also resets the foreign key to 0.
                    CalcValueId = default(int);
                }
                
    		}
    	}
        
        #endregion
        #region Extended Properties
         
        private ChangeTrackingCollection<CalcValue> CalcValueChangeTracker { get; set; }
        #endregion        
        #region Equality
        
    	bool IEquatable<CalcValueUser>.Equals(CalcValueUser other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // The cast calls the virtual Equals(object) instead of calling this interface method
            // again.
            return this.Equals((object)other);
        }
        
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }
        
        #endregion
    }
}
