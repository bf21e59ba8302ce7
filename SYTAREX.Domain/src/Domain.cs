/*
 * Holds one domain as a serializable, change-notifying entity: state flags, nullable alarm levels
 * for year, month, week and day, a map position, and a collection of domain items that the domain
 * owns. Each public property setter compares the new value with the stored one and raises a
 * property-changed notification only when they differ, so assigning the same value again stays
 * silent. The constructor creates the item collection through its setter, which also binds that
 * collection to this instance as its owner. Equality through IEquatable uses a serialized Guid
 * when one is present and otherwise falls back to the base equality. Two nested enums name status
 * bits and the numbered steps of a download sequence.
 */
using SYTAREX.Resources;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Data.Entity.Infrastructure;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Reference preservation is on for both Json.NET and the data contract serializer, so an
    /// object that appears twice in one graph is written once and referenced after that, and a
    /// cyclic graph does not recurse without end.
    /// </summary>
    [JsonObject(IsReference = true)]
    [Serializable()]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class Domain : ModelBase<Domain>, IEquatable<Domain>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// The values are single bits, 16 and 32, so both fit in one integer with OR, giving 48,
        /// and each is tested with AND; the lower bits 1 through 8 have no name here.
        /// </summary>
        public enum StatusBits
        {
            HWAlarm = 16,
            Irrigate = 32
        }

        /// <summary>
        /// Step values are spaced apart, mostly by 5, and rise from Idle at 0 to DownloadCompleteOk
        /// at 1000; the two error states start at 10000, so a test against 1000 keeps them apart
        /// from every normal step.
        /// </summary>
        public enum DownloadState
        {
            Idle = 0,
            SampleBeforeDownload = 5,
            SampleModules = 7,
            // Pre-start of domain comunication
            SendPreDownloadCommand = 10,
            // Start the domain comunication
            Resetting = 15,
            WaitForColdRestartEvent = 20,
            AfterReset = 25,
            // Send instructions
            SendClock = 100,
            DownloadApplData = 105,
            DownloadLocalModules = 107,
            DownloadScorpios = 110,
            DownloadImpacts = 115,
            DownloadDigitalInputs = 120,
            DownloadDigitalOutputs = 125,
            DownloadMeters = 130,
            DownloadSensors = 140,
            DownloadAnalogInputs = 145,
            DownloadAnalogOutputs = 150,
            DownloadInternals = 155,
            DownloadExternals = 160,
            DownloadLogicConditions = 165,
            DownloadVirtualMeters = 170,
            DownloadVirtualAIs = 175,
            DownloadDataLoggers = 180,
            DownloadFertPumps = 200,
            DownloadFilterPrograms = 205,
            DownloadMainLines = 210,
            DownloadIrrigationPrograms = 215,
            /// <summary>
            /// These two steps fall between the last download step at 215 and the CRC step at 900.
            /// </summary>
            ManualOpenValves = 805,
            StartMainLines = 810,
            DownloadCRCs = 900,
            DownloadCompleteOk = 1000,
            // Error
            ErrFieldUnitTypeIncompatible = 10000,
            ErrFieldUnitVersionIncompatible = 10001
        }

        #region Primitive Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // object.Equals boxes both ints and compares their values, so setting an Id of 7
                // over an Id of 7 raises no notification.
                if (!object.Equals(value, _Id))
                {
                    _Id = value;
                    NotifyPropertyChanged(nameof(Id));
                }
            }
        }
        private int _Id;

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // For strings, object.Equals compares contents, so an equal string from another
                // instance does not notify, and null over null counts as equal too.
                if (!object.Equals(value, _Name))
                {
                    _Name = value;
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }
        private string _Name;

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (!object.Equals(value, _Description))
                {
                    _Description = value;
                    NotifyPropertyChanged(nameof(Description));
                }
            }
        }
        private string _Description;

        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (!object.Equals(value, _AccessId))
                {
                    _AccessId = value;
                    NotifyPropertyChanged(nameof(AccessId));
                }
            }
        }
        private int _AccessId;

        /// <summary>
        /// The flags below follow the same compare-then-notify pattern, so toggling false to true
        /// notifies once and a second true notifies nothing.
        /// </summary>
        [DataMember]
        public bool HasManualOpenValve
        {
            get { return _HasManualOpenValve; }
            set
            {
                if (!object.Equals(value, _HasManualOpenValve))
                {
                    _HasManualOpenValve = value;
                    NotifyPropertyChanged(nameof(HasManualOpenValve));
                }
            }
        }
        private bool _HasManualOpenValve;

        [DataMember]
        public bool HasProgramOpenValve
        {
            get { return _HasProgramOpenValve; }
            set
            {
                if (!object.Equals(value, _HasProgramOpenValve))
                {
                    _HasProgramOpenValve = value;
                    NotifyPropertyChanged(nameof(HasProgramOpenValve));
                }
            }
        }
        private bool _HasProgramOpenValve;


        [DataMember]
        public bool HasCommFail
        {
            get { return _HasCommFail; }
            set
            {
                if (!object.Equals(value, _HasCommFail))
                {
                    _HasCommFail = value;
                    NotifyPropertyChanged(nameof(HasCommFail));
                }
            }
        }
        private bool _HasCommFail;


        [DataMember]
        public bool HasHardwareFail
        {
            get { return _HasHardwareFail; }
            set
            {
                if (!object.Equals(value, _HasHardwareFail))
                {
                    _HasHardwareFail = value;
                    NotifyPropertyChanged(nameof(HasHardwareFail));
                }
            }
        }
        private bool _HasHardwareFail;


        [DataMember]
        public bool HasProgramAlarm
        {
            get { return _HasProgramAlarm; }
            set
            {
                if (!object.Equals(value, _HasProgramAlarm))
                {
                    _HasProgramAlarm = value;
                    NotifyPropertyChanged(nameof(HasProgramAlarm));
                }
            }
        }
        private bool _HasProgramAlarm;

        [DataMember]
        public bool HasMainLineAlarm
        {
            get { return _HasMainLineAlarm; }
            set
            {
                if (!object.Equals(value, _HasMainLineAlarm))
                {
                    _HasMainLineAlarm = value;
                    NotifyPropertyChanged(nameof(HasMainLineAlarm));
                }
            }
        }
        private bool _HasMainLineAlarm;

        [DataMember]
        public bool HasStopLine
        {
            get { return _HasStopLine; }
            set
            {
                if (!object.Equals(value, _HasStopLine))
                {
                    _HasStopLine = value;
                    NotifyPropertyChanged(nameof(HasStopLine));
                }
            }
        }
        private bool _HasStopLine;

        /// <summary>
        /// Stored as a plain int with no conversion or range check; any value, including negatives,
        /// is accepted and announced.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (!object.Equals(value, _TimeStamp))
                {
                    _TimeStamp = value;
                    NotifyPropertyChanged(nameof(TimeStamp));
                }
            }
        }
        private int _TimeStamp;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// After the notification, each new non-null collection is passed to SetOwner with this
        /// domain and the property name; assigning null still notifies but sets no owner, and the
        /// earlier collection is not detached here.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<DomainItem> DomainItems
        {
            get { return _DomainItems; }
            set
            {
                // Assigning the same collection instance again fails this test, so the
                // notification and SetOwner both run only once for it.
                if (!object.Equals(value, _DomainItems))
                {
                    _DomainItems = value;
                    NotifyPropertyChanged(nameof(DomainItems));
                    if (_DomainItems != null)
                        _DomainItems.SetOwner(this, nameof(DomainItems));
                }
            }
        }
        private ChangeTrackingCollection<DomainItem> _DomainItems;

        #endregion

        /// <summary>
        /// Levels
        /// </summary>
        [DataMember]
        public double? MinYearAlarmLevel
        {
            get { return _MinYearAlarmLevel; }
            set
            {
                // For nullable doubles, object.Equals treats two nulls as equal and also two NaN
                // values as equal, so NaN over NaN does not notify, unlike a == comparison, which
                // is false for NaN.
                if (!object.Equals(value, _MinYearAlarmLevel))
                {
                    _MinYearAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MinYearAlarmLevel));
                }
            }
        }
        private double? _MinYearAlarmLevel;

        /// <summary>
        /// No check ties a maximum to its minimum, so a maximum below the minimum of the same
        /// period is stored as given; the same holds for the month, week and day pairs.
        /// </summary>
        [DataMember]
        public double? MaxYearAlarmLevel
        {
            get { return _MaxYearAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MaxYearAlarmLevel))
                {
                    _MaxYearAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MaxYearAlarmLevel));
                }
            }
        }
        private double? _MaxYearAlarmLevel;

        [DataMember]
        public double? MinMonthAlarmLevel
        {
            get { return _MinMonthAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MinMonthAlarmLevel))
                {
                    _MinMonthAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MinMonthAlarmLevel));
                }
            }
        }
        private double? _MinMonthAlarmLevel;

        [DataMember]
        public double? MaxMonthAlarmLevel
        {
            get { return _MaxMonthAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MaxMonthAlarmLevel))
                {
                    _MaxMonthAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MaxMonthAlarmLevel));
                }
            }
        }
        private double? _MaxMonthAlarmLevel;

        [DataMember]
        public double? MinWeekAlarmLevel
        {
            get { return _MinWeekAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MinWeekAlarmLevel))
                {
                    _MinWeekAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MinWeekAlarmLevel));
                }
            }
        }
        private double? _MinWeekAlarmLevel;

        [DataMember]
        public double? MaxWeekAlarmLevel
        {
            get { return _MaxWeekAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MaxWeekAlarmLevel))
                {
                    _MaxWeekAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MaxWeekAlarmLevel));
                }
            }
        }
        private double? _MaxWeekAlarmLevel;

        [DataMember]
        public double? MinDayAlarmLevel
        {
            get { return _MinDayAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MinDayAlarmLevel))
                {
                    _MinDayAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MinDayAlarmLevel));
                }
            }
        }
        private double? _MinDayAlarmLevel;

        [DataMember]
        public double? MaxDayAlarmLevel
        {
            get { return _MaxDayAlarmLevel; }
            set
            {
                if (!object.Equals(value, _MaxDayAlarmLevel))
                {
                    _MaxDayAlarmLevel = value;
                    NotifyPropertyChanged(nameof(MaxDayAlarmLevel));
                }
            }
        }
        private double? _MaxDayAlarmLevel;

        /// <summary>
        /// No range check is made, so a value outside the usual latitude range of -90 to 90 is
        /// still stored and announced; Longitude and Zoom below behave the same way.
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if (!object.Equals(value, _latitude))
                {
                    _latitude = value;
                    NotifyPropertyChanged(nameof(Latitude));
                }
            }
        }
        private double? _latitude;

        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (!object.Equals(value, _longitude))
                {
                    _longitude = value;
                    NotifyPropertyChanged(nameof(Longitude));
                }
            }
        }
        private double? _longitude;

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (!object.Equals(value, _zoom))
                {
                    _zoom = value;
                    NotifyPropertyChanged(nameof(Zoom));
                }
            }
        }
        private double? _zoom;

        /// <summary>
        /// Private with no assignment in this class, so inside it only deserialization through
        /// JsonProperty or DataMember fills it; until then it holds the default Guid, and equality
        /// falls back to the base comparison.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);


        /// <summary>
        /// Assigning through the setter rather than the field makes the notification and the
        /// SetOwner call run, and leaves DomainItems non-null after construction.
        /// </summary>
        public Domain()
        {
            DomainItems = new ChangeTrackingCollection<DomainItem>();

            // The property is named by a string literal here, unlike the nameof calls in the
            // setters, so renaming DomainItems needs this text changed by hand.
            this.ExcludedProperties.Add("DomainItems");
        }

        /// <summary>
        /// Returns the same value as Id, so it reads zero until Id is set.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Being an explicit implementation, this runs only through an IEquatable&lt;Domain&gt;
        /// reference, such as from EqualityComparer&lt;Domain&gt;.Default, and not through a direct
        /// call of Equals on a Domain. With identifiers present, two instances carrying the same
        /// Guid compare equal even if they are distinct objects, and a null other gives false.
        /// </summary>
        bool IEquatable<Domain>.Equals(Domain other)
        {
            if (this.EntityIdentifier != default(Guid))
                return other != null && this.EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);  // Reference equals
        }

    }
}
