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
    /// There are no comments for SYTAREX.Domain.AIDataLogger, SYTAREX.Domain.AIDataLogger in the schema.
    /// </summary>
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference=true)]
    public class AIDataLogger : ModelBase<AIDataLogger>, IEquatable<AIDataLogger>, ITrackable, IValidatedModel, IDataLogger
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
        /// The key here is AI_Id, so the logger shares its key with the AI it belongs to rather
        /// than having its own.
        /// </summary>
        public int GetId()
        {
            return AI_Id;
        }
#region Constructors
/// <summary>
/// public constructor
/// </summary>
public AIDataLogger() 		{
// Set parent properties.
            ParentProperties.Add("AI");
}
#endregion


/// <summary>
/// Sets the value of the primary key on the entity.
/// Currently only int keys are supported by this code.
/// It will fall back on the base SetId if id isn't an int.
/// </summary>
/// <param name="id"></param>
        public override void SetId(object id)
        {
            // Only an int goes into AI_Id. Any other key type goes to the base implementation
            // unchanged.
            if (id is int)
            {
                AI_Id = (int)id;
                // Returning here keeps the base SetId from also running for an int key.
                return; //success so just return
            }
            base.SetId(id);
        }

#region Scaler Properties
    	/// <summary>
    	/// The backing field is named _Id, but it holds the value exposed as AI_Id.
    	/// </summary>
    	private int _Id;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AIDataLogger.AI_Id, SYTAREX.Domain.AIDataLogger.AI_Id in the schema.
    	/// </summary>
    	[DataMember]
    	public int AI_Id
    	{
    		get { return _Id; }
    		set
    		{
    			// An equal value returns early, so assigning the current key raises no
    			// notification.
    			if (object.Equals(value, _Id)) return;
    
    			_Id = value;
                NotifyPropertyChanged("AI_Id");
    		}
    	}    
        /// <summary>
        /// Every nullable option below distinguishes "not set" (null) from an explicit 0 or false.
        /// Both are serialized as they are.
        /// </summary>
        private Nullable<int> _TimeChange;
        /// <summary>
    	/// There are no comments for TimeChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<int> TimeChange
    	{
    		get { return _TimeChange; }
    		set
    		{
    			// Nullable values are boxed for comparison. Null equals null, and a null is never
    			// equal to a value, so clearing a set option always notifies.
    			if (object.Equals(value, _TimeChange)) return;
    
    			_TimeChange = value;
                NotifyPropertyChanged("TimeChange");
    		}
    	}    
        private Nullable<double> _ValueChange;
        /// <summary>
    	/// There are no comments for ValueChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> ValueChange
    	{
    		get { return _ValueChange; }
    		set
    		{
    			// Comparison goes through Double.Equals, so assigning NaN over NaN counts as no
    			// change. Assigning 0.1 + 0.2 over 0.3 does notify, because the two doubles differ
    			// in their last bits.
    			if (object.Equals(value, _ValueChange)) return;
    
    			_ValueChange = value;
                NotifyPropertyChanged("ValueChange");
    		}
    	}    
        /// <summary>
        /// The burst and log switches each come in time, value and setpoint variants, and each is
        /// stored and notified independently.
        /// </summary>
        private Nullable<bool> _BurstOnTimeChange;
        /// <summary>
    	/// There are no comments for BurstOnTimeChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> BurstOnTimeChange
    	{
    		get { return _BurstOnTimeChange; }
    		set
    		{
    			if (object.Equals(value, _BurstOnTimeChange)) return;
    
    			_BurstOnTimeChange = value;
                NotifyPropertyChanged("BurstOnTimeChange");
    		}
    	}    
        private Nullable<bool> _BurstOnValueChange;
        /// <summary>
    	/// There are no comments for BurstOnValueChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> BurstOnValueChange
    	{
    		get { return _BurstOnValueChange; }
    		set
    		{
    			if (object.Equals(value, _BurstOnValueChange)) return;
    
    			_BurstOnValueChange = value;
                NotifyPropertyChanged("BurstOnValueChange");
    		}
    	}    
        private Nullable<bool> _BurstOnSetpointChange;
        /// <summary>
    	/// There are no comments for BurstOnSetpointChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> BurstOnSetpointChange
    	{
    		get { return _BurstOnSetpointChange; }
    		set
    		{
    			if (object.Equals(value, _BurstOnSetpointChange)) return;
    
    			_BurstOnSetpointChange = value;
                NotifyPropertyChanged("BurstOnSetpointChange");
    		}
    	}    
        private Nullable<bool> _LogOnTimeChange;
        /// <summary>
    	/// There are no comments for LogOnTimeChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> LogOnTimeChange
    	{
    		get { return _LogOnTimeChange; }
    		set
    		{
    			if (object.Equals(value, _LogOnTimeChange)) return;
    
    			_LogOnTimeChange = value;
                NotifyPropertyChanged("LogOnTimeChange");
    		}
    	}    
        private Nullable<bool> _LogOnValueChange;
        /// <summary>
    	/// There are no comments for LogOnValueChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> LogOnValueChange
    	{
    		get { return _LogOnValueChange; }
    		set
    		{
    			if (object.Equals(value, _LogOnValueChange)) return;
    
    			_LogOnValueChange = value;
                NotifyPropertyChanged("LogOnValueChange");
    		}
    	}    
        private Nullable<bool> _LogOnSetpointChange;
        /// <summary>
    	/// There are no comments for LogOnSetpointChange in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> LogOnSetpointChange
    	{
    		get { return _LogOnSetpointChange; }
    		set
    		{
    			if (object.Equals(value, _LogOnSetpointChange)) return;
    
    			_LogOnSetpointChange = value;
                NotifyPropertyChanged("LogOnSetpointChange");
    		}
    	}    
        /// <summary>
        /// Setpoints 1 to 4 each have a Value, a Hysteresis and an Enable flag. No check ties them
        /// together, so a value may be set while its Enable flag is null or false.
        /// </summary>
        private Nullable<double> _SP1Value;
        /// <summary>
    	/// There are no comments for SP1Value in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP1Value
    	{
    		get { return _SP1Value; }
    		set
    		{
    			if (object.Equals(value, _SP1Value)) return;
    
    			_SP1Value = value;
                NotifyPropertyChanged("SP1Value");
    		}
    	}    
        private Nullable<double> _SP1Hysteresis;
        /// <summary>
    	/// There are no comments for SP1Hysteresis in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP1Hysteresis
    	{
    		get { return _SP1Hysteresis; }
    		set
    		{
    			if (object.Equals(value, _SP1Hysteresis)) return;
    
    			_SP1Hysteresis = value;
                NotifyPropertyChanged("SP1Hysteresis");
    		}
    	}    
        private Nullable<double> _SP2Value;
        /// <summary>
    	/// There are no comments for SP2Value in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP2Value
    	{
    		get { return _SP2Value; }
    		set
    		{
    			if (object.Equals(value, _SP2Value)) return;
    
    			_SP2Value = value;
                NotifyPropertyChanged("SP2Value");
    		}
    	}    
        private Nullable<double> _SP2Hysteresis;
        /// <summary>
    	/// There are no comments for SP2Hysteresis in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP2Hysteresis
    	{
    		get { return _SP2Hysteresis; }
    		set
    		{
    			if (object.Equals(value, _SP2Hysteresis)) return;
    
    			_SP2Hysteresis = value;
                NotifyPropertyChanged("SP2Hysteresis");
    		}
    	}    
        private Nullable<double> _SP3Value;
        /// <summary>
    	/// There are no comments for SP3Value in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP3Value
    	{
    		get { return _SP3Value; }
    		set
    		{
    			if (object.Equals(value, _SP3Value)) return;
    
    			_SP3Value = value;
                NotifyPropertyChanged("SP3Value");
    		}
    	}    
        private Nullable<double> _SP3Hysteresis;
        /// <summary>
    	/// There are no comments for SP3Hysteresis in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP3Hysteresis
    	{
    		get { return _SP3Hysteresis; }
    		set
    		{
    			if (object.Equals(value, _SP3Hysteresis)) return;
    
    			_SP3Hysteresis = value;
                NotifyPropertyChanged("SP3Hysteresis");
    		}
    	}    
        private Nullable<double> _SP4Value;
        /// <summary>
    	/// There are no comments for SP4Value in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP4Value
    	{
    		get { return _SP4Value; }
    		set
    		{
    			if (object.Equals(value, _SP4Value)) return;
    
    			_SP4Value = value;
                NotifyPropertyChanged("SP4Value");
    		}
    	}    
        private Nullable<double> _SP4Hysteresis;
        /// <summary>
    	/// There are no comments for SP4Hysteresis in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<double> SP4Hysteresis
    	{
    		get { return _SP4Hysteresis; }
    		set
    		{
    			if (object.Equals(value, _SP4Hysteresis)) return;
    
    			_SP4Hysteresis = value;
                NotifyPropertyChanged("SP4Hysteresis");
    		}
    	}    
        /// <summary>
        /// Enable flags are nullable like the rest, so null here is a separate state from false.
        /// </summary>
        private Nullable<bool> _EnableSP1;
        /// <summary>
    	/// There are no comments for EnableSP1 in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> EnableSP1
    	{
    		get { return _EnableSP1; }
    		set
    		{
    			if (object.Equals(value, _EnableSP1)) return;
    
    			_EnableSP1 = value;
                NotifyPropertyChanged("EnableSP1");
    		}
    	}    
        private Nullable<bool> _EnableSP2;
        /// <summary>
    	/// There are no comments for EnableSP2 in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> EnableSP2
    	{
    		get { return _EnableSP2; }
    		set
    		{
    			if (object.Equals(value, _EnableSP2)) return;
    
    			_EnableSP2 = value;
                NotifyPropertyChanged("EnableSP2");
    		}
    	}    
        private Nullable<bool> _EnableSP3;
        /// <summary>
    	/// There are no comments for EnableSP3 in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> EnableSP3
    	{
    		get { return _EnableSP3; }
    		set
    		{
    			if (object.Equals(value, _EnableSP3)) return;
    
    			_EnableSP3 = value;
                NotifyPropertyChanged("EnableSP3");
    		}
    	}    
        private Nullable<bool> _EnableSP4;
        /// <summary>
    	/// There are no comments for EnableSP4 in the schema.
    	/// </summary>
    	[DataMember]
    	public Nullable<bool> EnableSP4
    	{
    		get { return _EnableSP4; }
    		set
    		{
    			if (object.Equals(value, _EnableSP4)) return;
    
    			_EnableSP4 = value;
                NotifyPropertyChanged("EnableSP4");
    		}
    	}    
        /// <summary>
        /// This is a plain int, so an unset value reads as 0 rather than null.
        /// </summary>
        private int _InternalNum;
        /// <summary>
    	/// There are no comments for InternalNum in the schema.
    	/// </summary>
    	[DataMember]
    	public int InternalNum
    	{
    		get { return _InternalNum; }
    		set
    		{
    			if (object.Equals(value, _InternalNum)) return;
    
    			_InternalNum = value;
                NotifyPropertyChanged("InternalNum");
    		}
    	}    
        /// <summary>
        /// Only the key is held here. No navigation to a field unit is kept.
        /// </summary>
        private int _FieldUnitId;
        /// <summary>
    	/// There are no comments for FieldUnitId in the schema.
    	/// </summary>
    	[DataMember]
    	public int FieldUnitId
    	{
    		get { return _FieldUnitId; }
    		set
    		{
    			if (object.Equals(value, _FieldUnitId)) return;
    
    			_FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
    		}
    	}    
        private int _TimeStamp;
        /// <summary>
    	/// There are no comments for SYTAREX.Domain.AIDataLogger.TimeStamp, SYTAREX.Domain.AIDataLogger.TimeStamp in the schema.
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
        
        private AI _AI;
        /// <summary>
    	/// There are no comments for AI in the schema.
    	/// </summary>
    	[DataMember]
    	public AI AI
    	{
    		get { return _AI; }
    		set
    		{
    			// Uses reference identity, unlike the other setters, so any different instance is
    			// taken as a change even if it compares equal.
    			if (object.ReferenceEquals(_AI, value)) return;
    
    			_AI = value; 
                NotifyPropertyChanged("AI");
                // The key is copied only when an AI is assigned. Assigning null leaves AI_Id
                // holding its previous value.
                if (_AI != null)
                {
                    AI_Id = _AI.Id;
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
    	bool IEquatable<AIDataLogger>.Equals(AIDataLogger other)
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
