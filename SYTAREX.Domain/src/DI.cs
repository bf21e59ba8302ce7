/*
 * Describes one digital input as a serializable record. It covers naming, its field unit and I/O
 * module channel, stability timing, nullable status bits and timestamps, on counters, ownership,
 * map position and report placement. Each setter compares with object.Equals, stores the value and
 * raises NotifyPropertyChanged only on a real change, so listeners see no no-op updates. Nested
 * enums and two static masks give the meaning of individual status bits, and the hardware-failure
 * mask is cached in a static field after its first read. Equality uses a serialized Guid identity
 * when one is set, and otherwise the object Equals overload.
 */
using System;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using System.ComponentModel;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;



namespace SYTAREX.Domain
{
    using System;
    using System.Runtime.Serialization;
    using TrackableEntities.Client;
    using TrackableEntities;
    using System.ComponentModel.DataAnnotations;
    using Newtonsoft.Json;







    
    /// <summary>
    /// Reference preservation in both contracts writes an instance reached twice in a graph only
    /// once. Unlike ConditionIf and ConditionThen, this class has no constructor and no navigation
    /// property, so nothing is added to the base ParentProperties list.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    public class DI: ModelBase<DI>, IEquatable<DI>, ITrackable, IValidatedModel, IIOElement, IElement, IGISElement
    {
        /// <summary>
        /// The enum has a single member, with value 1.
        /// </summary>
        public enum DigitalInputEvent
        {
            StatusEvent = 1
        }

        /// <summary>
        /// Each member is a distinct power of two (1, 2, 4, 8, 16), so members combine with | and
        /// can be tested with &amp; without overlap. There is no Flags attribute, so ToString of a
        /// combination such as 0x18 prints the number 24 rather than member names.
        /// </summary>
        public enum StatusBit
        {
            StableStatus = 0x1,
            MomentaryStatus = 0x2,
            CommFail = 0x4,
            HWDefective = 0x8,
            RTUFailure = 0x10
        }

        /// <summary>
        /// This field caches StatusHardwareFailure. Zero marks it as not yet computed, which works
        /// as a sentinel because the computed mask is nonzero.
        /// </summary>
        private static int statusHardwareFailure = 0;

        public static int StatusAlarmBits
        {
            // The mask is recomputed on every read: CommFail 0x4 | HWDefective 0x8 = 0xC, so the
            // result is 12. HWDefective also appears in StatusHardwareFailure, so a value with bit
            // 0x8 set matches both masks.
            get { return (int)(StatusBit.CommFail | StatusBit.HWDefective); }
        }

        public static int StatusHardwareFailure
        {
            get
            {
                // The first read computes HWDefective 0x8 | RTUFailure 0x10 = 0x18, which is 24,
                // and stores it. Later reads return the cached 24. Two threads reading at once may
                // both compute it, but each stores the same number.
                if (statusHardwareFailure == 0)
                    statusHardwareFailure = (int)(StatusBit.HWDefective | StatusBit.RTUFailure);
                return statusHardwareFailure;
            }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Strings compare by content, ordinally and case-sensitively. An equal string, or
                // null over null, raises nothing, while a change only in letter case does notify.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private string _Name;

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
        private string _Description;

        /// <summary>
        /// Returns the same value as the Id property.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }
        private int _InternalNumber;

        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }
        private int _AccessId;

        [DataMember]
        public bool? RecordHistory
        {
            get { return _RecordHistory; }
            set
            {
                // For nullable fields, both sides box to null when empty, so null over null is a
                // no-op. Null versus false counts as a change and notifies.
                if (Equals(value, _RecordHistory)) return;
                _RecordHistory = value;
                NotifyPropertyChanged("RecordHistory");
            }
        }
        private bool? _RecordHistory;


        [DataMember]
        public Nullable<byte> PhysicalConnectionType
        {
            get { return _PhysicalConnectionType; }
            set
            {
                // Both sides box as byte or null, so only the byte value decides whether a
                // notification is raised.
                if (Equals(value, _PhysicalConnectionType)) return;
                _PhysicalConnectionType = value;
                NotifyPropertyChanged("PhysicalConnectionType");
            }
        }
        private Nullable<byte> _PhysicalConnectionType;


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
        private int _FieldUnitId;

        [DataMember]
        public bool IsBurst
        {
            get { return _IsBurst; }
            set
            {
                if (Equals(value, _IsBurst)) return;
                _IsBurst = value;
                NotifyPropertyChanged("IsBurst");
            }
        }
        private bool _IsBurst;

        [DataMember]
        public Nullable<int> StabilityTimeOn
        {
            get { return _StabilityTimeOn; }
            set
            {
                // Null and 0 are distinct values here, so moving between them notifies.
                if (Equals(value, _StabilityTimeOn)) return;
                _StabilityTimeOn = value;
                NotifyPropertyChanged("StabilityTimeOn");
            }
        }
        private Nullable<int> _StabilityTimeOn;

        [DataMember]
        public Nullable<int> StabilityTimeOff
        {
            get { return _StabilityTimeOff; }
            set
            {
                if (Equals(value, _StabilityTimeOff)) return;
                _StabilityTimeOff = value;
                NotifyPropertyChanged("StabilityTimeOff");
            }
        }
        private Nullable<int> _StabilityTimeOff;

        [DataMember]
        public Nullable<int> StatusBits
        {
            get { return _StatusBits; }
            set
            {
                // Null and 0 compare as different, so clearing the bits to 0 after null, or the
                // reverse, raises a notification.
                if (Equals(value, _StatusBits)) return;
                _StatusBits = value;
                NotifyPropertyChanged("StatusBits");
            }
        }
        private Nullable<int> _StatusBits;

        [DataMember]
        public Nullable<System.DateTime> LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // Nullable DateTime equality compares ticks only. A new value that differs just in
                // Kind is dropped, and the stored Kind stays.
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }
        private Nullable<System.DateTime> _LastUpdate;

