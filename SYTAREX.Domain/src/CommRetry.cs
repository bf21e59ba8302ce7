using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// There are no comments for SYTAREX.Domain.CommRetry, SYTAREX.Domain.CommRetry in the schema.
    /// </summary>
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference=true)]
    public class CommRetry : ModelBase<CommRetry>, IEquatable<CommRetry>, ITrackable, IValidatedModel
    {
    
    	#region Field Names
    
        /// <summary>
        /// Serialized for both JSON and data contracts, so this identity goes with the entity
        /// between client and server.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;
        
        #endregion
    
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public CommRetry() 		{
      		// Set parent properties.
            ParentProperties.Add("CommProfile");
            // Both the reference and its one-item tracker are listed as parent properties, so the
            // change-tracking base treats them as links up to the owning profile.
            ParentProperties.Add("CommProfileChangeTracker");            
        }
        #endregion
    
        /// <summary>
        /// Returns only the scalar key. It does not look at CommProfile, so a profile that is set
        /// but not yet copied into CommProfileId has no effect here.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
        
        #region Scaler Properties
    	private int _Index;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.CommRetry.Index, SYTAREX.Domain.CommRetry.Index in the schema.
    	/// </summary>
    	[DataMember]
    	public int Index
    	{
    		get { return _Index; }
    		set
    		{
    			// An equal value returns early, so assigning the current value raises no
    			// notification and does not count as a change.
    			if (object.Equals(value, _Index)) return;
    
    			_Index = value;
                NotifyPropertyChanged("Index");
    		}
    	}    
        private int _ResendDelay;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.CommRetry.ResendDelay, SYTAREX.Domain.CommRetry.ResendDelay in the schema.
    	/// </summary>
    	[DataMember]
    	public int ResendDelay
    	{
    		get { return _ResendDelay; }
    		set
    		{
    			if (object.Equals(value, _ResendDelay)) return;
    
    			_ResendDelay = value;
                NotifyPropertyChanged("ResendDelay");
    		}
    	}    
        private byte _Type;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.CommRetry.Type, SYTAREX.Domain.CommRetry.Type in the schema.
    	/// </summary>
    	[DataMember]
    	public byte Type
    	{
    		get { return _Type; }
    		set
    		{
    			if (object.Equals(value, _Type)) return;
    
    			_Type = value;
                NotifyPropertyChanged("Type");
    		}
    	}    
        private int _CommProfileId;
        /// <summary>
    	/// There are no comments for CommProfileId in the schema.
    	/// </summary>
    	[DataMember]
    	public int CommProfileId
    	{
    		get { return _CommProfileId; }
    		set
    		{
    			if (object.Equals(value, _CommProfileId)) return;
    
    			_CommProfileId = value;
                NotifyPropertyChanged("CommProfileId");
    		}
    	}    
        private int _Id;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.CommRetry.Id, SYTAREX.Domain.CommRetry.Id in the schema.
    	/// </summary>
    	[DataMember]
    	public int Id
    	{
    		get { return _Id; }
    		set
    		{
    			if (object.Equals(value, _Id)) return;
    
    			_Id = value;
                NotifyPropertyChanged("Id");
    		}
    	}    
        private int _TimeStamp;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.CommRetry.TimeStamp, SYTAREX.Domain.CommRetry.TimeStamp in the schema.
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
        
        private CommProfile _CommProfile;
        /// <summary>
    	/// There are no comments for CommProfile in the schema.
    	/// </summary>
    	[DataMember]
    	public CommProfile CommProfile
    	{
    		get { return _CommProfile; }
    		set
    		{
    			if (object.Equals(value, _CommProfile)) return;
    
    			_CommProfile = value; 
                // The single parent is wrapped in a one-item tracking collection so the reference
                // gets the same change tracking as a collection. Assigning null drops the tracker.
                CommProfileChangeTracker = _CommProfile == null ? null : 
                    new ChangeTrackingCollection<CommProfile> {_CommProfile};
                NotifyPropertyChanged("CommProfile");
                // The foreign key is copied once, when the profile is assigned. Assigning null
                // resets CommProfileId to 0. A later change to the profile's Id is not carried
                // over.
                if (_CommProfile != null)
                {
                    CommProfileId = _CommProfile.Id;
                }
                else
                {
                    CommProfileId = default(int);
                }
                
    		}
    	}
        
        #endregion
        #region Extended Properties
         
        private ChangeTrackingCollection<CommProfile> CommProfileChangeTracker { get; set; }
        #endregion        
        #region Equality
        
    	/// <summary>
    	/// Once a non-empty identifier exists, equality depends only on matching identifiers and
    	/// ignores every other field. With the empty Guid it falls back to Equals(object).
    	/// </summary>
    	bool IEquatable<CommRetry>.Equals(CommRetry other)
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
