/*
 * Models one analog output point as a change-notifying entity. Each public property setter
 * compares the incoming value with its backing field and returns early when they are equal;
 * otherwise it stores the value and raises NotifyPropertyChanged with the property's name.
 * IOSample is a nested object: the constructor creates it and lists its name in
 * ExcludedProperties, and the setter links any later sample to this instance with SetComplexOwner.
 * Both serializers keep object references, and equality through IEquatable prefers the
 * EntityIdentifier Guid.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.Data.Entity.Spatial;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using TrackableEntities;
    using TrackableEntities.Client;
    
    
    /// <summary>
    /// With IsReference set on both JsonObject and DataContract, an object reached twice in one
    /// graph is written once and then referred to by id, so shared or circular references survive a
    /// round trip.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference=true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class AO : ModelBase<AO>, IEquatable<AO>, ITrackable, IValidatedModel, IIOElement, IElement, IGISElement
    {
        public enum AOCommands
        {
            SetValue = 1
        }
    
        public enum PendingRequestBits
        {
            SetValue = 1
        }
    
        /// <summary>
        /// The values here and in PendingRequestBits are powers of two, so they use separate bits;
        /// for example CommFail and HWDefective together give 1 | 2 = 3. None of these enums
        /// carries the Flags attribute.
        /// </summary>
        public enum StatusBit
        {
            CommFail = 1,
            HWDefective = 2
        }
    
        /// <summary>
        /// The first sample is written straight into the backing field, not through the IOSample
        /// setter. So construction raises no change notification and never calls SetComplexOwner;
        /// only samples assigned later through the setter get linked to this object.
        /// </summary>
        public AO()
        {
            // ExcludedProperties is not declared here, so it comes from the base type. The string
            // added must match the name the setter passes to NotifyPropertyChanged and
            // SetComplexOwner.
            ExcludedProperties.Add("IOSample");
            _ioSample = new IOSample();
        }
        
        //IIOElement
        [DataMember]
        public IOSample IOSample 
        {
            get { return _ioSample; }
            set 
            {
                // A new sample is announced first and then linked to this owner. Assigning null
                // stores null and notifies but skips SetComplexOwner, and this code does nothing
                // to the sample being replaced.
                if (object.Equals(value, _ioSample)) return;
                _ioSample = value;                
                NotifyPropertyChanged("IOSample");
                if (_ioSample != null) _ioSample.SetComplexOwner(this, "IOSample");
            }
        }        
 
        /// <summary>
        /// Reads the Id property, so it returns the latest assigned value.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        #region Primitive Properties

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals uses string value equality, so a different string instance with
                // the same text returns early without notifying, and so does null replacing null.
                if (object.Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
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
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Both sides are boxed and compared by value, so assigning the current number is a
                // no-op; every int property below works the same way.
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (object.Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }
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
        [DataMember]
        public Nullable<byte> PhysicalConnectionType
        {
            get { return _PhysicalConnectionType; }
            set
            {
                // A nullable value boxes to null or to its byte, so null→null and 3→3 return
                // early, while null→0 counts as a change and notifies.
                if (object.Equals(value, _PhysicalConnectionType)) return;
                _PhysicalConnectionType = value;
                NotifyPropertyChanged("PhysicalConnectionType");
            }
        }
        [DataMember]
        public double Value
        {
            get { return _Value; }
            set
            {
                // Boxed doubles are compared with Double.Equals. It treats NaN as equal to NaN, so
                // NaN replacing NaN raises no notification even though NaN == NaN is false in C#.
                // It also treats 0.0 and -0.0 as equal, so switching between them is not stored.
                if (object.Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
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
        [DataMember]
        public Nullable<int> Unit
        {
            get { return _Unit; }
            set
            {
                if (object.Equals(value, _Unit)) return;
                _Unit = value;
                NotifyPropertyChanged("Unit");
            }
        }
        [DataMember]
        public int OwnerId
        {
            get { return _OwnerId; }
            set
            {
                if (object.Equals(value, _OwnerId)) return;
                _OwnerId = value;
                NotifyPropertyChanged("OwnerId");
            }
        }
        [DataMember]
        public byte OwnerType
        {
            get { return _OwnerType; }
            set
            {
                if (object.Equals(value, _OwnerType)) return;
                _OwnerType = value;
                NotifyPropertyChanged("OwnerType");
            }
        }
        [DataMember]
        public int OwnerStatus
        {
            get { return _OwnerStatus; }
            set
            {
                if (object.Equals(value, _OwnerStatus)) return;
                _OwnerStatus = value;
                NotifyPropertyChanged("OwnerStatus");
            }
        }
        [DataMember]
        public Nullable<int> StatusBits
        {
            get { return _StatusBits; }
            set
            {
                if (object.Equals(value, _StatusBits)) return;
                _StatusBits = value;
                NotifyPropertyChanged("StatusBits");
            }
        }
        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind. So assigning the same instant
        /// with a different Kind returns early, and the old Kind stays stored; LastSample behaves
        /// the same.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }
        [DataMember]
        public Nullable<DateTime> LastSample
        {
            get { return _LastSample; }
            set
            {
                if (object.Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged("LastSample");
            }
        }
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }
        [DataMember]
        public int HWStatus
        {
            get { return _HWStatus; }
            set
            {
                if (object.Equals(value, _HWStatus)) return;
                _HWStatus = value;
                NotifyPropertyChanged("HWStatus");
            }
        }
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
        [DataMember]
        public int IOModuleId
        {
            get { return _IOModuleId; }
            set
            {
                if (object.Equals(value, _IOModuleId)) return;
                _IOModuleId = value;
                NotifyPropertyChanged("IOModuleId");
            }
        }
        [DataMember]
        public int IOModuleChannel
        {
            get { return _IOModuleChannel; }
            set
            {
                if (object.Equals(value, _IOModuleChannel)) return;
                _IOModuleChannel = value;
                NotifyPropertyChanged("IOModuleChannel");
            }
        }
        /// <summary>
        /// Unlike the other properties, Latitude, Longitude and Zoom use lowercase backing fields.
        /// No range is checked, so any double is accepted, NaN included.
        /// </summary>
        [DataMember]
        public Nullable<double> Latitude
        {
            get { return _latitude; }
            set
            {
                if (object.Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }
        [DataMember]
        public Nullable<double> Longitude
        {
            get { return _longitude; }
            set
            {
                if (object.Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }
        [DataMember]
        public Nullable<double> Zoom
        {
            get { return _zoom; }
            set
            {
                if (object.Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
        #endregion

        #region Private Backing Members
        
        /// <summary>
        /// These fields carry no DataMember, so data contract serialization goes through the public
        /// properties, and deserializing runs their setters and notifications.
        /// </summary>
        private IOSample _ioSample;
        private string _Name;
        private string _Description;
        private int _Id;
        private int _InternalNumber;
        private int _AccessId;
        private Nullable<byte> _PhysicalConnectionType;
        private double _Value;
        private int _FieldUnitId;
        private Nullable<int> _Unit;
        private int _OwnerId;
        private byte _OwnerType;
        private int _OwnerStatus;
        private Nullable<int> _StatusBits;
        private Nullable<DateTime> _LastUpdate;
        private Nullable<DateTime> _LastSample;
        private int _PendingRequest;
        private int _HWStatus;
        private int _TimeStamp;
        private int _IOModuleId;
        private int _IOModuleChannel;
        private Nullable<double> _latitude;
        private Nullable<double> _longitude;
        private Nullable<double> _zoom;
        /// <summary>
        /// Although private, the field and EntityIdentifier are marked DataMember and JsonProperty,
        /// so both serializers read and write them. EntityIdentifier is the value the equality
        /// check below compares.
        /// </summary>
        [DataMember, JsonProperty]
        private Guid _entityIdentity;
        
        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }

        #endregion
        
        /// <summary>
        /// This is an explicit interface implementation, so it is reached only through an
        /// IEquatable&lt;AO&gt; reference, such as EqualityComparer&lt;AO&gt;.Default. A non-empty
        /// EntityIdentifier alone decides the result. Otherwise this.Equals(other) binds to a
        /// public Equals overload, which cannot call this explicit method directly.
        /// </summary>
        bool IEquatable<AO>.Equals(AO other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        
        }
        
    }
}
