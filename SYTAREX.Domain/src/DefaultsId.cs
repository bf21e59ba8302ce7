/*
 * Holds one record of integer id references (communication, sample and field unit type profiles, a
 * link, two rack types and an optional parameter profile) as an entity that reports property
 * changes. Every setter follows one pattern: it returns at once when the new value equals the
 * stored one, and otherwise stores the value and calls NotifyPropertyChanged with the property's
 * name. The class is marked for binary, data-contract and Json.NET serialization, and both
 * contract serializers have reference preservation turned on. Its typed equality compares a
 * private GUID identifier when one is set and otherwise falls back to Equals(object).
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
    public partial class DefaultsId : ModelBase<DefaultsId>, IEquatable<DefaultsId>, ITrackable, IValidatedModel {
    
        #region Primitive Properties
    
        /// <summary>
        /// Private, but the JsonProperty and DataMember attributes make both Json.NET and the
        /// data-contract serializer write and read it; it starts as Guid.Empty.
        /// </summary>
        [JsonProperty]
        [DataMember]
	    private Guid _entityIdentity = default(Guid);

	    private int _Id;
	    /// <summary>
	    /// Reads through the Id property rather than the backing field, so it returns the same
	    /// value a binding would see.
	    /// </summary>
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
                // Object.Equals boxes both ints and compares their values. Setting Id from 5 to 5
                // returns here with no notification, while setting it from 5 to 7 stores 7 and
                // raises a change named "Id". The string passed below must match the property name
                // exactly, so a rename has to update it too.
                if (Object.Equals(value, _Id))
                    return;                
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
    
	    private int _CommProfileId;
	    /// <summary>
        /// Gets or sets the CommProfileId value.
        /// </summary>
        [DataMember]
        public int CommProfileId
        {
            get { return _CommProfileId; }
            set
            {
                if (Object.Equals(value, _CommProfileId))
                    return;                
                _CommProfileId = value;
                NotifyPropertyChanged("CommProfileId");
            }
        }
    
	    private int _SampleProfileId;
	    /// <summary>
        /// Gets or sets the SampleProfileId value.
        /// </summary>
        [DataMember]
        public int SampleProfileId
        {
            get { return _SampleProfileId; }
            set
            {
                if (Object.Equals(value, _SampleProfileId))
                    return;                
                _SampleProfileId = value;
                NotifyPropertyChanged("SampleProfileId");
            }
        }
    
	    private int _FieldUnitTypeId;
	    /// <summary>
        /// Gets or sets the FieldUnitTypeId value.
        /// </summary>
        [DataMember]
        public int FieldUnitTypeId
        {
            get { return _FieldUnitTypeId; }
            set
            {
                if (Object.Equals(value, _FieldUnitTypeId))
                    return;                
                _FieldUnitTypeId = value;
                NotifyPropertyChanged("FieldUnitTypeId");
            }
        }
    
	    private int _LinkId;
	    /// <summary>
        /// Gets or sets the LinkId value.
        /// </summary>
        [DataMember]
        public int LinkId
        {
            get { return _LinkId; }
            set
            {
                if (Object.Equals(value, _LinkId))
                    return;                
                _LinkId = value;
                NotifyPropertyChanged("LinkId");
            }
        }
    
	    private int _AceRackTypeId;
	    /// <summary>
        /// Gets or sets the AceRackTypeId value.
        /// </summary>
        [DataMember]
        public int AceRackTypeId
        {
            get { return _AceRackTypeId; }
            set
            {
                if (Object.Equals(value, _AceRackTypeId))
                    return;                
                _AceRackTypeId = value;
                NotifyPropertyChanged("AceRackTypeId");
            }
        }
    
	    private int _IrrinetXLRackTypeId_1;
	    /// <summary>
        /// Gets or sets the IrrinetXLRackTypeId_1 value.
        /// </summary>
        [DataMember]
        public int IrrinetXLRackTypeId_1
        {
            get { return _IrrinetXLRackTypeId_1; }
            set
            {
                if (Object.Equals(value, _IrrinetXLRackTypeId_1))
                    return;                
                _IrrinetXLRackTypeId_1 = value;
                NotifyPropertyChanged("IrrinetXLRackTypeId_1");
            }
        }
    
	    /// <summary>
	    /// Nullable, so unlike the other ids it can hold no profile at all. Object.Equals treats
	    /// two nulls as equal, so assigning null when it is already null raises nothing, while
	    /// changing null to 3 notifies once.
	    /// </summary>
	    private Nullable<int> _FUParameterProfileId;
	    /// <summary>
        /// Gets or sets the FUParameterProfileId value.
        /// </summary>
        [DataMember]
        public Nullable<int> FUParameterProfileId
        {
            get { return _FUParameterProfileId; }
            set
            {
                if (Object.Equals(value, _FUParameterProfileId))
                    return;                
                _FUParameterProfileId = value;
                NotifyPropertyChanged("FUParameterProfileId");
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
    
        /// <summary>
        /// Separate from _entityIdentity above; the typed Equals reads this value, and both
        /// serializers write it even though it is private.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Explicit interface implementation, so it runs only when called through
        /// IEquatable&lt;DefaultsId&gt;, as EqualityComparer&lt;DefaultsId&gt;.Default does, and
        /// not through an ordinary instance call. When the identifier is set, two instances are
        /// equal exactly when their GUIDs match, whatever their other properties hold; with
        /// Guid.Empty the call defers to Equals(object).
        /// </summary>
        bool IEquatable<DefaultsId>.Equals(DefaultsId other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }

        #endregion
    }
}
