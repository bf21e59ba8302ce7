/*
 * Models one irrigation program as a change-tracked entity that carries its configuration, its
 * live run state and its links to a parent group and to child valve and fertilizer rows. Most
 * scalar properties store into a private backing field through ModelBase's SetValue, which
 * receives the new value, the field by reference and the property name. The nested enums give
 * meaning to the raw byte and int codes held in properties such as Program_Status,
 * IrrigationBasis, PendingRequest and ProgramStatusFlags. The parent group reference and
 * IrrigationGroupId are kept consistent by the IrrigationGroup setter, and both child collections
 * are tied back to this program through SetOwner. Equality prefers the EntityIdentifier GUID when
 * one is set.
 */
using SYTAREX.Common;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Both JSON.NET and the DataContract serializer are told to preserve object references, so an
    /// object reached twice in the graph is written once and later occurrences point back to it.
    /// This lets back-references between related entities round-trip without infinite recursion.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class IrrigationProgram : ModelBase<IrrigationProgram>, IEquatable<IrrigationProgram>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Exposes the primary key through a method rather than a property, returning the same
        /// value as Id.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Both child collections start out empty rather than null, so callers can add valves or
        /// fertilizer rows right after construction without a null check. The collection property
        /// setters run here, so SetOwner is already applied to each new collection.
        /// </summary>
        public IrrigationProgram()
        {
            IrrigationProgramValves = new ChangeTrackingCollection<IrrigationProgramValve>();
            IrrigationProgramFerts = new ChangeTrackingCollection<IrrigationProgramFert>();
            // The strings added here are exactly the names of the two collection properties, so
            // renaming either property means updating these entries too, or ExcludedProperties
            // will no longer refer to it.
            ExcludedProperties.Add("IrrigationProgramValves");
            ExcludedProperties.Add("IrrigationProgramFerts");
        }


        /// <summary>
        /// MeterUnit and WaterQuantityUnit are excluded from the database mapping and have no
        /// DataMember attribute, so the DataContract serializer skips them. They are plain
        /// auto-properties and do not go through SetValue like the persisted fields.
        /// </summary>
        [NotMapped]
        public int MeterUnit { get; set; }
        [NotMapped]
        public int WaterQuantityUnit { get; set; }
        #region enums
        /// <summary>
        /// Stored in the byte-typed IrrigationBasis and FieldIrrigationBasis properties, so a value
        /// can be cast directly, e.g. (IrrigationBasisTypes)IrrigationBasis where 3 gives Quantity.
        /// A value of 0 maps to None.
        /// </summary>
        public enum IrrigationBasisTypes : byte
        {
            None = 0,
            Time = 1,
            TimeInMinutes = 2,
            Quantity = 3
        }
        /// <summary>
        /// Two ways to measure the gap between cycles: from the end of one cycle to the next start,
        /// or from one start to the next.
        /// </summary>
        public enum IntervalTypes : byte
        {
            EndToStart = 0,
            StartToStart = 1
        }
        /// <summary>
        /// The numbering is not contiguous, since 0 to 5 are followed by 12, so code must not treat
        /// these values as a dense range or use them as array indexes.
        /// </summary>
        public enum IrrigationProgramCommands : int
        {
            IrrigateNow = 0,
            IrrigateToday = 1,
            ClearAlarm = 2,
            Activate = 3,
            Suspend = 4,
            ApplyDatabaseChanges = 5,
            ClearIrrigateDebts = 12
        }
        /// <summary>
        /// Numbering starts at 1, so a zero byte does not correspond to any defined member.
        /// </summary>
        public enum FertTypes : byte
        {
            Absolute = 1,
            Proportional = 2
        }
        /// <summary>
        /// Every member is a distinct power of two, so several requests can be combined into the
        /// int PendingRequest property. For example IrrigateNow (1) together with ClearAlarm (64)
        /// is stored as 65, and each request is tested with a bitwise AND against its own value.
        /// </summary>
        public enum IrrigationProgramPendingRequest : int
        {
            IrrigateNow = 1,
            IrrigateNowDebts = 2,
            IrrigateNowSelected= 4,
            IrrigateToday = 8,
            IrrigateTodayDebts = 16,
            IrrigateTodaySelected = 32,
            ClearAlarm = 64,
            Activate = 128,
            DeActivate = 256,
            ResumeGroup = 512,
            SuspendGroup = 1024,
            ClearIrrigateDebts = 2048,
        }
        /// <summary>
        /// A bit mask applied to ProgramStatusFlags, so (ProgramStatusFlags &amp;
        /// (int)ProgramStatusFlag.HasRemainingFert) != 0 tests the remaining-fertilizer bit without
        /// disturbing any other bits.
        /// </summary>
        public enum ProgramStatusFlag : int
        {
            HasRemainingFert = 0x1
        }
        /// <summary>
        /// Values fall into numeric bands: 1 and 2 are normal states, 101 to 111 are stops, 131 to
        /// 134 are alarm states, and 201 to 207 are waits. Code can therefore classify a status
        /// with range checks, such as a Program_Status of 104 lying in the stop band. Any new
        /// member must go into the matching band to keep such checks correct.
        /// </summary>
        public enum ProgramStatuses : byte
        {
            // Normal...
            Ready = 1,
            Watering = 2,

            // Stopped for an alarm... 
            StopStopTime = 101,
            StopFertNoFlow = 102,
            StopFertUncontrol = 103,
            StopMeterCommFail = 104,
            StopFertOutputCommFail = 105,
            StopFertMeterCommFail = 106,
            StopMainValveCommFail = 107,
            StopStopCondition = 108,
            StopWaterValveCommFail = 109,
            StopACOverCurrent = 110,
            StopACFail = 111,

            // Stopped for alarm but not notifier hardware..
            AlarmHighFlow = 131,
            AlarmLowFlow = 132,
            AlarmNoFlow=133,
            AlarmNoFertFlow=134,

            // Communication failure
            WaitMeterCommFail = 201,
            WaitFertOutputCommFail = 202,
            WaitFertMeterCommFail = 203,
            WaitMainValveCommFail = 204,
            WaitWaterValveCommFail = 205,
            WaitACOverCurrent = 206,
            WaitACFail = 207
        }

        /// <summary>
        /// Event codes run from 0 to 11 without gaps, grouped as flow events, program lifecycle
        /// events, and series and flow-setting events.
        /// </summary>
        public enum IrrigationProgramEvents : int
        {
            NoFlow = 0,
            HighFlow = 1,
            LowFlow = 2,

            ProgramStarted = 3,
            ProgramFinished = 4,
            ProgramStopStopTime = 5,
            ProgramStopCommFail = 6,
            ProgramWaitCommFail = 7,

            SeriesStarted = 8,
            SeriesStopped = 9,
            SetFlow = 10,
            NoFertFlow = 11
        };


        #endregion


        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Every SetValue-based property follows this pattern: the value, the backing field
                // by reference and the property name built with nameof. Using nameof keeps the
                // reported name correct if the property is ever renamed.
                SetValue(value, ref _Id, nameof(Id));
            }
        }
        private int _Id;


        [DataMember]
        public int IrrigationGroupId
        {
            get { return _IrrigationGroupId; }
            set
            {
                SetValue(value, ref _IrrigationGroupId, nameof(IrrigationGroupId));
            }
        }
        private int _IrrigationGroupId;



        [DataMember]
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                SetValue(value, ref _FieldUnitId, nameof(FieldUnitId));
            }
        }
        private int _FieldUnitId;


        /// <summary>
        /// Holds a ProgramStatuses code as a raw byte, so a cast to ProgramStatuses reads it; a
        /// byte that matches no member still casts without error but has no name.
        /// </summary>
        [DataMember]
        public byte Program_Status
        {
            get { return _Program_Status; }
            set
            {
                SetValue(value, ref _Program_Status, nameof(Program_Status));
            }
        }
        private byte _Program_Status;

        /// <summary>
        /// Holds bits defined by ProgramStatusFlag; currently only bit 0x1 has a defined meaning.
        /// </summary>
        [DataMember]
        public int ProgramStatusFlags
        {
            get { return _ProgramStatusFlags; }
            set
            {
                SetValue(value, ref _ProgramStatusFlags, nameof(ProgramStatusFlags));
            }
        }
        private int _ProgramStatusFlags;


        [DataMember]
        public int NextProgram
        {
            get { return _NextProgram; }
            set
            {
                SetValue(value, ref _NextProgram, nameof(NextProgram));
            }
        }
        private int _NextProgram;



        [DataMember]
        public int MainLineId
        {
            get { return _MainLineId; }
            set
            {
                SetValue(value, ref _MainLineId, nameof(MainLineId));
            }
        }
        private int _MainLineId;



        [DataMember]
        public int WaterValvesListIndex
        {
            get { return _WaterValvesListIndex; }
            set
            {
                SetValue(value, ref _WaterValvesListIndex, nameof(WaterValvesListIndex));
            }
        }
        private int _WaterValvesListIndex;



        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                SetValue(value, ref _InternalNumber, nameof(InternalNumber));
            }
        }
        private int _InternalNumber;



        [DataMember]
        public int FertValvesListIndex
        {
            get { return _FertValvesListIndex; }
            set
            {
                SetValue(value, ref _FertValvesListIndex, nameof(FertValvesListIndex));
            }
        }
        private int _FertValvesListIndex;



        /// <summary>
        /// Holds an IrrigationBasisTypes value as a raw byte; both types are byte-sized, so
        /// conversion in either direction is a plain cast.
        /// </summary>
        [DataMember]
        public byte IrrigationBasis
        {
            get { return _IrrigationBasis; }
            set
            {
                SetValue(value, ref _IrrigationBasis, nameof(IrrigationBasis));
            }
        }
        private byte _IrrigationBasis;



        [DataMember]
        public byte FieldIrrigationBasis
        {
            get { return _FieldIrrigationBasis; }
            set
            {
                SetValue(value, ref _FieldIrrigationBasis, nameof(FieldIrrigationBasis));
            }
        }
        private byte _FieldIrrigationBasis;



        [DataMember]
        public bool SetRemainingQuantities
        {
            get { return _SetRemainingQuantities; }
            set
            {
                SetValue(value, ref _SetRemainingQuantities, nameof(SetRemainingQuantities));
            }
        }
        private bool _SetRemainingQuantities;



        [DataMember]
        public double WaterQuantity
        {
            get { return _WaterQuantity; }
            set
            {
                SetValue(value, ref _WaterQuantity, nameof(WaterQuantity));
            }
        }
        private double _WaterQuantity;



        [DataMember]
        public double MinWaterQuantity
        {
            get { return _MinWaterQuantity; }
            set
            {
                SetValue(value, ref _MinWaterQuantity, nameof(MinWaterQuantity));
            }
        }
        private double _MinWaterQuantity;



        [DataMember]
        public double MaxWaterQuantity
        {
            get { return _MaxWaterQuantity; }
            set
            {
                SetValue(value, ref _MaxWaterQuantity, nameof(MaxWaterQuantity));
            }
        }
        private double _MaxWaterQuantity;



        [DataMember]
        public bool IrrDaysByLastStartTime
        {
            get { return _IrrDaysByLastStartTime; }
            set
            {
                SetValue(value, ref _IrrDaysByLastStartTime, nameof(IrrDaysByLastStartTime));
            }
        }
        private bool _IrrDaysByLastStartTime;



        [DataMember]
        public bool AccET
        {
            get { return _AccET; }
            set
            {
                SetValue(value, ref _AccET, nameof(AccET));
            }
        }
        private bool _AccET;



        [DataMember]
        public double ExpectedFlow
        {
            get { return _ExpectedFlow; }
            set
            {
                SetValue(value, ref _ExpectedFlow, nameof(ExpectedFlow));
            }
        }
        private double _ExpectedFlow;



        [DataMember]
        public double PostFert
        {
            get { return _PostFert; }
            set
            {
                SetValue(value, ref _PostFert, nameof(PostFert));
            }
        }
        private double _PostFert;



        [DataMember]
        public bool Active
        {
            get { return _Active; }
            set
            {
                SetValue(value, ref _Active, nameof(Active));
            }
        }
        private bool _Active;

        [DataMember]
        public bool IsBurst
        {
            get { return _IsBurst; }
            set
            {
                SetValue(value, ref _IsBurst, nameof(IsBurst));
            }
        }
        private bool _IsBurst;

        [DataMember]
        public bool StopIrrUnopenFert
        {
            get { return _StopIrrUnopenFert; }
            set
            {
                SetValue(value, ref _StopIrrUnopenFert, nameof(StopIrrUnopenFert));
            }
        }
        private bool _StopIrrUnopenFert;



        [DataMember]
        public bool SupportFertFactor
        {
            get { return _SupportFertFactor; }
            set
            {
                SetValue(value, ref _SupportFertFactor, nameof(SupportFertFactor));
            }
        }
        private bool _SupportFertFactor;



        [DataMember]
        public double ActualFlow
        {
            get { return _ActualFlow; }
            set
            {
                SetValue(value, ref _ActualFlow, nameof(ActualFlow));
            }
        }
        private double _ActualFlow;



        [DataMember]
        public double RemainingWater
        {
            get { return _RemainingWater; }
            set
            {
                SetValue(value, ref _RemainingWater, nameof(RemainingWater));
            }
        }
        private double _RemainingWater;



        [DataMember]
        public int ActualFactor
        {
            get { return _ActualFactor; }
            set
            {
                SetValue(value, ref _ActualFactor, nameof(ActualFactor));
            }
        }
        private int _ActualFactor;



        /// <summary>
        /// Nullable, so having no stop time is distinct from a stop time of zero.
        /// </summary>
        [DataMember]
        public int? ProgramStopTime
        {
            get { return _ProgramStopTime; }
            set
            {
                SetValue(value, ref _ProgramStopTime, nameof(ProgramStopTime));
            }
        }
        private int? _ProgramStopTime;



        [DataMember]
        public byte HighFlowPercent
        {
            get { return _HighFlowPercent; }
            set
            {
                SetValue(value, ref _HighFlowPercent, nameof(HighFlowPercent));
            }
        }
        private byte _HighFlowPercent;

        [DataMember]
        public byte LowFlowPercent
        {
            get { return _LowFlowPercent; }
            set
            {
                SetValue(value, ref _LowFlowPercent, nameof(LowFlowPercent));
            }
        }
        private byte _LowFlowPercent;

        [DataMember]
        public int LowFlowDelay
        {
            get { return _LowFlowDelay; }
            set
            {
                SetValue(value, ref _LowFlowDelay, nameof(LowFlowDelay));
            }
        }
        private int _LowFlowDelay;



        [DataMember]
        public int HighFlowDelay
        {
            get { return _HighFlowDelay; }
            set
            {
                SetValue(value, ref _HighFlowDelay, nameof(HighFlowDelay));
            }
        }
        private int _HighFlowDelay;



        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                SetValue(value, ref _Name, nameof(Name));
            }
        }
        private string _Name;



        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                SetValue(value, ref _Description, nameof(Description));
            }
        }
        private string _Description;



        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                SetValue(value, ref _AccessId, nameof(AccessId));
            }
        }
        private int _AccessId;



        [DataMember]
        public byte IndexInGroup
        {
            get { return _IndexInGroup; }
            set
            {
                SetValue(value, ref _IndexInGroup, nameof(IndexInGroup));
            }
        }
        private byte _IndexInGroup;

        [DataMember]
        public bool? ForceSendQuantities
        {
            get { return _ForceSendQuantities; }
            set
            {
                SetValue(value, ref _ForceSendQuantities, nameof(ForceSendQuantities));
            }
        }
        private bool? _ForceSendQuantities;

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                SetValue(value, ref _LastUpdate, nameof(LastUpdate));
            }
        }
        private DateTime? _LastUpdate;

        [DataMember]
        public DateTime? LastSample
        {
            get { return _LastSample; }
            set
            {
                SetValue(value, ref _LastSample, nameof(LastSample));
            }
        }
        private DateTime? _LastSample;

        [DataMember]
        public double WaterDebt
        {
            get { return _WaterDebt; }
            set
            {
                SetValue(value, ref _WaterDebt, nameof(WaterDebt));
            }
        }
        private double _WaterDebt;

        [DataMember]
        public double? BaseQuantity
        {
            get { return _BaseQuantity; }
            set
            {
                SetValue(value, ref _BaseQuantity, nameof(BaseQuantity));
            }
        }
        private double? _BaseQuantity;



        [DataMember]
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                SetValue(value, ref _Selected, nameof(Selected));
            }
        }
        private bool _Selected;





        [DataMember]
        public bool PostFertPerPump
        {
            get { return _PostFertPerPump; }
            set
            {
                SetValue(value, ref _PostFertPerPump, nameof(PostFertPerPump));
            }
        }
        private bool _PostFertPerPump;

        /// <summary>
        /// Holds an OR-combination of IrrigationProgramPendingRequest bits; 0 means no request is
        /// pending.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                SetValue(value, ref _PendingRequest, nameof(PendingRequest));
            }
        }
        private int _PendingRequest;

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                SetValue(value, ref _TimeStamp, nameof(TimeStamp));
            }
        }
        private int _TimeStamp;

        [DataMember]
        public int ControlType
        {
            get { return _ControlType; }
            set
            {
                SetValue(value, ref _ControlType, nameof(ControlType));
            }
        }
        private int _ControlType;

        [DataMember]
        public double UserFactor
        {
            get { return _UserFactor; }
            set
            {

                SetValue(value, ref _UserFactor, nameof(UserFactor));
            }
        }
        private double _UserFactor;

        [DataMember]
        public double? ActualWaterQuantity
        {
            get { return _ActualWaterQuantity; }
            set
            {
                SetValue(value, ref _ActualWaterQuantity, nameof(ActualWaterQuantity));
            }
        }
        private double? _ActualWaterQuantity;


        [DataMember]
        public DateTime? ExpectedEndOfIrrigation
        {
            get { return _ExpectedEndOfIrrigation; }
            set
            {
                SetValue(value, ref _ExpectedEndOfIrrigation, nameof(ExpectedEndOfIrrigation));
            }
        }
        private DateTime? _ExpectedEndOfIrrigation;

        [DataMember]
        public DateTime? LastStartTime
        {
            get { return _LastStartTime; }
            set
            {
                SetValue(value, ref _LastStartTime, nameof(LastStartTime));
            }
        }
        private DateTime? _LastStartTime;


        [DataMember]
        public DateTime? LastFinishTime
        {
            get { return _LastFinishTime; }
            set
            {
                SetValue(value, ref _LastFinishTime, nameof(LastFinishTime));
            }
        }
        private DateTime? _LastFinishTime;

        [DataMember]
        public double? StartWaterQuantity
        {
            get { return _StartWaterQuantity; }
            set
            {
                SetValue(value, ref _StartWaterQuantity, nameof(StartWaterQuantity));
            }
        }
        private double? _StartWaterQuantity;

        [DataMember]
        public double? LastWaterQuantity
        {
            get { return _LastWaterQuantity; }
            set
            {
                SetValue(value, ref _LastWaterQuantity, nameof(LastWaterQuantity));
            }
        }
        private double? _LastWaterQuantity;

        [DataMember]
        public DateTime? LastRemainWaterSampleTime
        {
            get { return _LastRemainWaterSampleTime; }
            set
            {
                SetValue(value, ref _LastRemainWaterSampleTime, nameof(LastRemainWaterSampleTime));
            }
        }
        private DateTime? _LastRemainWaterSampleTime;

        [DataMember]
        public string CalcRecord
        {
            get { return _CalcRecord; }
            set
            {
                SetValue(value, ref _CalcRecord, nameof(CalcRecord));
            }
        }
        private string _CalcRecord;

        [DataMember]
        public byte RemainingCycles
        {
            get { return _RemainingCycles; }
            set
            {
                SetValue(value, ref _RemainingCycles, nameof(RemainingCycles));
            }
        }
        private byte _RemainingCycles;

        [DataMember]
        public bool NetFertilize
        {
            get { return _NetFertilize; }
            set
            {
                SetValue(value, ref _NetFertilize, nameof(NetFertilize));
            }
        }
        private bool _NetFertilize;


        [DataMember]
        public IrrigationGroup IrrigationGroup
        {
            get { return _IrrigationGroup; }
            set
            {
                // The early return applies only while tracking is on. Outside tracking, assigning
                // the same group still rebuilds the tracker and rewrites IrrigationGroupId.
                if (InTracking && Equals(value, _IrrigationGroup))
                {
                    return;
                }
                _IrrigationGroup = value;
                // Wraps the single parent in a one-item ChangeTrackingCollection so the parent can
                // be change-tracked the same way as the child collections. A null group leaves the
                // tracker null.
                IrrigationGroupChangeTracker = _IrrigationGroup != null ? new ChangeTrackingCollection<IrrigationGroup> { _IrrigationGroup } : null;
                if (_IrrigationGroup != null)
                {
                    // Keeps the foreign key in step with the navigation property, e.g. assigning a
                    // group whose Id is 7 sets IrrigationGroupId to 7. This assignment goes
                    // through SetValue like any other scalar.
                    IrrigationGroupId = _IrrigationGroup.Id;
                }
                else
                {
                    // Clearing the group resets the key to 0 rather than leaving the old id
                    // behind.
                    IrrigationGroupId = 0;
                }
                // The change notification for the navigation property is raised only while
                // tracking is on, unlike IrrigationGroupId above, which always goes through
                // SetValue.
                if (InTracking)
                    NotifyPropertyChanged(nameof(IrrigationGroup));
            }
        }
        private IrrigationGroup _IrrigationGroup;
        /// <summary>
        /// Re-raises a change notification for IrrigationGroup, gated on tracking, so that a change
        /// inside the wrapped parent can surface as a change of this property.
        /// </summary>
        void IrrigationGroupChangeTracker_EntityChanged(object sender, EventArgs e)
        {
            if (InTracking)
                NotifyPropertyChanged(nameof(IrrigationGroup));
        }
        /// <summary>
        /// Private holder for the one-item collection built in the IrrigationGroup setter; it is
        /// replaced, not mutated, whenever the group changes.
        /// </summary>
        ChangeTrackingCollection<IrrigationGroup> IrrigationGroupChangeTracker { get; set; }


        [DataMember]
        public ChangeTrackingCollection<IrrigationProgramFert> IrrigationProgramFerts
        {
            get { return _IrrigationProgramFerts; }
            set
            {
                // Same tracking-gated short-circuit as the group setter: an equal value returns
                // early only while tracking is on.
                if (InTracking && Equals(value, _IrrigationProgramFerts))
                {
                    return;
                }
                _IrrigationProgramFerts = value;
                if (_IrrigationProgramFerts != null)
                {
                    // Registers this program and the property name as the collection's owner,
                    // tying the fertilizer rows to this parent. A null collection skips this step
                    // and is stored as null.
                    _IrrigationProgramFerts.SetOwner(this,
                      nameof(IrrigationProgramFerts));
                }
                if (InTracking)
                    NotifyPropertyChanged(nameof(IrrigationProgramFerts));
            }
        }
        private ChangeTrackingCollection<IrrigationProgramFert> _IrrigationProgramFerts;

        [DataMember]
        public ChangeTrackingCollection<IrrigationProgramValve> IrrigationProgramValves
        {
            get { return _IrrigationProgramValves; }
            set
            {
                // Mirrors the fertilizer collection setter, including the tracking-gated early
                // return.
                if (InTracking && Equals(value, _IrrigationProgramValves))
                {
                    return;
                }
                _IrrigationProgramValves = value;
                if (_IrrigationProgramValves != null)
                {
                    // Gives the valve collection this program as its owner under the property's
                    // name, as for the fertilizer rows.
                    _IrrigationProgramValves.SetOwner(this,
                      nameof(IrrigationProgramValves));
                }
                if (InTracking)
                    NotifyPropertyChanged(nameof(IrrigationProgramValves));
            }
        }
        private ChangeTrackingCollection<IrrigationProgramValve> _IrrigationProgramValves;




        [DataMember]
        public int IrrigationClosingDelay
        {
            get { return _IrrigationClosingDelay; }
            set
            {
                SetValue(value, ref _IrrigationClosingDelay, nameof(IrrigationClosingDelay));
            }
        }
        private int _IrrigationClosingDelay;

        [DataMember]
        public int ScheduledTasks
        {
            get { return _ScheduledTasks; }
            set
            {
                // Unlike the other scalars, this setter compares and assigns the value itself
                // instead of calling SetValue.
                if (Equals(value, _ScheduledTasks)) return;
                _ScheduledTasks = value;
                // Raised whenever the value changes, with no InTracking check, unlike the
                // navigation and collection setters above.
                NotifyPropertyChanged(nameof(ScheduledTasks));
            }
        }
        private int _ScheduledTasks;


        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Private but marked for both serializers, so the identifier travels with the object even
        /// though callers outside the class cannot read it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Explicit interface implementation, so it runs only when the object is compared through
        /// IEquatable&lt;IrrigationProgram&gt;, as generic collections and
        /// EqualityComparer&lt;T&gt;.Default do.
        /// </summary>
        bool IEquatable<IrrigationProgram>.Equals(IrrigationProgram other)
        {
            // When an identifier has been assigned, two programs are equal exactly when their
            // GUIDs match, whatever their other values are.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // The cast to object selects the Equals(object) overload, so this fallback does not
            // re-enter the interface method and cannot recurse.
            return Equals((object)other);
        }
    }
}
