/*
 * Represents one farm-level record with a name, description, internal number, field unit id,
 * access id, pending request value, fertilize flag, pump alarm value and an optional map position
 * (latitude, longitude, zoom). It implements IElement and IGISElement. Every setter compares the
 * new value with the stored one through Object.Equals, and stores it and raises
 * NotifyPropertyChanged only when they differ. Serialization attributes enable binary,
 * data-contract and Json.NET use with reference preservation, and the explicit typed equality uses
 * a private GUID when one is set.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;
namespace SYTAREX.Domain {
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    public partial class FertFarm : ModelBase<FertFarm>, IEquatable<FertFarm>, ITrackable, IValidatedModel, IElement, IGISElement {
    
        #region Primitive Properties
    
        /// <summary>
        /// Private, yet written and read by both Json.NET and the data-contract serializer because
        /// of its attributes; defaults to Guid.Empty.
        /// </summary>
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
    
	    private string _Name;
	    /// <summary>
        /// Gets or sets the Name value.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (Object.Equals(value, _Name))
                    return;                
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
    
	    private string _Description;
	    /// <summary>
        /// Gets or sets the Description value.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Object.Equals(value, _Description))
                    return;                
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
    
	    private int _InternalNumber;
	    /// <summary>
        /// Gets or sets the InternalNumber value.
        /// </summary>
        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (Object.Equals(value, _InternalNumber))
                    return;                
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }
    
	    /// <summary>
	    /// Spelled FieldUnitID with a capital D; the notification string below uses the same
	    /// spelling, and both must change together.
	    /// </summary>
	    private int _FieldUnitID;
	    /// <summary>
        /// Gets or sets the FieldUnitID value.
        /// </summary>
        [DataMember]
        public int FieldUnitID
        {
            get { return _FieldUnitID; }
            set
            {
                if (Object.Equals(value, _FieldUnitID))
                    return;                
                _FieldUnitID = value;
                NotifyPropertyChanged("FieldUnitID");
            }
        }
    
	    /// <summary>
	    /// A plain int with no navigation object; a new instance holds 0.
	    /// </summary>
	    private int _AccessId;
	    /// <summary>
        /// Gets or sets the AccessId value.
        /// </summary>
        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (Object.Equals(value, _AccessId))
                    return;                
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }
    
	    /// <summary>
	    /// A plain int, so assigning the current value, such as 0 to 0 on a new instance, raises
	    /// nothing.
	    /// </summary>
	    private int _PendingRequest;
	    /// <summary>
        /// Gets or sets the PendingRequest value.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (Object.Equals(value, _PendingRequest))
                    return;                
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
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
	    /// A plain bool that defaults to false; toggling it twice raises two events.
	    /// </summary>
	    private bool _Fertilize;
	    /// <summary>
        /// Gets or sets the Fertilize value.
        /// </summary>
        [DataMember]
        public bool Fertilize
        {
            get { return _Fertilize; }
            set
            {
                if (Object.Equals(value, _Fertilize))
                    return;                
                _Fertilize = value;
                NotifyPropertyChanged("Fertilize");
            }
        }
    
	    /// <summary>
	    /// Stored as a single int; the setter treats it as an opaque value and notifies on any
	    /// change.
	    /// </summary>
	    private int _FertPumpsAlarms;
	    /// <summary>
        /// Gets or sets the FertPumpsAlarms value.
        /// </summary>
        [DataMember]
        public int FertPumpsAlarms
        {
            get { return _FertPumpsAlarms; }
            set
            {
                if (Object.Equals(value, _FertPumpsAlarms))
                    return;                
                _FertPumpsAlarms = value;
                NotifyPropertyChanged("FertPumpsAlarms");
            }
        }
    
	    /// <summary>
	    /// Latitude, Longitude and Zoom are nullable doubles whose backing fields use lower-case
	    /// names. Null means no position, and the notification strings use the capitalised property
	    /// names, not the field names.
	    /// </summary>
	    private Nullable<double> _latitude;
	    /// <summary>
        /// Gets or sets the Latitude value.
        /// </summary>
        [DataMember]
        public Nullable<double> Latitude
        {
            get { return _latitude; }
            set
            {
                // Boxed doubles compare by value, so 45.0 to 45.0 is silent. Double.Equals treats
                // NaN as equal to NaN, so assigning NaN again also raises nothing.
                if (Object.Equals(value, _latitude))
                    return;                
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }
    
	    private Nullable<double> _longitude;
	    /// <summary>
        /// Gets or sets the Longitude value.
        /// </summary>
        [DataMember]
        public Nullable<double> Longitude
        {
            get { return _longitude; }
            set
            {
                if (Object.Equals(value, _longitude))
                    return;                
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }
    
	    private Nullable<double> _zoom;
	    /// <summary>
        /// Gets or sets the Zoom value.
        /// </summary>
        [DataMember]
        public Nullable<double> Zoom
        {
            get { return _zoom; }
            set
            {
                if (Object.Equals(value, _zoom))
                    return;                
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
    
        /// <summary>
        /// The typed Equals reads this GUID, not _entityIdentity; it is private but serialized by
        /// both contract serializers.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Reachable only through IEquatable&lt;FertFarm&gt;. A non-empty identifier makes two
        /// farms equal exactly when their GUIDs match, whatever their names or coordinates;
        /// Guid.Empty defers to Equals(object).
        /// </summary>
        bool IEquatable<FertFarm>.Equals(FertFarm other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }

        #endregion
    }
}
