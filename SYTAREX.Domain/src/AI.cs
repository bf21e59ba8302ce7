/*
 * Defines AI, a change-tracked entity holding identifying numbers, configuration, the latest Value
 * with its status and sampling counters, and an optional map position. Every property setter
 * follows one pattern: it returns early when Object.Equals reports the new value equal to the
 * stored one, and otherwise stores it and raises a change notification carrying the property name.
 * IOSample is a complex child created in the constructor and given this entity as owner when it is
 * assigned through its property. DataLogger is a tracked reference whose setter also rebuilds a
 * private one-item change-tracking collection. IEquatable<AI> equality prefers EntityIdentifier
 * when it is set.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference on both serializers writes a repeated object once and refers back to it
    /// afterwards, so object graphs with shared references can be serialized; the fixed data
    /// contract namespace keeps the wire name independent of this class's CLR namespace.
    /// </summary>
    [System.Serializable()]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class AI : ModelBase<AI>, IEquatable<AI>, ITrackable, IValidatedModel, IIOElement, IElement, IGISElement
    {
        /// <summary>
        /// Not null right after construction, but the IOSample setter may later store null.
        /// </summary>
        IOSample _ioSample;
        string _Name;
        string _Description;
        int _Id;
        int _InternalNumber;
        int _AccessId;
        byte? _PhysicalConnectionType;
        double _Value;
        int _FieldUnitId;
        int? _Unit;
        int _SensorType;
        int? _StatusBits;
        DateTime? _LastUpdate;
        DateTime? _LastSample;
        int _SampleNumber;
        int _SamplesDelay;
        int _ExtraData;
        int _RemainingSampleDelay;
        int _PendingRequest;
        int _HWStatus;
        int _TimeStamp;
        int _IOModuleId;
        int _IOModuleChannel;
        AIDataLogger dataLogger;
        double? _latitude;
        double? _longitude;
        double? _zoom;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        public int GetId()
        {
            return Id;
        }
        /// <summary>
        /// IOSample is added to the inherited ExcludedProperties list before the sample exists. The
        /// sample is written to the field directly, so no notification is raised here; in this
        /// class SetComplexOwner is called only from the IOSample property setter.
        /// </summary>
        public AI()
        {
            ExcludedProperties.Add("IOSample");
            _ioSample = new IOSample();

        }


        [DataMember()]
        public IOSample IOSample
        {
            get => _ioSample;
            set
            {
                // Skipping an equal value avoids both a redundant notification and a repeated
                // SetComplexOwner call; the comparison uses whatever Equals the sample type
                // defines.
                if (Object.Equals(value, _ioSample)) return;
                _ioSample = value;
                NotifyPropertyChanged("IOSample");
                // A non-null sample is registered with this entity as complex owner under the name
                // IOSample; assigning null only clears the field and notifies.
                if (_ioSample != null)
                { _ioSample.SetComplexOwner(this, "IOSample"); }
            }
        }

    #region Public Properties
        [DataMember()]
        public string Name
        {
            get => _Name;
            set
            {
                // Object.Equals compares strings by content and treats two nulls as equal, so
                // assigning the same text again, or null when the field is already null, raises no
                // notification.
                if (Object.Equals(value, _Name)) return;
                _Name = value; NotifyPropertyChanged("Name");
            }
        }

        [DataMember()]
        public string Description
        {
            get => _Description;
            set
            {
                if (Object.Equals(value, _Description)) return;
                _Description = value; NotifyPropertyChanged("Description");
            }
        }

        [DataMember()]
        public int Id
        {
            get => _Id;
            set
            {
                if (Object.Equals(value, _Id)) return;
                _Id = value; NotifyPropertyChanged("Id");
            }
        }
        [DataMember()]
        public int InternalNumber
        {
            get => _InternalNumber;
            set
            {
                if (Object.Equals(value, _InternalNumber)) return;
                _InternalNumber = value; NotifyPropertyChanged("InternalNumber");
            }
        }
        [DataMember()]
        public int AccessId
        {
            get => _AccessId;
            set
            {
                if (Object.Equals(value, _AccessId)) return;
                _AccessId = value; NotifyPropertyChanged("AccessId");
            }
        }

        [DataMember()]
        public byte? PhysicalConnectionType
        {
            get => _PhysicalConnectionType;
            set
            {
                if (Object.Equals(value, _PhysicalConnectionType)) return;
                _PhysicalConnectionType = value; NotifyPropertyChanged("PhysicalConnectionType");
            }
        }

        [DataMember()]
        public double Value
        {
            get => _Value;
            set
            {
                // Object.Equals(double.NaN, double.NaN) is true, so assigning NaN when Value
                // already holds NaN returns early; 0.0 and -0.0 also compare equal and do not
                // notify.
                if (Object.Equals(value, _Value)) return;
                _Value = value; NotifyPropertyChanged("Value");
            }
        }

        [DataMember()]
        public int FieldUnitId
        {
            get => _FieldUnitId;
            set
            {
                if (Object.Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value; NotifyPropertyChanged("FieldUnitId");
            }
        }

        [DataMember()]
        public int? Unit
        {
            get => _Unit;
            set
            {
                // Null and 0 are different values here: changing Unit from null to 0 notifies,
                // while setting null twice notifies only once.
                if (Object.Equals(value, _Unit)) return;
                _Unit = value; NotifyPropertyChanged("Unit");
            }
        }

        [DataMember()]
        public int SensorType
        {
            get => _SensorType;
            set
            {
                if (Object.Equals(value, _SensorType)) return;
                _SensorType = value; NotifyPropertyChanged("SensorType");
            }
        }

        /// <summary>
        /// CommFail and HWDefective are single-bit values, so one int can hold both; for example 3
        /// has both bits set, and (3 &amp; (int)StatusBit.HWDefective) != 0 is true.
        /// </summary>
        public enum StatusBit : int
        {
            CommFail = 0x1,
            HWDefective = 0x2
        }

        [DataMember()]
        public int? StatusBits
        {
            get => _StatusBits;
            set
            {
                if (Object.Equals(value, _StatusBits)) return;
                _StatusBits = value; NotifyPropertyChanged("StatusBits");
            }
        }

        [DataMember()]
        public DateTime? LastUpdate
        {
            get => _LastUpdate;
            set
            {
                if (Object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value; NotifyPropertyChanged("LastUpdate");
            }
        }

        [DataMember()]
        public DateTime? LastSample
        {
            get => _LastSample;
            set
            {
                if (Object.Equals(value, _LastSample)) return;
                _LastSample = value; NotifyPropertyChanged("LastSample");
            }
        }

        [DataMember()]
        public int SampleNumber
        {
            get => _SampleNumber;
            set
            {
                if (Object.Equals(value, _SampleNumber)) return;
                _SampleNumber = value; NotifyPropertyChanged("SampleNumber");
            }
        }

        [DataMember()]
        public int SamplesDelay
        {
            get => _SamplesDelay;
            set
            {
                if (Object.Equals(value, _SamplesDelay)) return;
                _SamplesDelay = value; NotifyPropertyChanged("SamplesDelay");
            }
        }

        [DataMember()]
        public int ExtraData
        {
            get => _ExtraData;
            set
            {
                if (Object.Equals(value, _ExtraData)) return;
                _ExtraData = value; NotifyPropertyChanged("ExtraData");
            }
        }

        [DataMember()]
        public int RemainingSampleDelay
        {
            get => _RemainingSampleDelay;
            set
            {
                if (Object.Equals(value, _RemainingSampleDelay)) return;
                _RemainingSampleDelay = value; NotifyPropertyChanged("RemainingSampleDelay");
            }
        }

        [DataMember()]
        public int PendingRequest
        {
            get => _PendingRequest;
            set
            {
                if (Object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value; NotifyPropertyChanged("PendingRequest");
            }
        }

        [DataMember()]
        public int HWStatus
        {
            get => _HWStatus;
            set
            {
                if (Object.Equals(value, _HWStatus)) return;
                _HWStatus = value; NotifyPropertyChanged("HWStatus");
            }
        }

        [DataMember()]
        public int TimeStamp
        {
            get => _TimeStamp;
            set
            {
                if (Object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value; NotifyPropertyChanged("TimeStamp");
            }
        }

        [DataMember()]
        public int IOModuleId
        {
            get => _IOModuleId;
            set
            {
                if (Object.Equals(value, _IOModuleId)) return;
                _IOModuleId = value; NotifyPropertyChanged("IOModuleId");
            }
        }

        [DataMember()]
        public int IOModuleChannel
        {
            get => _IOModuleChannel;
            set
            {
                if (Object.Equals(value, _IOModuleChannel)) return;
                _IOModuleChannel = value; NotifyPropertyChanged("IOModuleChannel");
            }
        }

        [DataMember()]
        public AIDataLogger DataLogger
        {
            get => dataLogger;
            set
            {
                if (Object.Equals(value, dataLogger)) return;
                // RegisterReferenceChanged receives the outgoing logger, so it must run before the
                // field is overwritten. After the assignment, the private tracker is replaced with
                // a new collection holding only the new logger, or set to null when the logger is
                // cleared.
                RegisterReferenceChanged(dataLogger, "DataLogger");
                dataLogger = value;
                // Set change tracker
                DataLoggerChangeTracker = value == null ? null
                    : new TrackableEntities.Client.ChangeTrackingCollection<AIDataLogger> { value };
                // Listeners get the name ReferenceChanged first and then DataLogger, after the
                // field and tracker already hold the new state; the owner link on the new logger
                // is set only after both notifications.
                NotifyPropertyChanged("ReferenceChanged");
                NotifyPropertyChanged("DataLogger");
                // Set owner
                if (dataLogger != null)
                    dataLogger.SetReferenceOwner(this, "DataLogger");
            }
        }

        /// <summary>
        /// This collection is rebuilt on every DataLogger change rather than updated. Being
        /// private, it can be reached from outside only through reflection, for example through
        /// EntityTypeService.GetPropertyValue, which falls back to non-public properties.
        /// </summary>
        private TrackableEntities.Client.ChangeTrackingCollection<AIDataLogger> DataLoggerChangeTracker
        {
            get;
            set;
        }
    #endregion

        #region IGISElement props
        /// <summary>
        /// Latitude, Longitude and Zoom are independently nullable, so a partial position can be
        /// stored; each setter notifies only its own name.
        /// </summary>
        [DataMember()]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if (Object.Equals(value, _latitude))
                    return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        [DataMember()]
        public double? Longitude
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

        [DataMember()]
        public double? Zoom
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

    #endregion

        /// <summary>
        /// Guid.Empty, the default, switches the IEquatable&lt;AI&gt; comparison below to its
        /// fallback path; the property is private, yet both Json.NET and the data contract
        /// serializer include it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #region IEquatable<AI> Members

        /// <summary>
        /// Only this entity's identifier decides the path. If it is set, two AIs are equal exactly
        /// when their identifiers match, even with different Id values; if it is Guid.Empty,
        /// Equals(other) is used and the other identifier is ignored. EntityTypeService finds this
        /// explicit implementation by its compiled name
        /// System.IEquatable&lt;SYTAREX.Domain.AI&gt;.Equals.
        /// </summary>
        bool IEquatable<AI>.Equals(AI other)
        {
            // Compare identity if not default
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // Otherwise, use default equality
            return Equals(other);
        }

        #endregion

    }
}
