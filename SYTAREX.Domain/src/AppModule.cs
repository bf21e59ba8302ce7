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
    /// There are no comments for SYTAREX.Domain.AppModule, SYTAREX.Domain.AppModule in the schema.
    /// </summary>
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference=true)]
    public class AppModule : ModelBase<AppModule>, IEquatable<AppModule>, ITrackable, IValidatedModel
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
        public AppModule() 		{
      }
        #endregion
    
        
        #region Scaler Properties
    	private string _Name;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AppModule.Name, SYTAREX.Domain.AppModule.Name in the schema.
    	/// </summary>
    	[DataMember]
    	public string Name
    	{
    		get { return _Name; }
    		set
    		{
    			// An equal value returns early, so assigning the current value raises no
    			// notification.
    			if (object.Equals(value, _Name)) return;
    
    			_Name = value;
                // The property name is taken from the lambda rather than a string, so a rename
                // keeps the notification in step with the property.
                NotifyPropertyChanged<string>(m => m.Name);
    		}
    	}    
        private string _Description;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AppModule.Description, SYTAREX.Domain.AppModule.Description in the schema.
    	/// </summary>
    	[DataMember]
    	public string Description
    	{
    		get { return _Description; }
    		set
    		{
    			if (object.Equals(value, _Description)) return;
    
    			_Description = value;
                NotifyPropertyChanged<string>(m => m.Description);
    		}
    	}    
        private int _Id;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AppModule.Id, SYTAREX.Domain.AppModule.Id in the schema.
    	/// </summary>
    	[DataMember]
    	public int Id
    	{
    		get { return _Id; }
    		set
    		{
    			if (object.Equals(value, _Id)) return;
    
    			_Id = value;
                // The type argument must match the property type, because the lambda is typed
                // through it.
                NotifyPropertyChanged<int>(m => m.Id);
    		}
    	}    
        private bool _Active;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AppModule.Active, SYTAREX.Domain.AppModule.Active in the schema.
    	/// </summary>
    	[DataMember]
    	public bool Active
    	{
    		get { return _Active; }
    		set
    		{
    			if (object.Equals(value, _Active)) return;
    
    			_Active = value;
                // Boxed bools compare by value, so setting true over true does nothing.
                NotifyPropertyChanged<bool>(m => m.Active);
    		}
    	}    
        private int _TimeStamp;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AppModule.TimeStamp, SYTAREX.Domain.AppModule.TimeStamp in the schema.
    	/// </summary>
    	[DataMember]
    	public int TimeStamp
    	{
    		get { return _TimeStamp; }
    		set
    		{
    			if (object.Equals(value, _TimeStamp)) return;
    
    			_TimeStamp = value;
                NotifyPropertyChanged<int>(m => m.TimeStamp);
    		}    
    	}    
        /// <summary>
        /// This is a stored property that is separate from the private EntityIdentifier. Equality
        /// never reads it.
        /// </summary>
        private Guid _Guid;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AppModule.Guid, SYTAREX.Domain.AppModule.Guid in the schema.
    	/// </summary>
    	[DataMember]
    	public Guid Guid
    	{
    		get { return _Guid; }
    		set
    		{
    			// Guids compare by value, so the same Guid in a new instance raises no
    			// notification.
    			if (object.Equals(value, _Guid)) return;
    
    			_Guid = value;
                NotifyPropertyChanged<Guid>(m => m.Guid);
    		}
    	}
        
        
        #endregion
        #region Navigation Properties
        #endregion
        #region Extended Properties

        #endregion        
        #region Equality
        
    	/// <summary>
    	/// Once a non-empty identifier exists, only the identifiers are compared. With the empty
    	/// Guid it falls back to Equals(object).
    	/// </summary>
    	bool IEquatable<AppModule>.Equals(AppModule other)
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
