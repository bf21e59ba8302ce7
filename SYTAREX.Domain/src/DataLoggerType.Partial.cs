/*
 * Two change-tracked model classes hold the same set of data-logger settings: one is tied to a
 * SensorDI parent and the other to a MeterDI parent. Each property setter stores a new value and
 * raises a named change notification only when the value actually differs, so listeners in the
 * base class see real edits only. Assigning the parent object also copies the parent's Id into the
 * matching foreign-key property, and GetId and SetId read and write that same key. Equality goes
 * by a serialized Guid identifier when one is set, and otherwise falls back to the base object
 * equality.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Both JSON.NET and the data contract serializer are set to preserve references, so an object
    /// graph that loops back through the parent navigation property is written once and then
    /// referenced, rather than recursed into.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class SensorDataLogger : ModelBase<SensorDataLogger>, IEquatable<SensorDataLogger>, ITrackable, IValidatedModel, IDataLogger
    {
        /// <summary>
        /// Backing store for Sensor_Id, which holds the key of the parent sensor, not a separate
        /// key of this logger.
        /// </summary>
        private int _Id;
        /// <summary>
        /// The nullable settings let null mean "not set", which differs from 0 or false; for
        /// example, TimeChange null and TimeChange 0 are distinct stored states.
        /// </summary>
        private Nullable<int> _TimeChange;
        private Nullable<double> _ValueChange;
        private Nullable<bool> _BurstOnTimeChange;
        private Nullable<bool> _BurstOnValueChange;
        private Nullable<bool> _BurstOnSetpointChange;
        private Nullable<bool> _LogOnTimeChange;
        private Nullable<bool> _LogOnValueChange;
        private Nullable<bool> _LogOnSetpointChange;
        /// <summary>
        /// The setpoint settings come in four numbered pairs of a value and a hysteresis, with a
        /// matching EnableSPn flag further down for each number 1 to 4.
        /// </summary>
        private Nullable<double> _SP1Value;
        private Nullable<double> _SP1Hysteresis;
        private Nullable<double> _SP2Value;
        private Nullable<double> _SP2Hysteresis;
        private Nullable<double> _SP3Value;
        private Nullable<double> _SP3Hysteresis;
        private Nullable<double> _SP4Value;
        private Nullable<double> _SP4Hysteresis;
        private Nullable<bool> _EnableSP1;
        private Nullable<bool> _EnableSP2;
        private Nullable<bool> _EnableSP3;
        private Nullable<bool> _EnableSP4;
        /// <summary>
        /// These three are plain ints, so they start at 0 rather than null on a new instance.
        /// </summary>
        private int _InternalNum;
        private int _FieldUnitId;
        private int _TimeStamp;
        /// <summary>
        /// Navigation reference to the parent; its setter keeps Sensor_Id in step with it.
        /// </summary>
        private SensorDI _Sensor;
        /// <summary>
        /// Marked for both serializers, so this private Guid is written to and read from JSON and
        /// data contract output even though no code here reads or writes it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Registers "Sensor" in the base class's ParentProperties collection, naming the
        /// navigation property that leads to this entity's parent.
        /// </summary>
        public SensorDataLogger()
        {
            ParentProperties.Add("Sensor");
        }

        /// <summary>
        /// Returns the parent sensor's key, the same value exposed as Sensor_Id.
        /// </summary>
        public int GetId()
        {
            return Sensor_Id;
        }

        /// <summary>
        /// An int argument is written straight into Sensor_Id, which raises its change
        /// notification. Any other type, such as a long 7L, is not an int, so it goes to base.SetId
        /// unchanged.
        /// </summary>
        public override void SetId(object id)
        {
            if (id is int)
            {
                Sensor_Id = (int)id;
                return;
            }
            base.SetId(id);
        }

        /// <summary>
        /// Each setter in this class follows the same pattern: it compares with the current value,
        /// returns early when they are equal, and otherwise stores the value and raises
        /// NotifyPropertyChanged with the property's exact name.
        /// </summary>
        [DataMember]
        public int Sensor_Id
        {
            get { return _Id; }
            set
            {
                // object.Equals boxes both ints and compares their values, so setting 5 when the
                // field is already 5 returns here and no notification fires.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Sensor_Id");
            }
        }

        [DataMember]
        public Nullable<int> TimeChange
        {
            get { return _TimeChange; }
            set
            {
                // For nullable values, null equals null and a value never equals null, so a change
                // from null to 5 notifies, and a change from 5 back to null notifies too.
                if (Equals(value, _TimeChange)) return;
                _TimeChange = value;
                NotifyPropertyChanged("TimeChange");
            }
        }

        [DataMember]
        public Nullable<double> ValueChange
        {
            get { return _ValueChange; }
            set
            {
                // Boxed double comparison uses Double.Equals, which treats NaN as equal to NaN, so
                // assigning NaN twice raises only one notification.
                if (Equals(value, _ValueChange)) return;
                _ValueChange = value;
                NotifyPropertyChanged("ValueChange");
            }
        }

        /// <summary>
        /// The burst and log flags are nullable bools, so each has three states: true, false or
        /// unset.
        /// </summary>
        [DataMember]
        public Nullable<bool> BurstOnTimeChange
        {
            get { return _BurstOnTimeChange; }
            set
            {
                if (Equals(value, _BurstOnTimeChange)) return;
                _BurstOnTimeChange = value;
                NotifyPropertyChanged("BurstOnTimeChange");
            }
        }

        [DataMember]
        public Nullable<bool> BurstOnValueChange
        {
            get { return _BurstOnValueChange; }
            set
            {
                if (Equals(value, _BurstOnValueChange)) return;
                _BurstOnValueChange = value;
                NotifyPropertyChanged("BurstOnValueChange");
            }
        }

        [DataMember]
        public Nullable<bool> BurstOnSetpointChange
        {
            get { return _BurstOnSetpointChange; }
            set
            {
                if (Equals(value, _BurstOnSetpointChange)) return;
                _BurstOnSetpointChange = value;
                NotifyPropertyChanged("BurstOnSetpointChange");
            }
        }

        [DataMember]
        public Nullable<bool> LogOnTimeChange
        {
            get { return _LogOnTimeChange; }
            set
            {
                if (Equals(value, _LogOnTimeChange)) return;
                _LogOnTimeChange = value;
                NotifyPropertyChanged("LogOnTimeChange");
            }
        }

        [DataMember]
        public Nullable<bool> LogOnValueChange
        {
            get { return _LogOnValueChange; }
            set
            {
                if (Equals(value, _LogOnValueChange)) return;
                _LogOnValueChange = value;
                NotifyPropertyChanged("LogOnValueChange");
            }
        }

        [DataMember]
        public Nullable<bool> LogOnSetpointChange
        {
            get { return _LogOnSetpointChange; }
            set
            {
                if (Equals(value, _LogOnSetpointChange)) return;
                _LogOnSetpointChange = value;
                NotifyPropertyChanged("LogOnSetpointChange");
            }
        }

        /// <summary>
        /// SP1Value and SP1Hysteresis are stored on their own; no code here checks one against the
        /// other or against EnableSP1.
        /// </summary>
        [DataMember]
        public Nullable<double> SP1Value
        {
            get { return _SP1Value; }
            set
            {
                if (Equals(value, _SP1Value)) return;
                _SP1Value = value;
                NotifyPropertyChanged("SP1Value");
            }
        }

        [DataMember]
        public Nullable<double> SP1Hysteresis
        {
            get { return _SP1Hysteresis; }
            set
            {
                if (Equals(value, _SP1Hysteresis)) return;
                _SP1Hysteresis = value;
                NotifyPropertyChanged("SP1Hysteresis");
            }
        }

        [DataMember]
        public Nullable<double> SP2Value
        {
            get { return _SP2Value; }
            set
            {
                if (Equals(value, _SP2Value)) return;
                _SP2Value = value;
                NotifyPropertyChanged("SP2Value");
            }
        }

        [DataMember]
        public Nullable<double> SP2Hysteresis
        {
            get { return _SP2Hysteresis; }
            set
            {
                if (Equals(value, _SP2Hysteresis)) return;
                _SP2Hysteresis = value;
                NotifyPropertyChanged("SP2Hysteresis");
            }
        }

        [DataMember]
        public Nullable<double> SP3Value
        {
            get { return _SP3Value; }
            set
            {
                if (Equals(value, _SP3Value)) return;
                _SP3Value = value;
                NotifyPropertyChanged("SP3Value");
            }
        }

        [DataMember]
        public Nullable<double> SP3Hysteresis
        {
            get { return _SP3Hysteresis; }
            set
            {
                if (Equals(value, _SP3Hysteresis)) return;
                _SP3Hysteresis = value;
                NotifyPropertyChanged("SP3Hysteresis");
            }
        }

        [DataMember]
        public Nullable<double> SP4Value
        {
            get { return _SP4Value; }
            set
            {
                if (Equals(value, _SP4Value)) return;
                _SP4Value = value;
                NotifyPropertyChanged("SP4Value");
            }
        }

        [DataMember]
        public Nullable<double> SP4Hysteresis
        {
            get { return _SP4Hysteresis; }
            set
            {
                if (Equals(value, _SP4Hysteresis)) return;
                _SP4Hysteresis = value;
                NotifyPropertyChanged("SP4Hysteresis");
            }
        }

        /// <summary>
        /// The enable flags are separate from the setpoint values, so turning one off leaves its
        /// value and hysteresis stored.
        /// </summary>
        [DataMember]
        public Nullable<bool> EnableSP1
        {
            get { return _EnableSP1; }
            set
            {
                if (Equals(value, _EnableSP1)) return;
                _EnableSP1 = value;
                NotifyPropertyChanged("EnableSP1");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP2
        {
            get { return _EnableSP2; }
            set
            {
                if (Equals(value, _EnableSP2)) return;
                _EnableSP2 = value;
                NotifyPropertyChanged("EnableSP2");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP3
        {
            get { return _EnableSP3; }
            set
            {
                if (Equals(value, _EnableSP3)) return;
                _EnableSP3 = value;
                NotifyPropertyChanged("EnableSP3");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP4
        {
            get { return _EnableSP4; }
            set
            {
                if (Equals(value, _EnableSP4)) return;
                _EnableSP4 = value;
                NotifyPropertyChanged("EnableSP4");
            }
        }

        /// <summary>
        /// The property name passed to NotifyPropertyChanged must match the property exactly, since
        /// listeners tell changes apart by that string.
        /// </summary>
        [DataMember]
        public int InternalNum
        {
            get { return _InternalNum; }
            set
            {
                if (Equals(value, _InternalNum)) return;
                _InternalNum = value;
                NotifyPropertyChanged("InternalNum");
            }
        }

        [DataMember]
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
            }
        }

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Assigning the parent object sets the foreign key too, so callers need not set Sensor_Id
        /// by hand after attaching a sensor.
        /// </summary>
        [DataMember]
        public SensorDI Sensor
        {
            get { return _Sensor; }
            set
            {
                // Uses reference identity rather than value equality, so a different SensorDI
                // instance with the same Id still counts as a change and raises a notification.
                if (ReferenceEquals(_Sensor, value)) return;
                _Sensor = value;
                // The "Sensor" notification fires before Sensor_Id is updated, so a listener
                // reacting to it still reads the old key.
                NotifyPropertyChanged("Sensor");
                // Assigning null clears only the reference, and Sensor_Id keeps its last value.
                // For a sensor whose Id is 12, Sensor_Id becomes 12, and it raises its own
                // "Sensor_Id" notification only if it was not already 12.
                if (_Sensor != null) Sensor_Id = _Sensor.Id;
            }
        }

        /// <summary>
        /// This private auto-property is the identity used by the typed Equals below, and it takes
        /// part in both serialization formats.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This is an explicit interface implementation, so it runs only through an
        /// IEquatable&lt;SensorDataLogger&gt; reference, such as in generic collections, and not on
        /// a plain Equals call.
        /// </summary>
        bool IEquatable<SensorDataLogger>.Equals(SensorDataLogger other)
        {
            // When this instance has an identifier other than default(Guid), two loggers are equal
            // exactly when their identifiers match, whatever their other property values are.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // Without an identifier set, the comparison falls through to the object-level Equals
            // that this class inherits.
            return Equals((object)other);
        }
    }

    /// <summary>
    /// This class repeats the SensorDataLogger layout field for field, but its parent is a MeterDI,
    /// so the key, navigation property and parent name all refer to Meter.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MeterDataLogger : ModelBase<MeterDataLogger>, IEquatable<MeterDataLogger>, ITrackable, IValidatedModel, IDataLogger
    {
        /// <summary>
        /// Holds Meter_Id, the parent meter's key, which GetId returns and SetId writes.
        /// </summary>
        private int _Id;
        private Nullable<int> _TimeChange;
        private Nullable<double> _ValueChange;
        private Nullable<bool> _BurstOnTimeChange;
        private Nullable<bool> _BurstOnValueChange;
        private Nullable<bool> _BurstOnSetpointChange;
        private Nullable<bool> _LogOnTimeChange;
        private Nullable<bool> _LogOnValueChange;
        private Nullable<bool> _LogOnSetpointChange;
        private Nullable<double> _SP1Value;
        private Nullable<double> _SP1Hysteresis;
        private Nullable<double> _SP2Value;
        private Nullable<double> _SP2Hysteresis;
        private Nullable<double> _SP3Value;
        private Nullable<double> _SP3Hysteresis;
        private Nullable<double> _SP4Value;
        private Nullable<double> _SP4Hysteresis;
        private Nullable<bool> _EnableSP1;
        private Nullable<bool> _EnableSP2;
        private Nullable<bool> _EnableSP3;
        private Nullable<bool> _EnableSP4;
        private int _InternalNum;
        private int _FieldUnitId;
        private int _TimeStamp;
        private MeterDI _Meter;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Records "Meter" as the parent navigation property in the base class's ParentProperties
        /// list.
        /// </summary>
        public MeterDataLogger()
        {
            ParentProperties.Add("Meter");
        }

        public int GetId()
        {
            return Meter_Id;
        }

        /// <summary>
        /// Only a boxed int is taken as the meter key; every other id type is passed to the base
        /// SetId.
        /// </summary>
        public override void SetId(object id)
        {
            if (id is int)
            {
                Meter_Id = (int)id;
                return;
            }
            base.SetId(id);
        }

        [DataMember]
        public int Meter_Id
        {
            get { return _Id; }
            set
            {
                // The same equal-value early return as in the sensor class, so an unchanged key
                // raises no "Meter_Id" notification.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Meter_Id");
            }
        }

        [DataMember]
        public Nullable<int> TimeChange
        {
            get { return _TimeChange; }
            set
            {
                if (Equals(value, _TimeChange)) return;
                _TimeChange = value;
                NotifyPropertyChanged("TimeChange");
            }
        }

        [DataMember]
        public Nullable<double> ValueChange
        {
            get { return _ValueChange; }
            set
            {
                // ValueChange here has the same null and NaN comparison behaviour as in the sensor
                // class.
                if (Equals(value, _ValueChange)) return;
                _ValueChange = value;
                NotifyPropertyChanged("ValueChange");
            }
        }

        [DataMember]
        public Nullable<bool> BurstOnTimeChange
        {
            get { return _BurstOnTimeChange; }
            set
            {
                if (Equals(value, _BurstOnTimeChange)) return;
                _BurstOnTimeChange = value;
                NotifyPropertyChanged("BurstOnTimeChange");
            }
        }

        [DataMember]
        public Nullable<bool> BurstOnValueChange
        {
            get { return _BurstOnValueChange; }
            set
            {
                if (Equals(value, _BurstOnValueChange)) return;
                _BurstOnValueChange = value;
                NotifyPropertyChanged("BurstOnValueChange");
            }
        }

        [DataMember]
        public Nullable<bool> BurstOnSetpointChange
        {
            get { return _BurstOnSetpointChange; }
            set
            {
                if (Equals(value, _BurstOnSetpointChange)) return;
                _BurstOnSetpointChange = value;
                NotifyPropertyChanged("BurstOnSetpointChange");
            }
        }

        [DataMember]
        public Nullable<bool> LogOnTimeChange
        {
            get { return _LogOnTimeChange; }
            set
            {
                if (Equals(value, _LogOnTimeChange)) return;
                _LogOnTimeChange = value;
                NotifyPropertyChanged("LogOnTimeChange");
            }
        }

        [DataMember]
        public Nullable<bool> LogOnValueChange
        {
            get { return _LogOnValueChange; }
            set
            {
                if (Equals(value, _LogOnValueChange)) return;
                _LogOnValueChange = value;
                NotifyPropertyChanged("LogOnValueChange");
            }
        }

        [DataMember]
        public Nullable<bool> LogOnSetpointChange
        {
            get { return _LogOnSetpointChange; }
            set
            {
                if (Equals(value, _LogOnSetpointChange)) return;
                _LogOnSetpointChange = value;
                NotifyPropertyChanged("LogOnSetpointChange");
            }
        }

        /// <summary>
        /// The four setpoint value and hysteresis pairs mirror the sensor class and carry no
        /// cross-checks between them.
        /// </summary>
        [DataMember]
        public Nullable<double> SP1Value
        {
            get { return _SP1Value; }
            set
            {
                if (Equals(value, _SP1Value)) return;
                _SP1Value = value;
                NotifyPropertyChanged("SP1Value");
            }
        }

        [DataMember]
        public Nullable<double> SP1Hysteresis
        {
            get { return _SP1Hysteresis; }
            set
            {
                if (Equals(value, _SP1Hysteresis)) return;
                _SP1Hysteresis = value;
                NotifyPropertyChanged("SP1Hysteresis");
            }
        }

        [DataMember]
        public Nullable<double> SP2Value
        {
            get { return _SP2Value; }
            set
            {
                if (Equals(value, _SP2Value)) return;
                _SP2Value = value;
                NotifyPropertyChanged("SP2Value");
            }
        }

        [DataMember]
        public Nullable<double> SP2Hysteresis
        {
            get { return _SP2Hysteresis; }
            set
            {
                if (Equals(value, _SP2Hysteresis)) return;
                _SP2Hysteresis = value;
                NotifyPropertyChanged("SP2Hysteresis");
            }
        }

        [DataMember]
        public Nullable<double> SP3Value
        {
            get { return _SP3Value; }
            set
            {
                if (Equals(value, _SP3Value)) return;
                _SP3Value = value;
                NotifyPropertyChanged("SP3Value");
            }
        }

        [DataMember]
        public Nullable<double> SP3Hysteresis
        {
            get { return _SP3Hysteresis; }
            set
            {
                if (Equals(value, _SP3Hysteresis)) return;
                _SP3Hysteresis = value;
                NotifyPropertyChanged("SP3Hysteresis");
            }
        }

        [DataMember]
        public Nullable<double> SP4Value
        {
            get { return _SP4Value; }
            set
            {
                if (Equals(value, _SP4Value)) return;
                _SP4Value = value;
                NotifyPropertyChanged("SP4Value");
            }
        }

        [DataMember]
        public Nullable<double> SP4Hysteresis
        {
            get { return _SP4Hysteresis; }
            set
            {
                if (Equals(value, _SP4Hysteresis)) return;
                _SP4Hysteresis = value;
                NotifyPropertyChanged("SP4Hysteresis");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP1
        {
            get { return _EnableSP1; }
            set
            {
                if (Equals(value, _EnableSP1)) return;
                _EnableSP1 = value;
                NotifyPropertyChanged("EnableSP1");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP2
        {
            get { return _EnableSP2; }
            set
            {
                if (Equals(value, _EnableSP2)) return;
                _EnableSP2 = value;
                NotifyPropertyChanged("EnableSP2");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP3
        {
            get { return _EnableSP3; }
            set
            {
                if (Equals(value, _EnableSP3)) return;
                _EnableSP3 = value;
                NotifyPropertyChanged("EnableSP3");
            }
        }

        [DataMember]
        public Nullable<bool> EnableSP4
        {
            get { return _EnableSP4; }
            set
            {
                if (Equals(value, _EnableSP4)) return;
                _EnableSP4 = value;
                NotifyPropertyChanged("EnableSP4");
            }
        }

        /// <summary>
        /// InternalNum, FieldUnitId and TimeStamp default to 0, and a first assignment of 0 raises
        /// no notification.
        /// </summary>
        [DataMember]
        public int InternalNum
        {
            get { return _InternalNum; }
            set
            {
                if (Equals(value, _InternalNum)) return;
                _InternalNum = value;
                NotifyPropertyChanged("InternalNum");
            }
        }

        [DataMember]
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
            }
        }

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Setting Meter keeps Meter_Id in step with the attached meter's Id.
        /// </summary>
        [DataMember]
        public MeterDI Meter
        {
            get { return _Meter; }
            set
            {
                // Reference comparison: reassigning the same MeterDI instance is a no-op, while a
                // distinct instance with equal data still notifies.
                if (ReferenceEquals(_Meter, value)) return;
                _Meter = value;
                NotifyPropertyChanged("Meter");
                // Runs after the "Meter" notification, and only for a non-null meter, so clearing
                // Meter leaves Meter_Id unchanged.
                if (_Meter != null) Meter_Id = _Meter.Id;
            }
        }

        /// <summary>
        /// A private identifier that is serialized by both formats and used only by the typed
        /// Equals below.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Reached only through IEquatable&lt;MeterDataLogger&gt;, where a set identifier decides
        /// equality by itself.
        /// </summary>
        bool IEquatable<MeterDataLogger>.Equals(MeterDataLogger other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // With no identifier assigned, equality falls back to the inherited object Equals.
            return Equals((object)other);
        }
    }
}
