/*
 * Holds one valve as a change-tracked, serializable entity: its identity, configuration, live
 * status, flow totals, map position and manual-open countdown. Every property setter stores the
 * value and then raises a notice through the base class, and that notice is what change tracking
 * listens to. The single related ValveAccumulation is wrapped in its own tracking collection and
 * given this valve as its owner. Setting RemainingManualOpen also sets TargetManualCloseTime from
 * the UTC clock, so the two move together only through that setter. Nested enums supply numeric
 * codes for rejects, commands, pending requests, events and status bits. Equality is keyed on a
 * serialized identifier once one is set.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using TrackableEntities;
using TrackableEntities.Client;


namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference makes both serializers keep object identity, so a valve reached twice in one
    /// graph, including through ValveAccumulation, is written once and then referenced.
    /// </summary>
    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), Serializable]
    public class DOValve : ModelBase<DOValve>, IEquatable<DOValve>, ITrackable, IValidatedModel, IIOElement, IElement, IGISElement {
        /// <summary>
        /// Sets nothing, so each field starts at its type default: zero or false for value types,
        /// and null for strings, nullable values and ValveAccumulation, which also leaves the
        /// private tracker null.
        /// </summary>
        public DOValve() { }
        /// <summary>
        /// The class is marked DataContract, so the data contract serializer writes only members
        /// marked DataMember; this attribute is what puts each public property into that output.
        /// </summary>
        [DataMember]
        public string Name {
            get { return _Name; }
            set {
                // Every setter returns early on an equal value, so assigning the current value
                // raises no notice and does not mark the entity as modified for change tracking.
                if (Equals(value, _Name)) return;
                // Strings compare by content in the check above, so assigning the same text held
                // in a different string instance counts as no change and raises nothing.
                _Name = value;
                // The lambda names the property by expression rather than by a literal string, so
                // the notice carries the property's current name.
                NotifyPropertyChanged(m => m.Name);
            }
        }
        private string _Name;
        [DataMember]
        public string Description {
            get { return _Description; }
            set {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged(m => m.Description);
            }
        }
        private string _Description;
        [DataMember]
        public int Id {
            get { return _Id; }
            set {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged(m => m.Id);
            }
        }
        private int _Id;
        [DataMember]
        public int InternalNumber {
            get { return _InternalNumber; }
            set {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged(m => m.InternalNumber);
            }
        }
        private int _InternalNumber;
        [DataMember]
        public int FieldUnitId {
            get { return _FieldUnitId; }
            set {
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged(m => m.FieldUnitId);
            }
        }
        private int _FieldUnitId;
        [DataMember]
        public int AccessId {
            get { return _AccessId; }
            set {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged(m => m.AccessId);
            }
        }
        private int _AccessId;
        [DataMember]
        public bool? RecordHistory {
            get { return _RecordHistory; }
            set {
                if (Equals(value, _RecordHistory)) return;
                _RecordHistory = value;
                NotifyPropertyChanged(m => m.RecordHistory);
            }
        }
        private bool? _RecordHistory;
        [DataMember]
        public byte? PhysicalConnectionType {
            get { return _PhysicalConnectionType; }
            set {
                if (Equals(value, _PhysicalConnectionType)) return;
                _PhysicalConnectionType = value;
                NotifyPropertyChanged(m => m.PhysicalConnectionType);
            }
        }
        private byte? _PhysicalConnectionType;
        [DataMember]
        public bool IsBurst {
            get { return _IsBurst; }
            set {
                if (Equals(value, _IsBurst)) return;
                _IsBurst = value;
                NotifyPropertyChanged(m => m.IsBurst);
            }
        }
        private bool _IsBurst;
        [DataMember]
        public int? StatusBits {
            get { return _StatusBits; }
            set {
                if (Equals(value, _StatusBits)) return;
                _StatusBits = value;
                NotifyPropertyChanged(m => m.StatusBits);
            }
        }
        private int? _StatusBits;
        [DataMember]
        public DateTime? LastUpdate {
            get { return _LastUpdate; }
            set {
                // DateTime equality compares ticks only, not Kind, so a UTC value and a local
                // value with the same ticks count as equal and raise no notice; this holds for
                // every DateTime? property here.
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged(m => m.LastUpdate);
            }
        }
        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastSample {
            get { return _LastSample; }
            set {
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged(m => m.LastSample);
            }
        }
        private DateTime? _LastSample;
        [DataMember]
        public int OwnerID {
            get { return _OwnerID; }
            set {
                if (Equals(value, _OwnerID)) return;
                _OwnerID = value;
                NotifyPropertyChanged(m => m.OwnerID);
            }
        }
        private int _OwnerID;
        [DataMember]
        public byte OwnerType {
            get { return _OwnerType; }
            set {
                if (Equals(value, _OwnerType)) return;
                _OwnerType = value;
                NotifyPropertyChanged(m => m.OwnerType);
            }
        }
        private byte _OwnerType;
        [DataMember]
        public int CurrIrrigationProgram {
            get { return _CurrIrrigationProgram; }
            set {
                if (Equals(value, _CurrIrrigationProgram)) return;
                _CurrIrrigationProgram = value;
                NotifyPropertyChanged(m => m.CurrIrrigationProgram);
            }
        }
        private int _CurrIrrigationProgram;
        [DataMember]
        public int ProgramStatus {
            get { return _ProgramStatus; }
            set {
                if (Equals(value, _ProgramStatus)) return;
                _ProgramStatus = value;
                NotifyPropertyChanged(m => m.ProgramStatus);
            }
        }
        private int _ProgramStatus;
        [DataMember]
        public int OwnerStatus {
            get { return _OwnerStatus; }
            set {
                if (Equals(value, _OwnerStatus)) return;
                _OwnerStatus = value;
                NotifyPropertyChanged(m => m.OwnerStatus);
            }
        }
        private int _OwnerStatus;
        [DataMember]
        public int PendingRequest {
            get { return _PendingRequest; }
            set {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged(m => m.PendingRequest);
            }
        }
        private int _PendingRequest;
        [DataMember]
        public int ScheduledTasks {
            get { return _ScheduledTasks; }
            set {
                if (Equals(value, _ScheduledTasks)) return;
                _ScheduledTasks = value;
                NotifyPropertyChanged(m => m.ScheduledTasks);
            }
        }
        private int _ScheduledTasks;
        [DataMember]
        public int HWStatus {
            get { return _HWStatus; }
            set {
                if (Equals(value, _HWStatus)) return;
                _HWStatus = value;
                NotifyPropertyChanged(m => m.HWStatus);
            }
        }
        private int _HWStatus;
        [DataMember]
        public bool MainValve {
            get { return _MainValve; }
            set {
                if (Equals(value, _MainValve)) return;
                _MainValve = value;
                NotifyPropertyChanged(m => m.MainValve);
            }
        }
        private bool _MainValve;
        [DataMember]
        public int CropTypeId {
            get { return _CropTypeId; }
            set {
                if (Equals(value, _CropTypeId)) return;
                _CropTypeId = value;
                NotifyPropertyChanged(m => m.CropTypeId);
            }
        }
        private int _CropTypeId;
        [DataMember]
        public int OperationalDomainId {
            get { return _OperationalDomainId; }
            set {
                if (Equals(value, _OperationalDomainId)) return;
                _OperationalDomainId = value;
                NotifyPropertyChanged(m => m.OperationalDomainId);
            }
        }
        private int _OperationalDomainId;
        [DataMember]
        public double GroundArea {
            get { return _GroundArea; }
            set {
                if (Equals(value, _GroundArea)) return;
                // Double equality treats NaN as equal to NaN and 0.0 as equal to -0.0, so
                // repeating either one raises no notice; the same holds for each double property
                // in this class.
                _GroundArea = value;
                NotifyPropertyChanged(m => m.GroundArea);
            }
        }
        private double _GroundArea;
        [DataMember]
        public double NominalFlow {
            get { return _NominalFlow; }
            set {
                // No range check is made; negative values and NaN are stored as given.
                if (Equals(value, _NominalFlow)) return;
                _NominalFlow = value;
                NotifyPropertyChanged(m => m.NominalFlow);
            }
        }
        private double _NominalFlow;
        [DataMember]
        public int GroundAreaUnit {
            get { return _GroundAreaUnit; }
            set {
                if (Equals(value, _GroundAreaUnit)) return;
                _GroundAreaUnit = value;
                NotifyPropertyChanged(m => m.GroundAreaUnit);
            }
        }
        private int _GroundAreaUnit;
        [DataMember]
        public int GroundAreaDecimalPlaces {
            get { return _GroundAreaDecimalPlaces; }
            set {
                if (Equals(value, _GroundAreaDecimalPlaces)) return;
                _GroundAreaDecimalPlaces = value;
                NotifyPropertyChanged(m => m.GroundAreaDecimalPlaces);
            }
        }
        private int _GroundAreaDecimalPlaces;
        [DataMember]
        public int FlowSourceId {
            get { return _FlowSourceId; }
            set {
                if (Equals(value, _FlowSourceId)) return;
                _FlowSourceId = value;
                NotifyPropertyChanged(m => m.FlowSourceId);
            }
        }
        private int _FlowSourceId;
        /// <summary>
        /// An int rather than a DateTime; no conversion or clock reading happens when it is set.
        /// </summary>
        [DataMember]
        public int TimeStamp {
            get { return _TimeStamp; }
            set {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(m => m.TimeStamp);
            }
        }
        private int _TimeStamp;
        [DataMember]
        public double Efficiency {
            get { return _Efficiency; }
            set {
                if (Equals(value, _Efficiency)) return;
                _Efficiency = value;
                NotifyPropertyChanged(m => m.Efficiency);
            }
        }
        private double _Efficiency;
        [DataMember]
        public int FlowUnit {
            get { return _FlowUnit; }
            set {
                if (Equals(value, _FlowUnit)) return;
                _FlowUnit = value;
                NotifyPropertyChanged(m => m.FlowUnit);
            }
        }
        private int _FlowUnit;
        [DataMember]
        public int FlowDecimalPlaces {
            get { return _FlowDecimalPlaces; }
            set {
                if (Equals(value, _FlowDecimalPlaces)) return;
                _FlowDecimalPlaces = value;
                NotifyPropertyChanged(m => m.FlowDecimalPlaces);
            }
        }
        private int _FlowDecimalPlaces;
        [DataMember]
        public int IOModuleId {
            get { return _IOModuleId; }
            set {
                if (Equals(value, _IOModuleId)) return;
                _IOModuleId = value;
                NotifyPropertyChanged(m => m.IOModuleId);
            }
        }
        private int _IOModuleId;
        [DataMember]
        public int IOModuleChannel {
            get { return _IOModuleChannel; }
            set {
                if (Equals(value, _IOModuleChannel)) return;
                _IOModuleChannel = value;
                NotifyPropertyChanged(m => m.IOModuleChannel);
            }
        }
        private int _IOModuleChannel;
        [DataMember]
        public int LastRequest {
            get { return _lastRequest; }
            set {
                if (Equals(value, _lastRequest)) return;
                _lastRequest = value;
                NotifyPropertyChanged(m => m.LastRequest);
            }
        }
        private int _lastRequest;
        [DataMember]
        public int NextRequest {
            get { return _nextRequest; }
            set {
                if (Equals(value, _nextRequest)) return;
                _nextRequest = value;
                NotifyPropertyChanged(m => m.NextRequest);
            }
        }
        private int _nextRequest;
        [DataMember]
        public ValveAccumulation ValveAccumulation {
            get { return valveAccumulation; }
            set {
                // Equality here uses the related object's own equality, so assigning an equal but
                // different instance leaves the current reference and tracker in place.
                if (Equals(value, valveAccumulation)) {
                    return;
                }
                // The outgoing reference is registered before the field is replaced, so change
                // tracking still sees which object was detached.
                RegisterReferenceChanged(valveAccumulation, "ValveAccumulation");
                valveAccumulation = value;
                // The single related object is wrapped in its own tracking collection so its
                // changes are tracked with this entity. A null reference drops the tracker.
                ValveAccumulationChangeTracker = valveAccumulation != null ? new ChangeTrackingCollection < ValveAccumulation > { valveAccumulation } : null;
                // "ReferenceChanged" is raised before the property name, so both notices come only
                // after the field and tracker are updated.
                NotifyPropertyChanged("ReferenceChanged");
                NotifyPropertyChanged("ValveAccumulation");
                // Ownership is set only after assignment, and only for a non-null value, so the
                // new object points back to this valve under the same property name used above.
                if (valveAccumulation != null) {
                    valveAccumulation.SetReferenceOwner(this, "ValveAccumulation");
                }
            }
        }
        /// <summary>
        /// Writing this field directly skips the tracker rebuild, the reference-change registration
        /// and the owner link that the property setter performs, so code in this class should
        /// assign through ValveAccumulation.
        /// </summary>
        private ValveAccumulation valveAccumulation;
        /// <summary>
        /// Not a DataMember, so it is not serialized; a deserializer that assigns ValveAccumulation
        /// through its setter rebuilds it.
        /// </summary>
        private ChangeTrackingCollection < ValveAccumulation > ValveAccumulationChangeTracker { get; set; }
        /// <summary>
        /// These five totals are plain stored values; nothing in this class derives one from
        /// another or resets any of them when a period ends.
        /// </summary>
        private double _AccYear;
        [DataMember]
        public double AccYear {
            get { return _AccYear; }
            set {
                if (Equals(value, _AccYear)) return;
                _AccYear = value;
                NotifyPropertyChanged(m => m.AccYear);
            }
        }
        private double _AccMonth;
        [DataMember]
        public double AccMonth {
            get { return _AccMonth; }
            set {
                if (Equals(value, _AccMonth)) return;
                _AccMonth = value;
                NotifyPropertyChanged(m => m.AccMonth);
            }
        }

        private double _AccWeek;
        [DataMember]
        public double AccWeek {
            get { return _AccWeek; }
            set {
                if (Equals(value, _AccWeek)) return;
                _AccWeek = value;
                NotifyPropertyChanged(m => m.AccWeek);
            }
        }

        private double _AccYesterday;
        [DataMember]
        public double AccYesterday {
            get { return _AccYesterday; }
            set {
                if (Equals(value, _AccYesterday)) return;
                _AccYesterday = value;
                NotifyPropertyChanged(m => m.AccYesterday);
            }
        }

        private double _AccDay;
        [DataMember]
        public double AccDay {
            get { return _AccDay; }
            set {
                if (Equals(value, _AccDay)) return;
                _AccDay = value;
                NotifyPropertyChanged(m => m.AccDay);
            }
        }

        /// <summary>
        /// Latitude and longitude are nullable, so a valve can exist with no map position.
        /// </summary>
        private double? _latitude;
        /// <summary>
        /// No range check is made, so a latitude of 200 or a negative zoom is stored as given.
        /// </summary>
        [DataMember]
        public double? Latitude {
            get { return _latitude; }
            set {
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged(m => m.Latitude);
            }
        }
        private double? _longitude;
        [DataMember]
        public double? Longitude {
            get { return _longitude; }
            set {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged(m => m.Longitude);
            }
        }
        private double? _zoom;
        [DataMember]
        public double? Zoom {
            get { return _zoom; }
            set {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged(m => m.Zoom);
            }
        }

        [DataMember]
        public int RemainingManualOpen {
            get { return _RemainingManualOpen; }
            set {
                // Because of this early return, sending the same remaining time again does not
                // move the close time forward from the new clock reading.
                if (Equals(value, _RemainingManualOpen)) return;
                _RemainingManualOpen = value;
                // Value is in seconds. Only a positive value below Int32.MaxValue sets a close
                // time, counted from the current UTC clock; zero, negative or Int32.MaxValue
                // clears it. For example, 90 received at 10:00:00 UTC gives 10:01:30 UTC. The
                // close time is set before the change notice, so listeners already see the new
                // close time.
                if (value > 0 && value < Int32.MaxValue) {
                    // The largest accepted value, 2147483646 seconds, is about 68 years, so
                    // AddSeconds stays far inside DateTime's range.
                    TargetManualCloseTime = DateTime.UtcNow.AddSeconds(value);
                } else {
                    // This assignment goes through the TargetManualCloseTime setter, so that
                    // setter raises its own notice only when a close time was set before; going
                    // from 0 to -5 with no close time raises none.
                    TargetManualCloseTime = null;
                }
                // Listeners therefore get up to two notices for one change, the close-time notice
                // first and this one second.
                NotifyPropertyChanged(m => m.RemainingManualOpen);
            }
        }
        private int _RemainingManualOpen;

        /// <summary>
        /// Can also be assigned directly; that path leaves RemainingManualOpen untouched, so only
        /// the RemainingManualOpen setter keeps the two in step. Values set from that setter are
        /// UTC.
        /// </summary>
        [DataMember]
        public DateTime? TargetManualCloseTime {
            get { return _TargetManualCloseTime; }
            set {
                if (Equals(value, _TargetManualCloseTime)) return;
                _TargetManualCloseTime = value;
                NotifyPropertyChanged(m => m.TargetManualCloseTime);
            }
        }
        private DateTime? _TargetManualCloseTime;

        [DataMember]
        public int Color {
            get { return _Color; }
            set {
                if (Equals(value, _Color)) return;
                _Color = value;
                NotifyPropertyChanged(m => m.Color);
            }
        }
        private int _Color;

        [DataMember]
        public string DiagInfo {
            get { return _DiagInfo; }
            set {
                if (Equals(value, _DiagInfo)) return;
                _DiagInfo = value;
                NotifyPropertyChanged(m => m.DiagInfo);
            }
        }
        private string _DiagInfo;

        [DataMember]
        public int SolenoidType {
            get { return _SolenoidType; }
            set {
                if (Equals(value, _SolenoidType)) return;
                _SolenoidType = value;
                NotifyPropertyChanged(m => m.SolenoidType);
            }
        }
        private int _SolenoidType;

        /// <summary>
        /// The codes start at 1, so zero is not a defined reject value.
        /// </summary>
        public enum DigitalOutputReject {
            MainLineFertPumpAssignReject = 1,
            MainLineFertPumpReject = 2,
            PhysicalConnectionTypeReject = 3,
            PhysicalConnectionTypeIndexReject = 4,
            PhysicalConnectionOffsetReject = 5,
            /// <summary>
            /// ConnectMainLine shares value 1 with MainLineFertPumpAssignReject, so both names
            /// convert to the same code, and converting 1 back to text may give either name.
            /// </summary>
            ConnectMainLine = MainLineFertPumpAssignReject
        }
        public enum DigitalOutputCommand : int {
            OpenCloseCommand = 1,
            /// <summary>
            /// Response is the same value 1 as OpenCloseCommand, so once a value is cast to int, a
            /// command and a response cannot be told apart by this enum.
            /// </summary>
            Response = OpenCloseCommand
        }
        /// <summary>
        /// The codes start at 1, so zero is not a defined pending request value.
        /// </summary>
        public enum DigitalOutputPendingRequest : int {
            /// <summary>
            /// The PendingRequest property is a plain int, so these members are cast when stored or
            /// compared; any other number, including 0, has no name here.
            /// </summary>
            ManualOpen = 1, ManualClose = 2
        }
        public enum DigitalOutputEvent : int {
            StatusEvent = 1, OverflowEvent = 2
        }

        /// <summary>
        /// Status bits for a digital output
        /// </summary>
        public enum StatusBit : uint {
            ProgramOpen = 0x1,
            ManualOpen = 0x2,
            Open = 0x4,
            RTUFailure = 0x8,
            CommFail = 0x10,
            Overflow = 0x2000,
            ModuleOverflow = 0x4000,
            OverCurrent = 0x10000,
            SolenoidNotConnected = 0x20000,
            SolenoidMechanicalProblem = 0x40000,
            ACFail = 0x80000,
            /// <summary>
            /// Each member is a single bit, so members combine with OR without overlap. HWFailure,
            /// 0x20, is listed last but sits between CommFail and Overflow in bit order, and bits
            /// from 0x40 through 0x1000 have no name here.
            /// </summary>
            HWFailure = 0x20,
        }

        /// <summary>
        /// Static, so one value is shared by every DOValve in the process; zero serves as the
        /// not-yet-set marker.
        /// </summary>
        private static int statusAlarmBits;
        /// <summary>
        /// bits with incidental status 1007672
        /// </summary>
        public static int StatusAlarmBits {
            // A stored zero means not yet set. The constant is copied into the static field on
            // first read and returned unchanged after that.
            get {
                if (statusAlarmBits == 0) {
                    statusAlarmBits = 1007672;
                }
                // Nothing else in this class writes the field, so every read returns the same
                // constant.
                return statusAlarmBits;
            }
        }

        private static int statusHardwareFailure;
        /// <summary>
        /// bits with status 1007656
        /// </summary>
        public static int StatusHardwareFailure {
            // Same first-read pattern as StatusAlarmBits, with a separate constant.
            get {
                if (statusHardwareFailure == 0) {
                    statusHardwareFailure = 1007656;
                }
                // As with StatusAlarmBits, only this getter writes the field, so its value never
                // changes after the first read.
                return statusHardwareFailure;
            }
        }

        /// <summary>
        /// Private members are still written by both Json.NET and the data contract serializer, so
        /// the identity survives a round trip between client and server.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Private but serialized, so it travels with the valve. The equality below reads it, and
        /// while it holds the empty Guid the identifier plays no part in comparisons.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// When an entity identifier has been assigned, two valves are equal only if their
        /// identifiers match, whatever their other fields hold. With the default empty Guid,
        /// comparison falls back to the inherited object equality.
        /// </summary>
        bool IEquatable<DOValve>.Equals(DOValve other) {
            // Only this instance's identifier decides whether the identifier path is taken, so
            // when one valve has an identifier and the other does not, comparing in each direction
            // can give different answers. For example, with identifier G on x and the empty Guid
            // on y, x.Equals(y) compares G to empty and returns false.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;

            // An explicit interface implementation cannot be called by its simple name, so this
            // call binds to another Equals overload and does not recurse into this method.
            return Equals(other);
        }

        /// <summary>
        /// Returns the Id property through its getter, so it is zero until an Id is assigned.
        /// </summary>
        public int GetId() {
            return Id;
        }
    }
}
