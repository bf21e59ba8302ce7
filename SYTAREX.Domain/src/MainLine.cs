/*
 * Models one main line as a change-tracked entity. Each data property in the Properties region
 * returns early on an equal value and otherwise calls NotifyPropertyChanged from ModelBase. Status
 * and Alarm keep raw integer codes, and the two NotMapped getters turn them through the nested
 * enums into fresh MainLineStatusData and MainLineAlarmData objects with SytarexDictionary
 * tooltips, while ExStatus and PendingRequest hold combinations of flag enums. The constructor
 * builds the valve collection through its setter, and that setter ties each non-null collection to
 * this line through SetOwner. Both the JSON and DataContract attributes serialize by reference, so
 * a line met twice in one object graph is written once and later occurrences point back to it.
 */
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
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
    /// -The main lines from valve electro-plumbing (usually the main lines have a flow meter)
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MainLine : ModelBase<MainLine>, IEquatable<MainLine>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        #region Enum's

        /// <summary>
        /// Values match the codes held in Alarm; MainLineAlarm reads them through this enum.
        /// </summary>
        public enum MainLineAlarms
        {
            /// <summary>
            /// A newly built MainLine has Alarm 0, which casts to NoAlarm; MainLineAlarm has no
            /// case of its own for it, so a fresh line reports the no-alarms tooltip until Alarm is
            /// set.
            /// </summary>
            NoAlarm = 0,
            UncontrolWater = 1,
            UncontrolFert = 2,
            /// <summary>
            /// Burst takes its tooltip from SytarexDictionary.IsBurst, while the two uncontrolled
            /// alarms use MainLineDef_ entries, so code that looks for an alarm should read InAlarm
            /// rather than compare tooltips.
            /// </summary>
            Burst = 3,
            // A code that is not an alarm (negative codes are never shown).
            Unknown = -1,
        }
        /// <summary>
        /// Numbering starts at 1, so the int default 0 names no member here; casting 0 gives an
        /// undefined value rather than a command.
        /// </summary>
        public enum MainLineCommand
        {
            ChangeStatus = 1,
            ClearAlarm = 2,
        }
        /// <summary>
        /// Also numbered from 1, and Burst here is 1 while MainLineAlarms.Burst is 3, so values of
        /// the two enums cannot be passed for one another.
        /// </summary>
        public enum MainLineEvent
        {
            Burst = 1,
            UnController = 2,
            StillUnControlled = 3,
        }
        /// <summary>
        /// Bit flags: values are powers of two so several can be combined in ExStatus, for example
        /// 1 | 16 = 17 means a program-open valve with a failed meter.
        /// </summary>
        public enum MainLineExStatuses
        {
            /// <summary>
            /// A single flag is tested with a mask: for ExStatus 17, 17 &amp; (int)MeterFail is 16,
            /// which is non-zero, so the meter flag is set, while 17 &amp; (int)ValveFail is 0.
            /// </summary>
            ValveProgramOpen = 1,
            ValveManualOpen = 2,
            ValveFail = 4,
            ValveAlarm = 8,
            MeterFail = 16,
            CommFail = 32,
            /// <summary>
            /// HWFail is the highest bit, so all seven flags together give 1 + 2 + 4 + 8 + 16 + 32
            /// + 64 = 127, the largest value ExStatus can hold from this enum.
            /// </summary>
            HWFail = 64,
        }
        /// <summary>
        /// Bit flags stored in PendingRequest, so a run request and an alarm clear can be pending
        /// together, for example 1 | 4 = 5.
        /// </summary>
        public enum MainLinePendingRequest
        {
            /// <summary>
            /// A request is added by OR-ing its bit: 1 | 4 = 5, and OR-ing 4 again still gives 5,
            /// so a duplicate request leaves the value unchanged.
            /// </summary>
            RunMainLine = 1,
            /// <summary>
            /// For PendingRequest 5, 5 &amp; (int)StopMainLine is 0, so no stop request is pending,
            /// although run and alarm-clear requests are.
            /// </summary>
            StopMainLine = 2,
            ClearMainLineAlarm = 4
        }
        /// <summary>
        /// Unlike the two flag enums these values are consecutive rather than powers of two, so 3
        /// is FertFarm itself and not WaterMeter combined with MainValve; they are not meant to be
        /// OR-ed.
        /// </summary>
        public enum MainLineReject
        {
            WaterMeter = 1,
            MainValve = 2,
            FertFarm = 3
        }
        /// <summary>
        /// Values match the codes held in Status; MainLineStatus reads them through this enum.
        /// </summary>
        public enum MainLineStatuses
        {
            /// <summary>
            /// Status keeps the int default 0 until it is set, and 0 is neither Run nor Stop.
            /// </summary>
            Run = 1,
            Stop = 2
        }

        #endregion Enum's

        #region Not mapped

        /// <summary>
        /// Computed from Status on every read and not stored, so it is never persisted and always
        /// follows the current Status.
        /// </summary>
        [NotMapped]
        public MainLineStatusData MainLineStatus
        {
            get
            {
                // A new data object is built on every read, so two reads return separate instances
                // and changing the flags or tooltip of a returned object has no effect on Status.
                var data = new MainLineStatusData();
                // Status is read once into a local, so the switch and all flags set below come
                // from the same code even if Status changes meanwhile.
                int mainLineStatus = this.Status;
                string tooltip = string.Empty;
                // Only 1 (Run) and 2 (Stop) are known; any other value, including the default 0,
                // gives both flags false and the unknown-status tooltip.
                switch ((MainLineStatuses)mainLineStatus)
                {
                    case MainLineStatuses.Run:
                        // Run and Stop are always set as a pair in every branch, so at most one of
                        // them is true and both are false for an unknown code.
                        data.Run = true;
                        data.Stop = false;
                        tooltip = SytarexDictionary.MainLineDef_InRun;
                        break;

                    case MainLineStatuses.Stop:
                        data.Run = false;
                        data.Stop = true;
                        tooltip = SytarexDictionary.MainLineDef_InStop;
                        break;

                    // Casting an int to an enum never throws; a value such as 7 simply matches no
                    // case and lands here.
                    default:
                        data.Run = false;
                        data.Stop = false;
                        tooltip = SytarexDictionary.MainLineDef_UnknownStatus;
                        break;
                }
                // Every branch assigns tooltip, so the empty string it was given at the start
                // never reaches ToolTip.
                data.ToolTip = tooltip;
                return data;
            }
        }

        /// <summary>
        /// Computed from Alarm on every read and not stored, so it always matches the current Alarm
        /// value.
        /// </summary>
        [NotMapped]
        public MainLineAlarmData MainLineAlarm
        {
            get
            {
                // As in MainLineStatus, each read returns a separate object, so nothing a caller
                // does to it reaches Alarm.
                var data = new MainLineAlarmData();
                int alarms = this.Alarm;
                string tooltip = string.Empty;
                // Codes 1 to 3 set InAlarm; 0 and any code outside the enum fall to the default,
                // so an unknown code shows as no alarm.
                switch ((MainLineAlarms)alarms)
                {
                    case MainLineAlarms.UncontrolWater:
                        data.InAlarm = true;
                        tooltip = SytarexDictionary.MainLineDef_InUncontrolWaterAlarm;
                        break;

                    case MainLineAlarms.UncontrolFert:
                        data.InAlarm = true;
                        tooltip = SytarexDictionary.MainLineDef_InUncontrolFertAlarm;
                        break;

                    case MainLineAlarms.Burst:
                        data.InAlarm = true;
                        tooltip = SytarexDictionary.IsBurst;
                        break;

                    // MainLineAlarms.Unknown (-1) has no case either and also arrives here, so it
                    // yields InAlarm false and the no-alarms tooltip, the same as NoAlarm.
                    default:
                        data.InAlarm = false;
                        tooltip = SytarexDictionary.MainLineDef_NoAlarms;
                        break;
                }
                data.ToolTip = tooltip;
                return data;
            }
        }

        #endregion Not mapped

        #region ID

        /// <summary>
        /// Returns Id for callers that reach this line through an interface rather than the
        /// concrete type.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        #endregion ID

        #region Constructor

        /// <summary>
        /// Field initializers run before this body, so _MainLineValves is still null when the new
        /// collection is assigned; the values differ, the setter passes its equality check and
        /// raises a MainLineValves notification.
        /// </summary>
        public MainLine()
        {
            // Starts with an empty collection so MainLineValves is never null on a newly built
            // line; this assigns the property, so SetOwner runs on it.
            MainLineValves = new ChangeTrackingCollection<MainLineValve>();
            // The valve collection is excluded from the base change handling so it is tracked
            // through its own ChangeTrackingCollection rather than as a plain property of this
            // entity.
            base.ExcludedProperties.Add("MainLineValves");
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Only the properties carry DataMember, not their backing fields, so a serializer that
        /// fills DataMember properties goes through these setters when it populates an object.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Every setter returns early when the value is unchanged, so NotifyPropertyChanged
                // fires, and the entity is marked as modified, only on a real change.
                if (object.Equals(value, _Id)) return;
                // The field is written before the notification is raised, so a handler of the
                // change that reads Id already sees the new value; every setter below keeps the
                // same order.
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // For strings object.Equals compares content, so an equal but separate string
                // raises nothing and null over null is no change, while an empty string over null
                // does count as a change.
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
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                // For int properties object.Equals boxes both values and compares the numbers, so
                // assigning 5 over 5 is skipped.
                if (object.Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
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
        public int MeterID
        {
            get { return _MeterID; }
            set
            {
                if (object.Equals(value, _MeterID)) return;
                _MeterID = value;
                NotifyPropertyChanged("MeterID");
            }
        }

        [DataMember]
        public bool IsMainStayOpen
        {
            get { return _IsMainStayOpen; }
            set
            {
                if (object.Equals(value, _IsMainStayOpen)) return;
                _IsMainStayOpen = value;
                NotifyPropertyChanged("IsMainStayOpen");
            }
        }

        [DataMember]
        public int LineFillTime
        {
            get { return _LineFillTime; }
            set
            {
                if (object.Equals(value, _LineFillTime)) return;
                _LineFillTime = value;
                NotifyPropertyChanged("LineFillTime");
            }
        }

        [DataMember]
        public int LeakControl
        {
            get { return _LeakControl; }
            set
            {
                if (object.Equals(value, _LeakControl)) return;
                _LeakControl = value;
                NotifyPropertyChanged("LeakControl");
            }
        }

        /// <summary>
        /// Holds one MainLineStatuses code; MainLineStatus turns it into flags and a tooltip.
        /// </summary>
        [DataMember]
        public int Status
        {
            get { return _Status; }
            set
            {
                // Setting Status changes what MainLineStatus returns on its next read, but only a
                // Status notification is raised; MainLineStatus is not named in any notification.
                if (object.Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Holds a combination of MainLineExStatuses flags, not a single value.
        /// </summary>
        [DataMember]
        public int ExStatus
        {
            get { return _ExStatus; }
            set
            {
                // The whole combined value is compared, so turning on one flag, for example going
                // from 1 to 17, counts as a change, while writing the same combination again does
                // not.
                if (object.Equals(value, _ExStatus)) return;
                _ExStatus = value;
                NotifyPropertyChanged("ExStatus");
            }
        }

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // DateTime equality compares ticks only, so two values at the same tick count but
                // with different DateTimeKind are equal and a change of Kind alone raises nothing;
                // null against a value is a change.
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
        public bool SuspendFlowControlWhenFlushing
        {
            get { return _SuspendFlowControlWhenFlushing; }
            set
            {
                if (object.Equals(value, _SuspendFlowControlWhenFlushing)) return;
                _SuspendFlowControlWhenFlushing = value;
                NotifyPropertyChanged("SuspendFlowControlWhenFlushing");
            }
        }

        [DataMember]
        public bool MainValveOpenFirst
        {
            get { return _MainValveOpenFirst; }
            set
            {
                if (object.Equals(value, _MainValveOpenFirst)) return;
                _MainValveOpenFirst = value;
                NotifyPropertyChanged("MainValveOpenFirst");
            }
        }

        [DataMember]
        public bool MainValveCloseFirst
        {
            get { return _MainValveCloseFirst; }
            set
            {
                if (object.Equals(value, _MainValveCloseFirst)) return;
                _MainValveCloseFirst = value;
                NotifyPropertyChanged("MainValveCloseFirst");
            }
        }

        [DataMember]
        public int CentralFertMainLineId
        {
            get { return _CentralFertMainLineId; }
            set
            {
                if (object.Equals(value, _CentralFertMainLineId)) return;
                _CentralFertMainLineId = value;
                NotifyPropertyChanged("CentralFertMainLineId");
            }
        }

        [DataMember]
        public bool IsCentralFert
        {
            get { return _IsCentralFert; }
            set
            {
                if (object.Equals(value, _IsCentralFert)) return;
                _IsCentralFert = value;
                NotifyPropertyChanged("IsCentralFert");
            }
        }

        [DataMember]
        public int BurstControl
        {
            get { return _BurstControl; }
            set
            {
                if (object.Equals(value, _BurstControl)) return;
                _BurstControl = value;
                NotifyPropertyChanged("BurstControl");
            }
        }

        [DataMember]
        public int FertPump1
        {
            get { return _FertPump1; }
            set
            {
                if (object.Equals(value, _FertPump1)) return;
                _FertPump1 = value;
                NotifyPropertyChanged("FertPump1");
            }
        }

        [DataMember]
        public int FertPump2
        {
            get { return _FertPump2; }
            set
            {
                if (object.Equals(value, _FertPump2)) return;
                _FertPump2 = value;
                NotifyPropertyChanged("FertPump2");
            }
        }

        [DataMember]
        public int FertPump3
        {
            get { return _FertPump3; }
            set
            {
                if (object.Equals(value, _FertPump3)) return;
                _FertPump3 = value;
                NotifyPropertyChanged("FertPump3");
            }
        }

        [DataMember]
        public int FertPump4
        {
            get { return _FertPump4; }
            set
            {
                if (object.Equals(value, _FertPump4)) return;
                _FertPump4 = value;
                NotifyPropertyChanged("FertPump4");
            }
        }

        /// <summary>
        /// Holds one MainLineAlarms code; MainLineAlarm turns it into a flag and tooltip.
        /// </summary>
        [DataMember]
        public int Alarm
        {
            get { return _Alarm; }
            set
            {
                // Like Status, only an Alarm notification is raised here; MainLineAlarm picks up
                // the new code the next time it is read.
                if (object.Equals(value, _Alarm)) return;
                _Alarm = value;
                NotifyPropertyChanged("Alarm");
            }
        }

        [DataMember]
        public int RemoteScanTime
        {
            get { return _RemoteScanTime; }
            set
            {
                if (object.Equals(value, _RemoteScanTime)) return;
                _RemoteScanTime = value;
                NotifyPropertyChanged("RemoteScanTime");
            }
        }

        [DataMember]
        public int MainValve
        {
            get { return _MainValve; }
            set
            {
                if (object.Equals(value, _MainValve)) return;
                _MainValve = value;
                NotifyPropertyChanged("MainValve");
            }
        }

        /// <summary>
        /// Stored as a byte, so only 0 to 255 fit; larger values cannot be assigned without a cast.
        /// </summary>
        [DataMember]
        public byte MainValveOpenDelay
        {
            get { return _MainValveOpenDelay; }
            set
            {
                if (object.Equals(value, _MainValveOpenDelay)) return;
                _MainValveOpenDelay = value;
                NotifyPropertyChanged("MainValveOpenDelay");
            }
        }

        /// <summary>
        /// Stored as a byte, so only 0 to 255 fit.
        /// </summary>
        [DataMember]
        public byte MainValveCloseDelay
        {
            get { return _MainValveCloseDelay; }
            set
            {
                if (object.Equals(value, _MainValveCloseDelay)) return;
                _MainValveCloseDelay = value;
                NotifyPropertyChanged("MainValveCloseDelay");
            }
        }

        [DataMember]
        public int UnopenTimeout
        {
            get { return _UnopenTimeout; }
            set
            {
                if (object.Equals(value, _UnopenTimeout)) return;
                _UnopenTimeout = value;
                NotifyPropertyChanged("UnopenTimeout");
            }
        }

        [DataMember]
        public int FilterProgramID
        {
            get { return _FilterProgramID; }
            set
            {
                if (object.Equals(value, _FilterProgramID)) return;
                _FilterProgramID = value;
                NotifyPropertyChanged("FilterProgramID");
            }
        }

        /// <summary>
        /// Stored as a byte, so only 0 to 255 fit.
        /// </summary>
        [DataMember]
        public byte MeterType
        {
            get { return _MeterType; }
            set
            {
                if (object.Equals(value, _MeterType)) return;
                _MeterType = value;
                NotifyPropertyChanged("MeterType");
            }
        }

        [DataMember]
        public int FertFarmId
        {
            get { return _FertFarmId; }
            set
            {
                if (object.Equals(value, _FertFarmId)) return;
                _FertFarmId = value;
                NotifyPropertyChanged("FertFarmId");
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
        public int OwnerType
        {
            get { return _OwnerType; }
            set
            {
                if (object.Equals(value, _OwnerType)) return;
                _OwnerType = value;
                NotifyPropertyChanged("OwnerType");
            }
        }

        /// <summary>
        /// Holds a combination of MainLinePendingRequest flags.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                // Clearing one bit, for example 5 & ~4 = 1, is a change; clearing a bit that is
                // not set leaves the number as it was and is skipped.
                if (object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }

        [DataMember]
        public int OperationalDomainId
        {
            get { return _OperationalDomainId; }
            set
            {
                if (object.Equals(value, _OperationalDomainId)) return;
                _OperationalDomainId = value;
                NotifyPropertyChanged("OperationalDomainId");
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
        public string ProgramStatus
        {
            get { return _ProgramStatus; }
            set
            {
                if (object.Equals(value, _ProgramStatus)) return;
                _ProgramStatus = value;
                NotifyPropertyChanged("ProgramStatus");
            }
        }

        [DataMember]
        public bool Fertilize
        {
            get { return _Fertilize; }
            set
            {
                if (object.Equals(value, _Fertilize)) return;
                _Fertilize = value;
                NotifyPropertyChanged("Fertilize");
            }
        }

        [DataMember]
        public bool FertilizeByCentral
        {
            get { return _FertilizeByCentral; }
            set
            {
                if (object.Equals(value, _FertilizeByCentral)) return;
                _FertilizeByCentral = value;
                NotifyPropertyChanged("FertilizeByCentral");
            }
        }

        [DataMember]
        public int FertPumpsAlarms
        {
            get { return _FertPumpsAlarms; }
            set
            {
                if (object.Equals(value, _FertPumpsAlarms)) return;
                _FertPumpsAlarms = value;
                NotifyPropertyChanged("FertPumpsAlarms");
            }
        }

        /// <summary>
        /// When DataContractSerializer rebuilds a MainLine it does not run the constructor, so the
        /// collection then comes only from the serialized MainLineValves member through this
        /// setter.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<MainLineValve> MainLineValves
        {
            get
            { return _MainLineValves; }
            set
            {
                // The comparison is by reference for the collection, so assigning the same
                // instance again raises no change and does not call SetOwner again.
                if (object.Equals(value, _MainLineValves)) return;
                _MainLineValves = value;
                // The notification is raised before SetOwner runs, so a handler reacting to it
                // sees the new collection before its owner has been set.
                NotifyPropertyChanged("MainLineValves");
                // A null assignment is allowed; only a non-null collection is told that this line
                // owns it, so that changes to its valves are tracked against MainLineValves.
                if (_MainLineValves != null)
                    _MainLineValves.SetOwner(this, "MainLineValves");
            }
        }

        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // For double? object.Equals treats NaN as equal to NaN, so writing NaN over NaN
                // raises no change, whereas the == operator would call the two unequal.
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

        [DataMember]
        public bool? RunBeforeAlarm
        {
            get { return _RunBeforeAlarm; }
            set
            {
                // Three states are possible: null, true and false; null over null is no change,
                // while null over false is one.
                if (object.Equals(value, _RunBeforeAlarm)) return;
                _RunBeforeAlarm = value;
                NotifyPropertyChanged("RunBeforeAlarm");
            }
        }

        [DataMember]
        public string GardenName
        {
            get { return _GardenName; }
            set
            {
                if (object.Equals(value, _GardenName)) return;
                _GardenName = value;
                NotifyPropertyChanged("GardenName");
            }
        }

        [DataMember]
        public string GardenNumber
        {
            get { return _GardenNumber; }
            set
            {
                if (object.Equals(value, _GardenNumber)) return;
                _GardenNumber = value;
                NotifyPropertyChanged("GardenNumber");
            }
        }

        [DataMember]
        public string RegionNumber
        {
            get { return _RegionNumber; }
            set
            {
                if (object.Equals(value, _RegionNumber)) return;
                _RegionNumber = value;
                NotifyPropertyChanged("RegionNumber");
            }
        }

        [DataMember]
        public string AssetNumber
        {
            get { return _AssetNumber; }
            set
            {
                if (object.Equals(value, _AssetNumber)) return;
                _AssetNumber = value;
                NotifyPropertyChanged("AssetNumber");
            }
        }

        [DataMember]
        public string MeterDiameter
        {
            get { return _MeterDiameter; }
            set
            {
                if (object.Equals(value, _MeterDiameter)) return;
                _MeterDiameter = value;
                NotifyPropertyChanged("MeterDiameter");
            }
        }

        [DataMember]
        public string UserField1
        {
            get { return _UserField1; }
            set
            {
                if (object.Equals(value, _UserField1)) return;
                _UserField1 = value;
                NotifyPropertyChanged("UserField1");
            }
        }

        [DataMember]
        public string UserField2
        {
            get { return _UserField2; }
            set
            {
                if (object.Equals(value, _UserField2)) return;
                _UserField2 = value;
                NotifyPropertyChanged("UserField2");
            }
        }

        [DataMember]
        public string UserField3
        {
            get { return _UserField3; }
            set
            {
                if (object.Equals(value, _UserField3)) return;
                _UserField3 = value;
                NotifyPropertyChanged("UserField3");
            }
        }

        [DataMember]
        public string UserField4
        {
            get { return _UserField4; }
            set
            {
                if (object.Equals(value, _UserField4)) return;
                _UserField4 = value;
                NotifyPropertyChanged("UserField4");
            }
        }

        [DataMember]
        public string UserField5
        {
            get { return _UserField5; }
            set
            {
                if (object.Equals(value, _UserField5)) return;
                _UserField5 = value;
                NotifyPropertyChanged("UserField5");
            }
        }

        [DataMember]
        public int ScheduledTasks
        {
            get { return _ScheduledTasks; }
            set
            {
                if (object.Equals(value, _ScheduledTasks)) return;
                _ScheduledTasks = value;
                NotifyPropertyChanged("ScheduledTasks");
            }
        }

        /// <summary>
        /// Fields start at their type defaults: ints and bytes at 0, strings, nullables and the
        /// valve collection at null until the constructor assigns it, so a new line reads Status 0
        /// and Alarm 0.
        /// </summary>
        private int _Id;
        private string _Name;
        private string _Description;
        private int _FieldUnitId;
        private int _AccessId;
        private int _InternalNumber;
        private int _MeterID;
        private bool _IsMainStayOpen;
        private int _LineFillTime;
        private int _LeakControl;
        private int _Status;
        private int _ExStatus;
        private DateTime? _LastUpdate;
        private DateTime? _LastSample;
        private bool _SuspendFlowControlWhenFlushing;
        private bool _MainValveOpenFirst;
        private bool _MainValveCloseFirst;
        private int _CentralFertMainLineId;
        private bool _IsCentralFert;
        private int _BurstControl;
        private int _FertPump1;
        private int _FertPump2;
        private int _FertPump3;
        private int _FertPump4;
        private int _Alarm;
        private int _RemoteScanTime;
        private int _MainValve;
        private byte _MainValveOpenDelay;
        private byte _MainValveCloseDelay;
        private int _UnopenTimeout;
        private int _FilterProgramID;
        private byte _MeterType;
        private int _FertFarmId;
        private int _OwnerId;
        private int _OwnerType;
        private int _PendingRequest;
        private int _OperationalDomainId;
        private int _TimeStamp;
        private string _ProgramStatus;
        private bool _Fertilize;
        private bool _FertilizeByCentral;
        private int _FertPumpsAlarms;
        /// <summary>
        /// Assigned in the constructor through the MainLineValves property rather than directly, so
        /// SetOwner also runs for the initial empty collection.
        /// </summary>
        private ChangeTrackingCollection<MainLineValve> _MainLineValves;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        private bool? _RunBeforeAlarm;
        private string _GardenName;
        private string _GardenNumber;
        private string _RegionNumber;
        private string _AssetNumber;
        private string _MeterDiameter;
        private string _UserField1;
        private string _UserField2;
        private string _UserField3;
        private string _UserField4;
        private string _UserField5;
        private int _ScheduledTasks;

        #endregion Properties

        #region Change-tracking

        // Entity identifier
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Serialized with the entity even though private, so the value survives JSON and WCF round
        /// trips; it starts as the all-zero Guid.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = new Guid();
        /// <summary>
        /// Explicit interface implementation, so it is reached only through an
        /// IEquatable&lt;MainLine&gt; reference; a plain call to Equals on a MainLine uses the
        /// inherited overload instead.
        /// </summary>
        bool IEquatable<MainLine>.Equals(MainLine other)
        {
            // new Guid() is the all-zero Guid, so this branch runs only once an identifier has
            // been assigned; until then equality falls back to this.Equals(other).
            if (EntityIdentifier != new Guid())
                return EntityIdentifier == other.EntityIdentifier;
            // Reached while this line's EntityIdentifier is still the zero Guid; the identifier of
            // other is not looked at on this path, so equality depends only on this fallback call
            // even when other already has one.
            return this.Equals(other);
        }

        #endregion Change-tracking
    }
}