        [DataMember]
        public Nullable<System.DateTime> LastSample
        {
            get { return _LastSample; }
            set
            {
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged("LastSample");
            }
        }
        private Nullable<System.DateTime> _LastSample;


        [DataMember]
        public Nullable<int> RemainStabilityTime
        {
            get { return _RemainStabilityTime; }
            set
            {
                if (Equals(value, _RemainStabilityTime)) return;
                _RemainStabilityTime = value;
                NotifyPropertyChanged("RemainStabilityTime");
            }
        }
        private Nullable<int> _RemainStabilityTime;


        [DataMember]
        public Nullable<bool> IsDPSwitch
        {
            get { return _IsDPSwitch; }
            set
            {
                if (Equals(value, _IsDPSwitch)) return;
                _IsDPSwitch = value;
                NotifyPropertyChanged("IsDPSwitch");
            }
        }
        private Nullable<bool> _IsDPSwitch;

        [DataMember]
        public int OwnerID
        {
            get { return _OwnerID; }
            set
            {
                if (Equals(value, _OwnerID)) return;
                _OwnerID = value;
                NotifyPropertyChanged("OwnerID");
            }
        }
        private int _OwnerID;

        [DataMember]
        public byte OwnerType
        {
            get { return _OwnerType; }
            set
            {
                if (Equals(value, _OwnerType)) return;
                _OwnerType = value;
                NotifyPropertyChanged("OwnerType");
            }
        }
        private byte _OwnerType;

        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }
        private int _PendingRequest;


        [DataMember]
        public Nullable<System.DateTime> LastOnStarted
        {
            get { return _LastOnStarted; }
            set
            {
                if (Equals(value, _LastOnStarted)) return;
                _LastOnStarted = value;
                NotifyPropertyChanged("LastOnStarted");
            }
        }
        private Nullable<System.DateTime> _LastOnStarted;

        [DataMember]
        public int NumberOns
        {
            get { return _NumberOns; }
            set
            {
                // The counter is a plain int with no range check, so any number, including a
                // negative one, is stored as given.
                if (Equals(value, _NumberOns)) return;
                _NumberOns = value;
                NotifyPropertyChanged("NumberOns");
            }
        }
        private int _NumberOns;

        [DataMember]
        public int TotalOnTime
        {
            get { return _TotalOnTime; }
            set
            {
                // This is also an unchecked int, so any value assigned is stored as is.
                if (Equals(value, _TotalOnTime)) return;
                _TotalOnTime = value;
                NotifyPropertyChanged("TotalOnTime");
            }
        }
        private int _TotalOnTime;

        [DataMember]
        public int OwnerStatus
        {
            get { return _OwnerStatus; }
            set
            {
                if (Equals(value, _OwnerStatus)) return;
                _OwnerStatus = value;
                NotifyPropertyChanged("OwnerStatus");
            }
        }
        private int _OwnerStatus;

        [DataMember]
        public int HWStatus
        {
            get { return _HWStatus; }
            set
            {
                if (Equals(value, _HWStatus)) return;
                _HWStatus = value;
                NotifyPropertyChanged("HWStatus");
            }
        }
        private int _HWStatus;

        [DataMember]
        public DateTime? CountersResetDate
        {
            get { return _CountersResetDate; }
            set
            {
                // Null and a real date compare as different, so setting or clearing this date
                // always notifies.
                if (Equals(value, _CountersResetDate)) return;
                _CountersResetDate = value;
                NotifyPropertyChanged("CountersResetDate");
            }
        }
        private DateTime ? _CountersResetDate;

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
        private int _TimeStamp;


        [DataMember]
        public int IOModuleId
        {
            get { return _IOModuleId; }
            set
            {
                if (Equals(value, _IOModuleId)) return;
                _IOModuleId = value;
                NotifyPropertyChanged("IOModuleId");
            }
        }
        private int _IOModuleId;

        [DataMember]
        public int IOModuleChannel
        {
            get { return _IOModuleChannel; }
            set
            {
                if (Equals(value, _IOModuleChannel)) return;
                _IOModuleChannel = value;
                NotifyPropertyChanged("IOModuleChannel");
            }
        }
        private int _IOModuleChannel;

        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // Boxed doubles compare with Double.Equals, so NaN over NaN and 0.0 versus -0.0
                // both count as unchanged. Longitude and Zoom behave the same way.
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }
        private double? _latitude;

        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }
        private double? _longitude;

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
        private double? _zoom;

        [DataMember]
        public int? ReportTable
        {
            get { return _ReportTable; }
            set
            {
                // This is a nullable int, so null and 0 are different values here.
                if (Equals(value, _ReportTable)) return;
                _ReportTable = value;
                NotifyPropertyChanged("ReportTable");
            }
        }
        private int? _ReportTable;
        [DataMember]
        public int? ReportTableRow
        {
            get { return _ReportTableRow; }
            set
            {
                if (Equals(value, _ReportTableRow)) return;
                _ReportTableRow = value;
                NotifyPropertyChanged("ReportTableRow");
            }
        }
        private int? _ReportTableRow;

        #region Identity Tracking

        /// <summary>
        /// It is private, yet both serializers write it because of its DataMember and JsonProperty
        /// attributes.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// It is serialized the same way. Its value decides which branch the explicit Equals below
        /// takes.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// When EntityIdentifier holds a non-default Guid, two inputs are equal exactly when their
        /// identifiers match, regardless of Id. Otherwise the call defers to the object Equals
        /// overload. Being explicit, it is reached only through an IEquatable&lt;DI&gt; reference,
        /// such as the one generic collections use.
        /// </summary>
        bool IEquatable<DI>.Equals(DI other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            else
                return Equals((object)other);
        }

        #endregion

    }
}
