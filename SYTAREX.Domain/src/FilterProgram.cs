/*
 * Models one filter flushing program as a change-notifying entity: status flags, flushing timers
 * and counters, map coordinates, and a tracked collection of FilterProgramValve children. The
 * constructor creates that child collection through its property setter, which hands the
 * collection to SetOwner with this program. The constructor also records the collection's name in
 * ExcludedProperties and MainLine's name in ParentProperties. Each public data property stores
 * into a private field and calls NotifyPropertyChanged only when the value changes. Status is a
 * byte of StatusBits flags, and the static GetStatusType reduces such a value to a StatusType by
 * testing the Flushing bit alone.
 */
using static SYTAREX.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public partial class FilterProgram : ModelBase<FilterProgram>, IEquatable<FilterProgram>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        /// <summary>
        /// Tests only the Flushing bit (2); DP, ValveManualOpen and ValveProgramOpen have no
        /// effect. For example, 3 (DP plus Flushing) gives 3 &amp; 2 = 2, which is above 0, so DIF.
        /// A value of 1 (DP alone) or 12 (both valve bits) gives 0, so Normal. Taking an int lets
        /// the byte Status property be passed without a cast.
        /// </summary>
        public static StatusType GetStatusType(int status)
        {
            if ((status & (int)StatusBits.Flushing) > 0)
            {
                return StatusType.DIF;
            }
            return StatusType.Normal;
        }

        public enum FilterProgramEvent
        {
            DPMaxFlushing = 1
        }

        /// <summary>
        /// Time is 2 both here and in the top-level FilterBasis enum, but Quantity is 3 here and 1
        /// there, so the two enums agree by number only for Time.
        /// </summary>
        public enum FilterProgramBasisTypes
        {
            Time = 2,
            Quantity = 3
        }

        public enum FilterProgramReject
        {
            Output = 1
        }

        /// <summary>
        /// Neither stored in the database (NotMapped) nor a DataMember. The constructor records it
        /// in ParentProperties by its name as a string, so renaming the property means changing
        /// that string too.
        /// </summary>
        [NotMapped]
        public MainLine MainLine { get; set; }

        /// <summary>
        /// Reads the Id property, so it returns the latest value assigned.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        public FilterProgram()
        {
            // Goes through the setter rather than the field, so the new empty collection is handed
            // to SetOwner with this program, and a change notification is already raised during
            // construction. A new program therefore never starts with a null collection.
            FilterProgramValves = new ChangeTrackingCollection<FilterProgramValve>();
            // These entries are plain strings and must keep matching the property names exactly;
            // the compiler does not check them.
            ExcludedProperties.Add("FilterProgramValves");
            ParentProperties.Add("MainLine");
        }

    }

    partial class FilterProgram
    {
        /// <summary>
        /// Backing fields; writing them directly skips the equality guard and the notification in
        /// the matching setter. Value-type fields start at zero, so a new program has
        /// FlushingCounterReset at DateTime.MinValue and Status at 0, with no StatusBits set.
        /// </summary>
        private int _Id;
        private string _Name;
        private string _Description;
        private int _FlushingCounter;
        private DateTime _FlushingCounterReset;
        private int _DelayBeforeStartFlushing;
        private int _RemainingDelayBeforeStartFlushing;
        private int _FlushingValveToClose;
        private int _DPInput;
        /// <summary>
        /// This field and _CurrentDPConsecutiveFlushes are bytes, so their counts can't go past
        /// 255.
        /// </summary>
        private byte _DPConsecutiveFlushes;
        /// <summary>
        /// Holds a raw byte. The top-level FilterBasis enum names the values 1 and 2, and a new
        /// program starts at 0, which neither member names.
        /// </summary>
        private byte _FilterBasis;
        private int _IntervalBetweenFlushing;
        private int _DelayBetweenFilterValves;
        private int _RemainingIntervalBetweenFlushes;
        private int _RemainingFlushingTime;
        private int _RemainingDelayBetweenFilterValves;
        /// <summary>
        /// A bitwise combination of StatusBits values; for example, 10 means Flushing (2) plus
        /// ValveProgramOpen (8).
        /// </summary>
        private byte _Status;
        private byte _NumOfFilterValves;
        /// <summary>
        /// This field and _InternalNumber are 16-bit signed numbers, with a range of -32768 to
        /// 32767.
        /// </summary>
        private short _FilterListIndex;
        private short _InternalNumber;
        /// <summary>
        /// Nullable timestamps, where null means nothing is recorded; FlushingCounterReset, by
        /// contrast, can't be null.
        /// </summary>
        private DateTime? _LastUpdate;
        private DateTime? _LastSample;
        private int _FieldUnitID;
        private int _AccessId;
        private int _FlushDuration;
        private int _OwnerId;
        private byte _OwnerType;
        private int _PendingRequest;
        private byte _CurrentDPConsecutiveFlushes;
        private int _TimeStamp;
        private ChangeTrackingCollection<FilterProgramValve> _FilterProgramValves;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Boxes both values and compares them with the static object.Equals, returning
                // before the write so that assigning the current value raises no notification.
                // Every setter in this class uses the same guard.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged(m => m.Id);
            }
        }
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // String comparison here is ordinal and case-sensitive, so changing only the
                // letter case still notifies.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged(m => m.Name);
            }
        }
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged(m => m.Description);
            }
        }
        /// <summary>
        /// [Filter programs table] Flush Counter (up counter)
        /// </summary>
        [DataMember]
        public int FlushingCounter
        {
            get { return _FlushingCounter; }
            set
            {
                if (Equals(value, _FlushingCounter)) return;
                _FlushingCounter = value;
                NotifyPropertyChanged(m => m.FlushingCounter);
            }
        }
        /// <summary>
        /// [Filter programs table] Flush Counter Reset
        /// </summary>
        [DataMember]
        public DateTime FlushingCounterReset
        {
            get { return _FlushingCounterReset; }
            set
            {
                // DateTime.Equals compares tick counts and ignores Kind. Assigning a value with
                // the same ticks but a different Kind therefore returns early and keeps the old
                // Kind.
                if (Equals(value, _FlushingCounterReset)) return;
                _FlushingCounterReset = value;
                NotifyPropertyChanged(m => m.FlushingCounterReset);
            }
        }
        /// <summary>
        /// Delay before start flushing
        /// </summary>
        [DataMember]
        public int DelayBeforeStartFlushing
        {
            get { return _DelayBeforeStartFlushing; }
            set
            {
                if (Equals(value, _DelayBeforeStartFlushing)) return;
                _DelayBeforeStartFlushing = value;
                NotifyPropertyChanged(m => m.DelayBeforeStartFlushing);
            }
        }
        /// <summary>
        /// [Filter programs table] Remaining time to start flushing
        /// </summary>
        [DataMember]
        public int RemainingDelayBeforeStartFlushing
        {
            get { return _RemainingDelayBeforeStartFlushing; }
            set
            {
                if (Equals(value, _RemainingDelayBeforeStartFlushing)) return;
                _RemainingDelayBeforeStartFlushing = value;
                NotifyPropertyChanged(m => m.RemainingDelayBeforeStartFlushing);
            }
        }
        /// <summary>
        /// [Filter programs table]
        /// The output and time of the valve that will be closed at the start of the flush
        /// </summary>
        [DataMember]
        public int FlushingValveToClose
        {
            get { return _FlushingValveToClose; }
            set
            {
                if (Equals(value, _FlushingValveToClose)) return;
                _FlushingValveToClose = value;
                NotifyPropertyChanged(m => m.FlushingValveToClose);
            }
        }
        /// <summary>
        /// [Filter programs table] DP Input
        /// </summary>
        [DataMember]
        public int DPInput
        {
            get { return _DPInput; }
            set
            {
                if (Equals(value, _DPInput)) return;
                _DPInput = value;
                NotifyPropertyChanged(m => m.DPInput);
            }
        }
        /// <summary>
        /// How many consecutive wash triggered by DP 
        /// </summary>
        [DataMember]
        public byte DPConsecutiveFlushes
        {
            get { return _DPConsecutiveFlushes; }
            set
            {
                if (Equals(value, _DPConsecutiveFlushes)) return;
                _DPConsecutiveFlushes = value;
                NotifyPropertyChanged(m => m.DPConsecutiveFlushes);
            }
        }
        /// <summary>
        /// [Filter programs table] Filter Basis
        /// </summary>
        [DataMember]
        public byte FilterBasis
        {
            get { return _FilterBasis; }
            set
            {
                if (Equals(value, _FilterBasis)) return;
                _FilterBasis = value;
                NotifyPropertyChanged(m => m.FilterBasis);
            }
        }
        /// <summary>
        /// [Filter programs table] Time or quantity between flushes
        /// </summary>
        [DataMember]
        public int IntervalBetweenFlushing
        {
            get { return _IntervalBetweenFlushing; }
            set
            {
                if (Equals(value, _IntervalBetweenFlushing)) return;
                _IntervalBetweenFlushing = value;
                NotifyPropertyChanged(m => m.IntervalBetweenFlushing);
            }
        }
        [DataMember]
        public int DelayBetweenFilterValves
        {
            get { return _DelayBetweenFilterValves; }
            set
            {
                if (Equals(value, _DelayBetweenFilterValves)) return;
                _DelayBetweenFilterValves = value;
                NotifyPropertyChanged(m => m.DelayBetweenFilterValves);
            }
        }
        /// <summary>
        /// [Filter programs table] Remaining time to the next flush
        /// </summary>
        [DataMember]
        public int RemainingIntervalBetweenFlushes
        {
            get { return _RemainingIntervalBetweenFlushes; }
            set
            {
                if (Equals(value, _RemainingIntervalBetweenFlushes)) return;
                _RemainingIntervalBetweenFlushes = value;
                NotifyPropertyChanged(m => m.RemainingIntervalBetweenFlushes);
            }
        }
        /// <summary>
        /// [Filter programs table] Remaining flushing time
        /// </summary>
        [DataMember]
        public int RemainingFlushingTime
        {
            get { return _RemainingFlushingTime; }
            set
            {
                if (Equals(value, _RemainingFlushingTime)) return;
                _RemainingFlushingTime = value;
                NotifyPropertyChanged(m => m.RemainingFlushingTime);
            }
        }
        /// <summary>
        /// Remaining delay to open the next filter valve
        /// </summary>
        [DataMember]
        public int RemainingDelayBetweenFilterValves
        {
            get { return _RemainingDelayBetweenFilterValves; }
            set
            {
                if (Equals(value, _RemainingDelayBetweenFilterValves)) return;
                _RemainingDelayBetweenFilterValves = value;
                NotifyPropertyChanged(m => m.RemainingDelayBetweenFilterValves);
            }
        }

        /// <summary>
        /// [Filter programs table] 
        ///  Status (Filter in DP, or Flushing) 
        /// </summary>
        [DataMember]
        public byte Status
        {
            get { return _Status; }
            set
            {
                // Stores the whole flags byte in one step. To change one bit, compute the new byte
                // from the current one; for example, Status 1 with Flushing added becomes 1 | 2 =
                // 3, which is then assigned.
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged(m => m.Status);
            }
        }
        [DataMember]
        public byte NumOfFilterValves
        {
            get { return _NumOfFilterValves; }
            set
            {
                if (Equals(value, _NumOfFilterValves)) return;
                _NumOfFilterValves = value;
                NotifyPropertyChanged(m => m.NumOfFilterValves);
            }
        }

        [DataMember]
        public System.Int16 FilterListIndex
        {
            get { return _FilterListIndex; }
            set
            {
                if (Equals(value, _FilterListIndex)) return;
                _FilterListIndex = value;
                NotifyPropertyChanged(m => m.FilterListIndex);
            }
        }
        /// <summary>
        /// [Filter programs table] 
        ///  Field Unit Number. (For new interface between the Client and Field Unit)
        /// In pump, each filter has a unique number
        /// </summary>
        [DataMember]
        public System.Int16 InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged(m => m.InternalNumber);
            }
        }
        /// <summary>
        /// [Filter programs table] last update of each parameter of the program
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // As with FlushingCounterReset, only ticks are compared; null against null returns
                // early, and null against any date notifies.
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged(m => m.LastUpdate);
            }
        }
        /// <summary>
        /// [Filter programs table] last time the filter was in DP input 
        ///  Used to count the time the input was lost  
        /// </summary>
        [DataMember]
        public DateTime? LastSample
        {
            get { return _LastSample; }
            set
            {
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged(m => m.LastSample);
            }
        }
        /// <summary>
        /// [Filter programs table]
        /// </summary>
        [DataMember]
        public int FieldUnitID
        {
            get { return _FieldUnitID; }
            set
            {
                if (Equals(value, _FieldUnitID)) return;
                _FieldUnitID = value;
                NotifyPropertyChanged(m => m.FieldUnitID);
            }
        }
        /// <summary>
        /// [Filter programs table]
        /// </summary>
        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged(m => m.AccessId);
            }
        }
        /// <summary>
        /// [Filter programs table] Elapsed time of current flushing 
        /// </summary>
        [DataMember]
        public int FlushDuration
        {
            get { return _FlushDuration; }
            set
            {
                if (Equals(value, _FlushDuration)) return;
                _FlushDuration = value;
                NotifyPropertyChanged(m => m.FlushDuration);
            }
        }
        /// <summary>
        /// [Filter programs table] 
        ///  Not used, please ignore.
        /// </summary>
        [DataMember]
        public int OwnerId
        {
            get { return _OwnerId; }
            set
            {
                if (Equals(value, _OwnerId)) return;
                _OwnerId = value;
                NotifyPropertyChanged(m => m.OwnerId);
            }
        }
        /// <summary>
        /// [Filter programs table] 
        ///        Not used, please ignore.
        /// </summary>
        [DataMember]
        public byte OwnerType
        {
            get { return _OwnerType; }
            set
            {
                if (Equals(value, _OwnerType)) return;
                _OwnerType = value;
                NotifyPropertyChanged(m => m.OwnerType);
            }
        }
        /// <summary>
        /// [Filter programs table] 
        ///    Not used, please ignore.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged(m => m.PendingRequest);
            }
        }
        ///<summary>
        /// [Filter programs table] current number of consecutive DP-triggered flushes
        /// </summary>
        [DataMember]
        public byte CurrentDPConsecutiveFlushes
        {
            get { return _CurrentDPConsecutiveFlushes; }
            set
            {
                if (Equals(value, _CurrentDPConsecutiveFlushes)) return;
                _CurrentDPConsecutiveFlushes = value;
                NotifyPropertyChanged(m => m.CurrentDPConsecutiveFlushes);
            }
        }
        /// <summary>
        /// [Filter programs table] Timestamp, last date and hour that this filter was updated on the DB  
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(m => m.TimeStamp);
            }
        }
        /// <summary>
        /// [Filter programs table] Related field to table filter programs valves
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<FilterProgramValve> FilterProgramValves
        {
            get { return _FilterProgramValves; }
            set
            {
                if (Equals(value, _FilterProgramValves)) return;
                _FilterProgramValves = value;
                NotifyPropertyChanged(m => m.FilterProgramValves);
                // Null may be assigned and is stored without an owner call. A non-null collection
                // is passed to SetOwner with the property name only after the notification has
                // been raised, so handlers of that notification run before the owner is set.
                if (_FilterProgramValves != null)
                    _FilterProgramValves.SetOwner(this, "FilterProgramValves");
            }
        }

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// An explicit interface implementation, reached through IEquatable&lt;FilterProgram&gt;
        /// references such as EqualityComparer&lt;FilterProgram&gt;.Default. When EntityIdentifier
        /// is not Guid.Empty, programs with matching identifiers are equal whatever their Id or
        /// other values; otherwise base.Equals decides.
        /// </summary>
        bool IEquatable<FilterProgram>.Equals(FilterProgram other)
        {
            return EntityIdentifier != Guid.Empty ? EntityIdentifier == other.EntityIdentifier : base.Equals(other);
        }
        /// <summary>
        /// Each member is a distinct power of two, so the members can be combined in Status.
        /// Without a Flags attribute, ToString on a combination such as 3 prints "3" instead of
        /// member names.
        /// </summary>
        public enum StatusBits : byte
        {
            DP = 1,
            Flushing = 2,
            ValveManualOpen = 4,
            ValveProgramOpen = 8,
        }
        #region IGISElement

        /// <summary>
        /// [Field unit table] Geografic Latitude - Associate with a field unit on maps
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // Nullable doubles are compared through object.Equals, so null equals null.
                // Double.Equals also treats NaN as equal to NaN, so assigning NaN over NaN returns
                // early.
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged(m => m.Latitude);
            }
        }
        /// <summary>
        /// [Field unit table] Geografic Longitude - Associate with a field unit on maps
        /// </summary>
        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged(m => m.Longitude);
            }
        }

        /// <summary>
        /// [Field unit table] Associate with a field unit on maps
        /// </summary>
        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged(m => m.Zoom);
            }
        }

        #endregion
    }

    /// <summary>
    /// What FilterProgram.FilterBasis counts between flushes: water quantity, or time (the
    /// default, 2).
    /// </summary>
    public enum FilterBasis : byte
    {
        /// <summary>
        /// Inside FilterProgram, the simple name FilterBasis finds the byte property before this
        /// enum. Code there must qualify the enum as SYTAREX.Domain.FilterBasis and cast the byte
        /// to compare with its members.
        /// </summary>
        Quantity = 1,
        Time = 2
    }
}
