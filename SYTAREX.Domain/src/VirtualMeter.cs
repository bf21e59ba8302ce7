/*
 * Defines a change-tracked, serializable model for a virtual meter: scalar properties plus an
 * IOSample, a DataLogger reference and a collection of VirtualMeterInletOutletMeter links. Every
 * scalar setter follows one pattern: it compares the incoming value with the backing field through
 * object.Equals, returns early on a match, and otherwise stores the value and raises
 * NotifyPropertyChanged with the property's name, so listeners only hear about real changes. After
 * assignment, each of the three object-valued members is linked back to this instance through
 * SetComplexOwner, SetReferenceOwner or SetOwner. Static helpers combine the StatusBit flags into
 * one alarm mask and reduce a raw status word to a StatusType, and IEquatable equality prefers
 * EntityIdentifier when it has been set.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using TrackableEntities;
using TrackableEntities.Client;
using SYTAREX.Resources;

using static SYTAREX.Common.Utilities;

namespace SYTAREX.Domain{
    #pragma warning disable CS1591

    /// <summary>
    /// IsReference on both the DataContract and the JsonObject attribute makes serializers write
    /// object references instead of copies, so a meter that appears twice in a graph, or is pointed
    /// back to through owner links, is emitted once and restored as one shared instance.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable(), JsonObject(IsReference = true)]
    public class VirtualMeter : ModelBase<VirtualMeter>, IEquatable<VirtualMeter>, ITrackable, IValidatedModel, IElement, IGISElement{
		#region Properties

		/// <summary>
		/// Backing field for IOSample; the constructor fills it directly, so a new meter never
		/// starts with a null sample.
		/// </summary>
		private IOSample _ioSample;

		/// <summary>
		/// Gets or sets the IOSample model.
		///  </summary>
		[DataMember]
		public IOSample IOSample
		{
			get { return _ioSample; }
			set
			{
				// The two-argument Equals here takes the same early exit as the other setters:
				// assigning the instance already held, or null over null, raises no notification
				// and leaves ownership untouched.
				if (Equals(value, _ioSample)) return;
				_ioSample = value;
				NotifyPropertyChanged("IOSample");
				// Ownership is set only for a non-null sample and only after the change
				// notification has been raised.
				if (_ioSample != null)
				{
					// Links the new sample back to this meter under the property name "IOSample";
					// the earlier sample, if any, is simply released by this setter.
					_ioSample.SetComplexOwner(this, "IOSample");
				}
			}
		}

		#endregion
        /// <summary>
        /// Backing fields for the public properties below; each is read and written only through
        /// its property, so changes raise notifications.
        /// </summary>
        private string _Name;
        private string _Description;
        private int _Id;
        private int _InternalNumber;
        private int _AccessId;
        private int _FieldUnitId;
        /// <summary>
        /// Nullable ints and dates here distinguish an unset value from zero, and their setters
        /// treat null over null as no change.
        /// </summary>
        private int? _PulseUnit;
        private int? _FlowUnit;
        private DateTime? _LastUpdate;
        private DateTime? _LastSample;
        private int? _StatusBits;
        private double _Accumulator;
        private double _AccYear;
        private double _AccMonth;
        private double _AccWeek;
        private double _AccYesterday;
        private double _AccDay;
        /// <summary>
        /// Nullable alarm thresholds: a null level is a distinct value from 0.0, so clearing a
        /// threshold to null after it held 0.0 still counts as a change and notifies.
        /// </summary>
        private double? _MinYearAlarmLevel;
        private double? _MaxYearAlarmLevel;
        private double? _MinMonthAlarmLevel;
        private double? _MaxMonthAlarmLevel;
        private double? _MinWeekAlarmLevel;
        private double? _MaxWeekAlarmLevel;
        private double? _MinDayAlarmLevel;
        private double? _MaxDayAlarmLevel;
        /// <summary>
        /// One Reported flag exists for each Min and Max level above, eight in all, each stored and
        /// notified independently of its level.
        /// </summary>
        private bool _MaxYearAlarmLevelReported;
        private bool _MaxMonthAlarmLevelReported;
        private bool _MaxWeekAlarmLevelReported;
        private bool _MaxDayAlarmLevelReported;
        private bool _MinYearAlarmLevelReported;
        private bool _MinMonthAlarmLevelReported;
        private bool _MinWeekAlarmLevelReported;
        private bool _MinDayAlarmLevelReported;
        private bool _FertMeter;
        private int _MeterInternalNumber;
        private double _Flow;
        private int _ListStartIndex;
        private int _OwnerID;
        private byte _OwnerType;
        private int _CurrIrrigationProgram;
        private int _ProgramStatus;
        private int _OwnerStatus;
        private int _PendingRequest;
        private int _VolumeUnit;
        private byte _VolumeDecimalPlaces;
        private int _TimeStamp;
        /// <summary>
        /// Lower-case name, unlike its neighbours; it is the backing field for DataLogger and is
        /// read by that setter both before and after it is replaced.
        /// </summary>
        private VirtualMeterDataLogger dataLogger;
        /// <summary>
        /// Assigned once through the property setter in the constructor, so it starts non-null and
        /// already owned by this meter.
        /// </summary>
        private ChangeTrackingCollection<VirtualMeterInletOutletMeter> _VirtualMeterInletOutletMeters;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        private bool _IncludeInSum;
        private int? _ReportTable;
        private int? _ReportTableRow;
        /// <summary>
        /// Serialized under both JSON and DataContract rules even though it is private.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Status BIT MASK
        /// </summary>
        public enum StatusBit : uint
        {
            /// <summary>
            /// HighFlow sits at bit 25, while LowFlow, Uncontrol and Unopen occupy bits 23, 22 and
            /// 21; bit 24 has no member in this enum.
            /// </summary>
            HighFlow = 0x02_00_00_00u,
            LowFlow = 0x80_00_00u,
            Uncontrol = 0x40_00_00u,
            Unopen = 0x20_00_00u
        }

        /// <summary>
        /// VirtualMeter EVENT
        /// </summary>
        public enum VirtualMeterEvent
        {
            /// <summary>
            /// UPDATE_NOW is an alias with the same value 2, so both names compare equal, and
            /// Enum.ToString for 2 may return either name.
            /// </summary>
            UpdateNow = 2,
            UPDATE_NOW = UpdateNow
        }

        /// <summary>
        /// VirtualMeter STATUS BIT MASK
        /// </summary>

        [NotMapped]
        public static int StatusAlarmBits {
            // Recomputed on each read; being static and NotMapped, it is neither a column nor
            // per-instance state.
            get
            {
                // Worked value: 0x02000000 | 0x00800000 | 0x00400000 | 0x00200000 = 0x02E00000,
                // which is 48234496 and fits in a positive int, so the cast from uint keeps the
                // value.
                return (int)(StatusBit.HighFlow | StatusBit.LowFlow | StatusBit.Unopen | StatusBit.Uncontrol);
            }
        }
        /// <summary>
        /// Obtiene el tipo de status VirtualMeter
        /// </summary>
        /// <param name="status">status VirtualMeter</param>
        public static StatusType GetStatusType(int status)
        {
            // The result starts at Ok and is threaded through four SetStatusType calls, one per
            // alarm bit, each receiving the running result and Alarm as the candidate, so the
            // outcome for a given status word is decided entirely by SetStatusType in Utilities.
            StatusType statusResult = StatusType.Ok;
            // The four calls match the four flags in StatusAlarmBits; adding a flag to that mask
            // without a matching call here leaves the new bit out of this result.
            statusResult = SetStatusType(status, (int)StatusBit.HighFlow, statusResult, StatusType.Alarm);
            statusResult = SetStatusType(status, (int)StatusBit.LowFlow, statusResult, StatusType.Alarm);
            statusResult = SetStatusType(status, (int)StatusBit.Unopen, statusResult, StatusType.Alarm);
            statusResult = SetStatusType(status, (int)StatusBit.Uncontrol, statusResult, StatusType.Alarm);
            return statusResult;
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals boxes both values, so NaN written over NaN counts as equal and is
                // ignored, and the same holds for 0.0 and -0.0 in the double properties.
                if (object.Equals(value, _Name))
                    return;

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
                if (object.Equals(value, _Description))
                    return;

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
                if (object.Equals(value, _Id))
                    return;

                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Plain accessor returning the same value as Id, with no notification.
        /// </summary>
        public int GetId() => Id;
        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (object.Equals(value, _InternalNumber))
                    return;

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
                if (object.Equals(value, _AccessId))
                    return;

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
                if (object.Equals(value, _FieldUnitId))
                    return;

                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
            }
        }
        [DataMember]
        public int? PulseUnit
        {
            get { return _PulseUnit; }
            set
            {
                if (object.Equals(value, _PulseUnit))
                    return;

                _PulseUnit = value;
                NotifyPropertyChanged("PulseUnit");
            }
        }
        [DataMember]
        public int? FlowUnit
        {
            get { return _FlowUnit; }
            set
            {
                if (object.Equals(value, _FlowUnit))
                    return;

                _FlowUnit = value;
                NotifyPropertyChanged("FlowUnit");
            }
        }
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different DateTimeKind is treated as no change and the stored Kind stays as it
                // was.
                if (object.Equals(value, _LastUpdate))
                    return;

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
                if (object.Equals(value, _LastSample))
                    return;

                _LastSample = value;
                NotifyPropertyChanged("LastSample");
            }
        }
        [DataMember]
        public int? StatusBits
        {
            get { return _StatusBits; }
            set
            {
                // Nullable here, while GetStatusType takes a plain int, so callers must turn a
                // null StatusBits into a number before classifying it.
                if (object.Equals(value, _StatusBits))
                    return;

                _StatusBits = value;
                NotifyPropertyChanged("StatusBits");
            }
        }
        [DataMember]
        public double Accumulator
        {
            get { return _Accumulator; }
            set
            {
                // Example: with Accumulator at 10.5, setting 10.5 again returns here silently,
                // while setting 10.6 stores it and raises "Accumulator".
                if (object.Equals(value, _Accumulator))
                    return;

                _Accumulator = value;
                NotifyPropertyChanged("Accumulator");
            }
        }
        [DataMember]
        public double AccYear
        {
            get { return _AccYear; }
            set
            {
                if (object.Equals(value, _AccYear))
                    return;

                _AccYear = value;
                NotifyPropertyChanged("AccYear");
            }
        }
        [DataMember]
        public double AccMonth
        {
            get { return _AccMonth; }
            set
            {
                if (object.Equals(value, _AccMonth))
                    return;

                _AccMonth = value;
                NotifyPropertyChanged("AccMonth");
            }
        }
        [DataMember]
        public double AccWeek
        {
            get { return _AccWeek; }
            set
            {
                if (object.Equals(value, _AccWeek))
                    return;

                _AccWeek = value;
                NotifyPropertyChanged("AccWeek");
            }
        }
        [DataMember]
        public double AccYesterday
        {
            get { return _AccYesterday; }
            set
            {
                if (object.Equals(value, _AccYesterday))
                    return;

                _AccYesterday = value;
                NotifyPropertyChanged("AccYesterday");
            }
        }
        [DataMember]
        public double AccDay
        {
            get { return _AccDay; }
            set
            {
                if (object.Equals(value, _AccDay))
                    return;

                _AccDay = value;
                NotifyPropertyChanged("AccDay");
            }
        }
        [DataMember]
        public double? MinYearAlarmLevel
        {
            get { return _MinYearAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinYearAlarmLevel))
                    return;

                _MinYearAlarmLevel = value;
                NotifyPropertyChanged("MinYearAlarmLevel");
            }
        }
        [DataMember]
        public double? MaxYearAlarmLevel
        {
            get { return _MaxYearAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxYearAlarmLevel))
                    return;

                _MaxYearAlarmLevel = value;
                NotifyPropertyChanged("MaxYearAlarmLevel");
            }
        }
        [DataMember]
        public double? MinMonthAlarmLevel
        {
            get { return _MinMonthAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinMonthAlarmLevel))
                    return;

                _MinMonthAlarmLevel = value;
                NotifyPropertyChanged("MinMonthAlarmLevel");
            }
        }
        [DataMember]
        public double? MaxMonthAlarmLevel
        {
            get { return _MaxMonthAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxMonthAlarmLevel))
                    return;

                _MaxMonthAlarmLevel = value;
                NotifyPropertyChanged("MaxMonthAlarmLevel");
            }
        }
        [DataMember]
        public double? MinWeekAlarmLevel
        {
            get { return _MinWeekAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinWeekAlarmLevel))
                    return;

                _MinWeekAlarmLevel = value;
                NotifyPropertyChanged("MinWeekAlarmLevel");
            }
        }
        [DataMember]
        public double? MaxWeekAlarmLevel
        {
            get { return _MaxWeekAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxWeekAlarmLevel))
                    return;

                _MaxWeekAlarmLevel = value;
                NotifyPropertyChanged("MaxWeekAlarmLevel");
            }
        }
        [DataMember]
        public double? MinDayAlarmLevel
        {
            get { return _MinDayAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinDayAlarmLevel))
                    return;

                _MinDayAlarmLevel = value;
                NotifyPropertyChanged("MinDayAlarmLevel");
            }
        }
        [DataMember]
        public double? MaxDayAlarmLevel
        {
            get { return _MaxDayAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxDayAlarmLevel))
                    return;

                _MaxDayAlarmLevel = value;
                NotifyPropertyChanged("MaxDayAlarmLevel");
            }
        }
        /// <summary>
        /// Each Reported flag is an independent bool; setting one never touches its matching level
        /// or any other flag.
        /// </summary>
        [DataMember]
        public bool MaxYearAlarmLevelReported
        {
            get { return _MaxYearAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MaxYearAlarmLevelReported))
                    return;

                _MaxYearAlarmLevelReported = value;
                NotifyPropertyChanged("MaxYearAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MaxMonthAlarmLevelReported
        {
            get { return _MaxMonthAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MaxMonthAlarmLevelReported))
                    return;

                _MaxMonthAlarmLevelReported = value;
                NotifyPropertyChanged("MaxMonthAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MaxWeekAlarmLevelReported
        {
            get { return _MaxWeekAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MaxWeekAlarmLevelReported))
                    return;

                _MaxWeekAlarmLevelReported = value;
                NotifyPropertyChanged("MaxWeekAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MaxDayAlarmLevelReported
        {
            get { return _MaxDayAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MaxDayAlarmLevelReported))
                    return;

                _MaxDayAlarmLevelReported = value;
                NotifyPropertyChanged("MaxDayAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MinYearAlarmLevelReported
        {
            get { return _MinYearAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MinYearAlarmLevelReported))
                    return;

                _MinYearAlarmLevelReported = value;
                NotifyPropertyChanged("MinYearAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MinMonthAlarmLevelReported
        {
            get { return _MinMonthAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MinMonthAlarmLevelReported))
                    return;

                _MinMonthAlarmLevelReported = value;
                NotifyPropertyChanged("MinMonthAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MinWeekAlarmLevelReported
        {
            get { return _MinWeekAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MinWeekAlarmLevelReported))
                    return;

                _MinWeekAlarmLevelReported = value;
                NotifyPropertyChanged("MinWeekAlarmLevelReported");
            }
        }
        [DataMember]
        public bool MinDayAlarmLevelReported
        {
            get { return _MinDayAlarmLevelReported; }
            set
            {
                if (object.Equals(value, _MinDayAlarmLevelReported))
                    return;

                _MinDayAlarmLevelReported = value;
                NotifyPropertyChanged("MinDayAlarmLevelReported");
            }
        }
        [DataMember]
        public bool FertMeter
        {
            get { return _FertMeter; }
            set
            {
                if (object.Equals(value, _FertMeter))
                    return;

                _FertMeter = value;
                NotifyPropertyChanged("FertMeter");
            }
        }
        [DataMember]
        public int MeterInternalNumber
        {
            get { return _MeterInternalNumber; }
            set
            {
                if (object.Equals(value, _MeterInternalNumber))
                    return;

                _MeterInternalNumber = value;
                NotifyPropertyChanged("MeterInternalNumber");
            }
        }
        [DataMember]
        public double Flow
        {
            get { return _Flow; }
            set
            {
                if (object.Equals(value, _Flow))
                    return;

                _Flow = value;
                NotifyPropertyChanged("Flow");
            }
        }
        [DataMember]
        public int ListStartIndex
        {
            get { return _ListStartIndex; }
            set
            {
                if (object.Equals(value, _ListStartIndex))
                    return;

                _ListStartIndex = value;
                NotifyPropertyChanged("ListStartIndex");
            }
        }
        [DataMember]
        public int OwnerID
        {
            get { return _OwnerID; }
            set
            {
                if (object.Equals(value, _OwnerID))
                    return;

                _OwnerID = value;
                NotifyPropertyChanged("OwnerID");
            }
        }
        [DataMember]
        public byte OwnerType
        {
            get { return _OwnerType; }
            set
            {
                // Both operands box as byte, so a repeated value short-circuits just as the int
                // properties do.
                if (object.Equals(value, _OwnerType))
                    return;

                _OwnerType = value;
                NotifyPropertyChanged("OwnerType");
            }
        }
        [DataMember]
        public int CurrIrrigationProgram
        {
            get { return _CurrIrrigationProgram; }
            set
            {
                if (object.Equals(value, _CurrIrrigationProgram))
                    return;

                _CurrIrrigationProgram = value;
                NotifyPropertyChanged("CurrIrrigationProgram");
            }
        }
        [DataMember]
        public int ProgramStatus
        {
            get { return _ProgramStatus; }
            set
            {
                if (object.Equals(value, _ProgramStatus))
                    return;

                _ProgramStatus = value;
                NotifyPropertyChanged("ProgramStatus");
            }
        }
        [DataMember]
        public int OwnerStatus
        {
            get { return _OwnerStatus; }
            set
            {
                if (object.Equals(value, _OwnerStatus))
                    return;

                _OwnerStatus = value;
                NotifyPropertyChanged("OwnerStatus");
            }
        }
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (object.Equals(value, _PendingRequest))
                    return;

                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }
        [DataMember]
        public int VolumeUnit
        {
            get { return _VolumeUnit; }
            set
            {
                if (object.Equals(value, _VolumeUnit))
                    return;

                _VolumeUnit = value;
                NotifyPropertyChanged("VolumeUnit");
            }
        }
        [DataMember]
        public byte VolumeDecimalPlaces
        {
            get { return _VolumeDecimalPlaces; }
            set
            {
                // The setter does not check the value's range: any byte from 0 to 255 is stored.
                if (object.Equals(value, _VolumeDecimalPlaces))
                    return;

                _VolumeDecimalPlaces = value;
                NotifyPropertyChanged("VolumeDecimalPlaces");
            }
        }
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (object.Equals(value, _TimeStamp))
                    return;

                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        [DataMember]
        public VirtualMeterDataLogger DataLogger
        {
            get { return dataLogger; }
            set
            {
                if (object.Equals(value, dataLogger))
                    return;

                // Runs before the field is replaced, so it receives the previous logger, which may
                // be null, and the property name.
                RegisterReferenceChanged(dataLogger, "DataLogger");
                dataLogger = value;
                // Rebuilt on each real change: a single-item ChangeTrackingCollection around the
                // new logger, or null when the logger is cleared, so the tracker never holds a
                // stale reference.
                DataLoggerChangeTracker =
                      dataLogger == null ? null : new ChangeTrackingCollection<VirtualMeterDataLogger> { dataLogger };
                // "ReferenceChanged" is raised before "DataLogger", so listeners see the reference
                // notice first and then the property notice.
                NotifyPropertyChanged("ReferenceChanged");
                NotifyPropertyChanged("DataLogger");
                // As with IOSample, the owner link is set only for a non-null logger and after
                // both notifications.
                if (dataLogger != null)
                {
                    dataLogger.SetReferenceOwner(this, "DataLogger");
                }
            }
        }

        // Used to set reference property's tracking state
        private ChangeTrackingCollection<VirtualMeterDataLogger> DataLoggerChangeTracker { get; set; }
        [DataMember]
        public ChangeTrackingCollection<VirtualMeterInletOutletMeter> VirtualMeterInletOutletMeters
        {
            get { return _VirtualMeterInletOutletMeters; }
            set
            {
                // Reference comparison on the collection: replacing it with a different but
                // identical-looking collection still counts as a change.
                if (object.Equals(value, _VirtualMeterInletOutletMeters))
                    return;

                _VirtualMeterInletOutletMeters = value;
                NotifyPropertyChanged("VirtualMeterInletOutletMeters");
                if (_VirtualMeterInletOutletMeters != null)
                {
                    // Gives the new collection this meter as its owner under the property name;
                    // with a null collection this step is skipped.
                    _VirtualMeterInletOutletMeters.SetOwner(this, "VirtualMeterInletOutletMeters");
                }
            }
        }
        /// <summary>
        /// Latitude, Longitude and Zoom are independent nullables; the setters do not check their
        /// ranges or whether they are set together.
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if (object.Equals(value, _latitude))
                    return;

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
                if (object.Equals(value, _longitude))
                    return;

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
                if (object.Equals(value, _zoom))
                    return;

                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
        [DataMember]
        public bool IncludeInSum
        {
            get { return _IncludeInSum; }
            set
            {
                if (object.Equals(value, _IncludeInSum))
                    return;

                _IncludeInSum = value;
                NotifyPropertyChanged("IncludeInSum");
            }
        }
        [DataMember]
        public int? ReportTable
        {
            get { return _ReportTable; }
            set
            {
                if (object.Equals(value, _ReportTable))
                    return;

                _ReportTable = value;
                NotifyPropertyChanged("ReportTable");
            }
        }
        [DataMember]
        public int? ReportTableRow
        {
            get { return _ReportTableRow; }
            set
            {
                if (object.Equals(value, _ReportTableRow))
                    return;

                _ReportTableRow = value;
                NotifyPropertyChanged("ReportTableRow");
            }
        }

        // Add the EntityIdentifier for TrackableEntities to compare when deserializing the entity
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<VirtualMeter>.Equals(VirtualMeter other)
        {
            // A non-empty EntityIdentifier decides equality alone, so two instances with the same
            // identifier are equal even if every other property differs.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;

            // With the identifier still empty, the comparison falls through to the single-argument
            // Equals from the base chain.
            return Equals(other);
        }

        public VirtualMeter()
        {
            // Assigned through the property rather than the field, so the setter runs, raises
            // "VirtualMeterInletOutletMeters" and attaches the empty collection to this meter.
            VirtualMeterInletOutletMeters = new ChangeTrackingCollection<VirtualMeterInletOutletMeter>();
            // Adds both object-valued members to the base class's ExcludedProperties list;
            // DataLogger is not added here.
            ExcludedProperties.Add("IOSample");
			ExcludedProperties.Add("VirtualMeterInletOutletMeters");

            // Written to the field directly, so no "IOSample" notification is raised and
            // SetComplexOwner is not called for this initial sample; only samples assigned later
            // through the property are linked to the meter.
            _ioSample = new IOSample();

		}
    }
}
