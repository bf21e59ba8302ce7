/*
 * Describes a VirtualAI element: naming, numbering and access fields, a sensor type, the latest
 * Value with its update and sample times, optional map coordinates, an IOSample part, a DataLogger
 * reference and a change-tracked list of add/subtract entries. Every setter follows one pattern:
 * return early on an equal value, store it, then call NotifyPropertyChanged with the property
 * name. The three object-valued setters add owner calls: IOSample calls SetComplexOwner, and
 * VirtualAIAddSubtractAIs calls SetOwner. DataLogger passes the old logger to
 * RegisterReferenceChanged before storing the new one, then calls SetReferenceOwner.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class VirtualAI : TrackableEntities.Client.ModelBase<VirtualAI>, IEquatable<VirtualAI>, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel, SYTAREX.Domain.IElement, SYTAREX.Domain.IGISElement
    {
        /// <summary>
        /// The constructor fills this field, so a new instance has a non-null IOSample until null
        /// is assigned.
        /// </summary>
        private IOSample _ioSample;
        private string _Name;
        private string _Description;
        private int _Id;
        private int _InternalNumber;
        private int _AccessId;
        private int _FieldUnitId;
        /// <summary>
        /// This is nullable, so null is a separate state from 0, and switching between them raises
        /// a notification.
        /// </summary>
        private int? _Unit;
        private int _SensorType;
        private int _ListStartInternalNumber;
        private int _SamplesDelay;
        private double _Value;
        private DateTime? _LastUpdate;
        private DateTime? _LastSample;
        private int _PendingRequest;
        private int _TimeStamp;
        /// <summary>
        /// This is the backing field for DataLogger and starts null.
        /// </summary>
        private VirtualAIDataLogger dataLogger;
        private ChangeTrackingCollection<VirtualAIAddSubtractAI> _VirtualAIAddSubtractAIs;
        /// <summary>
        /// Latitude, Longitude and Zoom stay null until they are assigned.
        /// </summary>
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        [DataMember]
        public IOSample IOSample
        {
            get { return _ioSample; }
            set
            {
                if (object.Equals(value, _ioSample)) return;
                _ioSample = value;
                NotifyPropertyChanged("IOSample");
                // SetComplexOwner runs only for a non-null value and only after the notification,
                // handing the new sample this instance and the name IOSample.
                if (_ioSample != null)
                    _ioSample.SetComplexOwner(this, "IOSample");
            }
        }

        #region Constructor Logic

        public VirtualAI()
        {
            // This uses the setter, so during construction the empty collection gets
            // SetOwner(this, "VirtualAIAddSubtractAIs") and a notification.
            VirtualAIAddSubtractAIs = new TrackableEntities.Client.ChangeTrackingCollection<VirtualAIAddSubtractAI>();
            ExcludedProperties.Add("IOSample");
            // This assigns the field directly rather than through the IOSample setter, so no
            // notification and no SetComplexOwner call happen for this first instance.
            _ioSample = new IOSample();
            ExcludedProperties.Add("VirtualAIAddSubtractAIs");
        }

        #endregion

        /// <summary> Get the Id field (Property for a complex key must be namded as Id).</summary>
        public int GetId() 
		{
			return this.Id;
		}

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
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
        public int? Unit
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
        public int SensorType
        {
            get { return _SensorType; }
            set
            {
                if (object.Equals(value, _SensorType)) return;
                _SensorType = value;
                NotifyPropertyChanged("SensorType");
            }
        }

        [DataMember]
        public int ListStartInternalNumber
        {
            get { return _ListStartInternalNumber; }
            set
            {
                if (object.Equals(value, _ListStartInternalNumber)) return;
                _ListStartInternalNumber = value;
                NotifyPropertyChanged("ListStartInternalNumber");
            }
        }

        [DataMember]
        public int SamplesDelay
        {
            get { return _SamplesDelay; }
            set
            {
                if (object.Equals(value, _SamplesDelay)) return;
                _SamplesDelay = value;
                NotifyPropertyChanged("SamplesDelay");
            }
        }

        [DataMember]
        public double Value
        {
            get { return _Value; }
            set
            {
                // Boxed doubles compare with Double.Equals, which treats NaN as equal to NaN and
                // 0.0 as equal to -0.0. Reassigning either value therefore raises nothing.
                if (object.Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // The comparison works on the nullable values: null over null counts as unchanged,
                // and two DateTime values match on ticks alone, ignoring Kind.
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }

        [DataMember]
        public DateTime? LastSample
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
        public VirtualAIDataLogger DataLogger
        {
            get { return dataLogger; }
            set
            {
                if (object.Equals(value, dataLogger)) return;
                // This call comes before the field is overwritten, so it receives the outgoing
                // logger, which is null on a first assignment.
                RegisterReferenceChanged(dataLogger, "DataLogger");
                dataLogger = value;
                // The new logger is wrapped in a one-item ChangeTrackingCollection, or the tracker
                // is cleared when the logger is null.
                DataLoggerChangeTracker = dataLogger == null
                    ? null
                    : new ChangeTrackingCollection<VirtualAIDataLogger> { dataLogger };
                // Two notifications fire in a row: first the name ReferenceChanged, then
                // DataLogger.
                NotifyPropertyChanged("ReferenceChanged");
                NotifyPropertyChanged("DataLogger");
                // SetReferenceOwner is called only for a non-null logger, and only after both
                // notifications.
                if (dataLogger != null)
                    dataLogger.SetReferenceOwner(this, "DataLogger");
            }
        }

        /// <summary>
        /// This is private and has no DataMember or JsonProperty, so neither serializer writes it;
        /// it only holds the wrapper built by the DataLogger setter.
        /// </summary>
        private ChangeTrackingCollection<VirtualAIDataLogger> DataLoggerChangeTracker { get; set; }

        [DataMember]
        public ChangeTrackingCollection<VirtualAIAddSubtractAI> VirtualAIAddSubtractAIs
        {
            get { return _VirtualAIAddSubtractAIs; }
            set
            {
                if (object.Equals(value, _VirtualAIAddSubtractAIs)) return;
                _VirtualAIAddSubtractAIs = value;
                NotifyPropertyChanged("VirtualAIAddSubtractAIs");
                // SetOwner is skipped for null, so assigning null leaves the property empty with
                // no owner call.
                if (_VirtualAIAddSubtractAIs != null)
                    _VirtualAIAddSubtractAIs.SetOwner(this, "VirtualAIAddSubtractAIs");
            }
        }

        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // The comparison is Double.Equals on the nullable value, so null stays distinct
                // from 0, and assigning NaN over NaN counts as unchanged.
                if (object.Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        [DataMember]
        public double? Longitude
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
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (object.Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This is an explicit implementation, reached only through IEquatable&lt;VirtualAI&gt;;
        /// ordinary Equals calls go to the object overload.
        /// </summary>
        bool IEquatable<VirtualAI>.Equals(VirtualAI other)
        {
            // A default Guid means no identifier was set, so Equals(object) is used instead.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals((object)other);
        }
   }
}
