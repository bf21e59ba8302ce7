/*
 * Holds one snapshot of counts, accumulated amounts and alarm flags for a subsystem as flat
 * properties that serializers and change tracking can read and write. Each public property wraps a
 * private field of the same name with an underscore. Its setter drops a value equal to the stored
 * one and otherwise stores it and calls NotifyPropertyChanged with the property's name, so
 * listeners hear only real changes. Attributes on the class and its members let both Json.NET and
 * DataContractSerializer carry the object while preserving shared references. Equality through
 * IEquatable compares the serialized EntityIdentifier when it is set and otherwise defers to the
 * object-level Equals. Nothing here computes, validates or cross-checks the figures; whoever fills
 * the object sets each value on its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public partial class SubSystemSummary : ModelBase<SubSystemSummary>, IEquatable<SubSystemSummary>, ITrackable, IValidatedModel
    {
        /// <summary>
        /// Which subsystem the figures describe. It is separate from _Id, and GetId returns _Id,
        /// not this value.
        /// </summary>
        private int _SubSystemId;
        /// <summary>
        /// Program counts by state begin here. Each counter is set on its own: no code keeps
        /// ProgramsTotal at least as large as any state count or makes the states add up.
        /// ProgramsTotal 5 with ProgramsWatering 7 is stored exactly as given.
        /// </summary>
        private int _ProgramsTotal;
        private int _ProgramsWatering;
        private int _ProgramsInProgram;
        private int _ProgramsWaitToRelease;
        private int _ProgramsWaiting;
        private int _ProgramsHasRemaining;
        private int _ProgramsAlarm;
        private int _ProgramsStop;
        private int _ProgramsNotActive;
        private int _ProgramsUnitDisabled;
        /// <summary>
        /// Main-line counts. As with programs, the total and the per-state counts are independent
        /// fields with no range or sum check, and negative values are accepted.
        /// </summary>
        private int _MainLinesTotal;
        private int _MainLinesRun;
        private int _MainLinesAlarm;
        private int _MainLinesProgramOpen;
        private int _MainLinesManualOpen;
        /// <summary>
        /// MainLinesFailure, MainLinesHWFailure and MainLinesCommFailure are three separate
        /// counters. None is derived from the others, so setting the two specific ones does not
        /// change the general one.
        /// </summary>
        private int _MainLinesFailure;
        private int _MainLinesHWFailure;
        private int _MainLinesCommFailure;
        /// <summary>
        /// Valve counts: one total and four state or failure counters, all stored as given.
        /// </summary>
        private int _ValvesTotal;
        private int _ValvesProgramOpen;
        private int _ValvesManualOpen;
        private int _ValvesCommFailure;
        private int _ValvesHWFailure;
        /// <summary>
        /// Overall fail counts for field and remote units. Nothing sums the per-model fail counts
        /// further down into these, so the two levels can disagree if they are filled
        /// inconsistently.
        /// </summary>
        private int _FieldUnitsCommFailure;
        private int _FieldUnitsHWFailure;
        private int _RemoteUnitsCommFailure;
        private int _RemoteUnitsHWFailure;
        /// <summary>
        /// Filter counts, followed by fert-pump counts. Each is an independent int like the groups
        /// above.
        /// </summary>
        private int _FiltersTotal;
        private int _FiltersFlushing;
        private int _FiltersProgramOpen;
        private int _FiltersManualOpen;
        private int _FertPumpsTotal;
        private int _FertPumpsInUse;
        private int _FertPumpsProgramOpen;
        private int _FertPumpsManualOpen;
        private int _FertPumpsAlarm;
        private int _FertPumpsStopped;
        private int _FertPumpsPaused;
        /// <summary>
        /// Record key returned by GetId. It stays 0 until assigned, because the constructor sets
        /// nothing.
        /// </summary>
        private int _Id;
        /// <summary>
        /// Stored as a raw int with no range check, so any value, including an undefined or
        /// negative one, is kept and serialized as is.
        /// </summary>
        private int _SubSystemType;
        /// <summary>
        /// Nullable, so null can be told apart from any real timestamp. A new instance starts with
        /// null here.
        /// </summary>
        private DateTime? _LastUpdate;
        /// <summary>
        /// Per-model field-unit counts. Each model has four counters (Total, CommFail, HWFail,
        /// Warn), and none of them is derived from another.
        /// </summary>
        private int _FieldUnitEdgeTotal;
        private int _FieldUnitEdgeCommFail;
        private int _FieldUnitEdgeHWFail;
        private int _FieldUnitEdgeWarn;
        private int _FieldUnitAceTotal;
        private int _FieldUnitAceCommFail;
        private int _FieldUnitAceHWFail;
        private int _FieldUnitAceWarn;
        private int _FieldUnitMTotal;
        private int _FieldUnitMCommFail;
        private int _FieldUnitMHWFail;
        private int _FieldUnitMWarn;
        private int _FieldUnitXLTotal;
        private int _FieldUnitXLCommFail;
        private int _FieldUnitXLHWFail;
        private int _FieldUnitXLWarn;
        private int _FieldUnitXMTotal;
        private int _FieldUnitXMCommFail;
        private int _FieldUnitXMHWFail;
        private int _FieldUnitXMWarn;
        /// <summary>
        /// Per-model remote-unit counts. Each model has three counters (Total, CommFail, HWFail)
        /// and no Warn counter, unlike the field-unit models above.
        /// </summary>
        private int _RemoteXRTotal;
        private int _RemoteXRCommFail;
        private int _RemoteXRHWFail;
        private int _RemotePIUTotal;
        private int _RemotePIUCommFail;
        private int _RemotePIUHWFail;
        private int _RemoteMSlaveTotal;
        private int _RemoteMSlaveCommFail;
        private int _RemoteMSlaveHWFail;
        private int _RemoteScorpioTotal;
        private int _RemoteScorpioCommFail;
        private int _RemoteScorpioHWFail;
        /// <summary>
        /// The SCComm, SrcDec and SrcDecAdapter groups follow the same three-counter pattern as the
        /// remote models.
        /// </summary>
        private int _SCCommTotal;
        private int _SCCommCommFail;
        private int _SCCommHWFail;
        private int _SrcDecTotal;
        private int _SrcDecCommFail;
        private int _SrcDecHWFail;
        private int _SrcDecAdapterTotal;
        private int _SrcDecAdapterCommFail;
        private int _SrcDecAdapterHWFail;
        /// <summary>
        /// Accumulated amounts per period are doubles, so fractional values are kept. Their setters
        /// compare with object.Equals, which has exact floating-point semantics (see AccYear).
        /// </summary>
        private double _AccYear;
        private double _AccMonth;
        private double _AccWeek;
        private double _AccDay;
        /// <summary>
        /// Fert accumulators for the same four periods, independent of the plain accumulators
        /// above. Neither set is summed from the other.
        /// </summary>
        private double _AccFertYear;
        private double _AccFertMonth;
        private double _AccFertWeek;
        private double _AccFertDay;
        /// <summary>
        /// Max report flags, one per period. Each is a plain bool; nothing here resets them when a
        /// period rolls over.
        /// </summary>
        private bool _MaxYearAlarmLevelReported;
        private bool _MaxMonthAlarmLevelReported;
        private bool _MaxWeekAlarmLevelReported;
        private bool _MaxDayAlarmLevelReported;
        /// <summary>
        /// Min report flags, one per period, kept separately from the Max flags, so both can be
        /// true at once.
        /// </summary>
        private bool _MinYearAlarmLevelReported;
        private bool _MinMonthAlarmLevelReported;
        private bool _MinWeekAlarmLevelReported;
        private bool _MinDayAlarmLevelReported;
        /// <summary>
        /// Per-period alarm counts as ints, in three families: Meters, MetersFert and VMeters. Each
        /// has Day, Week, Month and Year variants and is set independently.
        /// </summary>
        private int _MetersDayAccAlrm;
        private int _MetersWeekAccAlrm;
        private int _MetersMonthAccAlrm;
        private int _MetersYearAccAlrm;
        private int _MetersFertDayAccAlrm;
        private int _MetersFertWeekAccAlrm;
        private int _MetersFertMonthAccAlrm;
        private int _MetersFertYearAccAlrm;
        private int _VMetersDayAccAlrm;
        private int _VMetersWeekAccAlrm;
        private int _VMetersMonthAccAlrm;
        private int _VMetersYearAccAlrm;

        /// <summary>
        /// [JsonProperty] opts this private field into Json.NET, and [DataMember] opts it into
        /// DataContractSerializer, so its value travels with the object. Equality reads the
        /// EntityIdentifier property, not this field.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Returns Id, not SubSystemId. With Id 12 and SubSystemId 3 it returns 12.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Runs no code, so every field keeps its CLR default: counters 0, doubles 0.0, flags
        /// false, LastUpdate null and both Guids Guid.Empty. A fresh instance therefore compares
        /// through the Equals(object) fallback. DataContractSerializer creates instances without
        /// calling constructors, so nothing placed here would run on that path.
        /// </summary>
        public SubSystemSummary()
        {
        }

        /// <summary>
        /// The data-member name defaults to the property name, so renaming a property also renames
        /// its element on the wire and breaks readers that use the old name.
        /// </summary>
        [DataMember]
        public int SubSystemId
        {
            get { return _SubSystemId; }
            set
            {
                // object.Equals boxes both ints and compares their values. An equal value returns
                // before assignment, so assigning 4 twice raises one notification, not two.
                if (object.Equals(value, _SubSystemId)) return;
                _SubSystemId = value;
                // The string has to match the property name exactly. If a property is renamed
                // without this literal, listeners are told about a name they do not bind to.
                NotifyPropertyChanged("SubSystemId");
            }
        }

        /// <summary>
        /// Not checked against the per-state program counts, so assigning a smaller total leaves
        /// larger state counts in place.
        /// </summary>
        [DataMember]
        public int ProgramsTotal
        {
            get { return _ProgramsTotal; }
            set
            {
                // Same early-return guard as every setter in this class: an unchanged value causes
                // neither a store nor a notification.
                if (object.Equals(value, _ProgramsTotal)) return;
                _ProgramsTotal = value;
                NotifyPropertyChanged("ProgramsTotal");
            }
        }

        [DataMember]
        public int ProgramsWatering
        {
            get { return _ProgramsWatering; }
            set
            {
                if (object.Equals(value, _ProgramsWatering)) return;
                _ProgramsWatering = value;
                NotifyPropertyChanged("ProgramsWatering");
            }
        }

        [DataMember]
        public int ProgramsInProgram
        {
            get { return _ProgramsInProgram; }
            set
            {
                if (object.Equals(value, _ProgramsInProgram)) return;
                _ProgramsInProgram = value;
                NotifyPropertyChanged("ProgramsInProgram");
            }
        }

        [DataMember]
        public int ProgramsWaitToRelease
        {
            get { return _ProgramsWaitToRelease; }
            set
            {
                if (object.Equals(value, _ProgramsWaitToRelease)) return;
                _ProgramsWaitToRelease = value;
                NotifyPropertyChanged("ProgramsWaitToRelease");
            }
        }

        [DataMember]
        public int ProgramsWaiting
        {
            get { return _ProgramsWaiting; }
            set
            {
                if (object.Equals(value, _ProgramsWaiting)) return;
                _ProgramsWaiting = value;
                NotifyPropertyChanged("ProgramsWaiting");
            }
        }

        [DataMember]
        public int ProgramsHasRemaining
        {
            get { return _ProgramsHasRemaining; }
            set
            {
                if (object.Equals(value, _ProgramsHasRemaining)) return;
                _ProgramsHasRemaining = value;
                NotifyPropertyChanged("ProgramsHasRemaining");
            }
        }

        [DataMember]
        public int ProgramsAlarm
        {
            get { return _ProgramsAlarm; }
            set
            {
                if (object.Equals(value, _ProgramsAlarm)) return;
                _ProgramsAlarm = value;
                NotifyPropertyChanged("ProgramsAlarm");
            }
        }

        [DataMember]
        public int ProgramsStop
        {
            get { return _ProgramsStop; }
            set
            {
                if (object.Equals(value, _ProgramsStop)) return;
                _ProgramsStop = value;
                NotifyPropertyChanged("ProgramsStop");
            }
        }

        [DataMember]
        public int ProgramsNotActive
        {
            get { return _ProgramsNotActive; }
            set
            {
                if (object.Equals(value, _ProgramsNotActive)) return;
                _ProgramsNotActive = value;
                NotifyPropertyChanged("ProgramsNotActive");
            }
        }

        [DataMember]
        public int ProgramsUnitDisabled
        {
            get { return _ProgramsUnitDisabled; }
            set
            {
                if (object.Equals(value, _ProgramsUnitDisabled)) return;
                _ProgramsUnitDisabled = value;
                NotifyPropertyChanged("ProgramsUnitDisabled");
            }
        }

        /// <summary>
        /// Main-line total. It is assigned on its own like ProgramsTotal, with no tie to
        /// MainLinesRun or the failure counters.
        /// </summary>
        [DataMember]
        public int MainLinesTotal
        {
            get { return _MainLinesTotal; }
            set
            {
                if (object.Equals(value, _MainLinesTotal)) return;
                _MainLinesTotal = value;
                NotifyPropertyChanged("MainLinesTotal");
            }
        }

        [DataMember]
        public int MainLinesRun
        {
            get { return _MainLinesRun; }
            set
            {
                if (object.Equals(value, _MainLinesRun)) return;
                _MainLinesRun = value;
                NotifyPropertyChanged("MainLinesRun");
            }
        }

        [DataMember]
        public int MainLinesAlarm
        {
            get { return _MainLinesAlarm; }
            set
            {
                if (object.Equals(value, _MainLinesAlarm)) return;
                _MainLinesAlarm = value;
                NotifyPropertyChanged("MainLinesAlarm");
            }
        }

        [DataMember]
        public int MainLinesProgramOpen
        {
            get { return _MainLinesProgramOpen; }
            set
            {
                if (object.Equals(value, _MainLinesProgramOpen)) return;
                _MainLinesProgramOpen = value;
                NotifyPropertyChanged("MainLinesProgramOpen");
            }
        }

        [DataMember]
        public int MainLinesManualOpen
        {
            get { return _MainLinesManualOpen; }
            set
            {
                if (object.Equals(value, _MainLinesManualOpen)) return;
                _MainLinesManualOpen = value;
                NotifyPropertyChanged("MainLinesManualOpen");
            }
        }

        [DataMember]
        public int MainLinesFailure
        {
            get { return _MainLinesFailure; }
            set
            {
                if (object.Equals(value, _MainLinesFailure)) return;
                _MainLinesFailure = value;
                NotifyPropertyChanged("MainLinesFailure");
            }
        }

        [DataMember]
        public int MainLinesHWFailure
        {
            get { return _MainLinesHWFailure; }
            set
            {
                if (object.Equals(value, _MainLinesHWFailure)) return;
                _MainLinesHWFailure = value;
                NotifyPropertyChanged("MainLinesHWFailure");
            }
        }

        [DataMember]
        public int MainLinesCommFailure
        {
            get { return _MainLinesCommFailure; }
            set
            {
                if (object.Equals(value, _MainLinesCommFailure)) return;
                _MainLinesCommFailure = value;
                NotifyPropertyChanged("MainLinesCommFailure");
            }
        }

        /// <summary>
        /// Valve total. It is not recomputed when ValvesProgramOpen or ValvesManualOpen change.
        /// </summary>
        [DataMember]
        public int ValvesTotal
        {
            get { return _ValvesTotal; }
            set
            {
                if (object.Equals(value, _ValvesTotal)) return;
                _ValvesTotal = value;
                NotifyPropertyChanged("ValvesTotal");
            }
        }

        [DataMember]
        public int ValvesProgramOpen
        {
            get { return _ValvesProgramOpen; }
            set
            {
                if (object.Equals(value, _ValvesProgramOpen)) return;
                _ValvesProgramOpen = value;
                NotifyPropertyChanged("ValvesProgramOpen");
            }
        }

        [DataMember]
        public int ValvesManualOpen
        {
            get { return _ValvesManualOpen; }
            set
            {
                if (object.Equals(value, _ValvesManualOpen)) return;
                _ValvesManualOpen = value;
                NotifyPropertyChanged("ValvesManualOpen");
            }
        }

        [DataMember]
        public int ValvesCommFailure
        {
            get { return _ValvesCommFailure; }
            set
            {
                if (object.Equals(value, _ValvesCommFailure)) return;
                _ValvesCommFailure = value;
                NotifyPropertyChanged("ValvesCommFailure");
            }
        }

        [DataMember]
        public int ValvesHWFailure
        {
            get { return _ValvesHWFailure; }
            set
            {
                if (object.Equals(value, _ValvesHWFailure)) return;
                _ValvesHWFailure = value;
                NotifyPropertyChanged("ValvesHWFailure");
            }
        }

        /// <summary>
        /// Aggregate field-unit communication failures. It is set directly rather than summed from
        /// the Edge, Ace, M, XL and XM CommFail counts.
        /// </summary>
        [DataMember]
        public int FieldUnitsCommFailure
        {
            get { return _FieldUnitsCommFailure; }
            set
            {
                if (object.Equals(value, _FieldUnitsCommFailure)) return;
                _FieldUnitsCommFailure = value;
                NotifyPropertyChanged("FieldUnitsCommFailure");
            }
        }

        [DataMember]
        public int FieldUnitsHWFailure
        {
            get { return _FieldUnitsHWFailure; }
            set
            {
                if (object.Equals(value, _FieldUnitsHWFailure)) return;
                _FieldUnitsHWFailure = value;
                NotifyPropertyChanged("FieldUnitsHWFailure");
            }
        }

        [DataMember]
        public int RemoteUnitsCommFailure
        {
            get { return _RemoteUnitsCommFailure; }
            set
            {
                if (object.Equals(value, _RemoteUnitsCommFailure)) return;
                _RemoteUnitsCommFailure = value;
                NotifyPropertyChanged("RemoteUnitsCommFailure");
            }
        }

        [DataMember]
        public int RemoteUnitsHWFailure
        {
            get { return _RemoteUnitsHWFailure; }
            set
            {
                if (object.Equals(value, _RemoteUnitsHWFailure)) return;
                _RemoteUnitsHWFailure = value;
                NotifyPropertyChanged("RemoteUnitsHWFailure");
            }
        }

        /// <summary>
        /// Filter total. It is independent of FiltersFlushing and the two open counts.
        /// </summary>
        [DataMember]
        public int FiltersTotal
        {
            get { return _FiltersTotal; }
            set
            {
                if (object.Equals(value, _FiltersTotal)) return;
                _FiltersTotal = value;
                NotifyPropertyChanged("FiltersTotal");
            }
        }

        [DataMember]
        public int FiltersFlushing
        {
            get { return _FiltersFlushing; }
            set
            {
                if (object.Equals(value, _FiltersFlushing)) return;
                _FiltersFlushing = value;
                NotifyPropertyChanged("FiltersFlushing");
            }
        }

        [DataMember]
        public int FiltersProgramOpen
        {
            get { return _FiltersProgramOpen; }
            set
            {
                if (object.Equals(value, _FiltersProgramOpen)) return;
                _FiltersProgramOpen = value;
                NotifyPropertyChanged("FiltersProgramOpen");
            }
        }

        [DataMember]
        public int FiltersManualOpen
        {
            get { return _FiltersManualOpen; }
            set
            {
                if (object.Equals(value, _FiltersManualOpen)) return;
                _FiltersManualOpen = value;
                NotifyPropertyChanged("FiltersManualOpen");
            }
        }

        /// <summary>
        /// Fert-pump total. Like the other totals, it bounds nothing in the setters of the pump
        /// state counts.
        /// </summary>
        [DataMember]
        public int FertPumpsTotal
        {
            get { return _FertPumpsTotal; }
            set
            {
                if (object.Equals(value, _FertPumpsTotal)) return;
                _FertPumpsTotal = value;
                NotifyPropertyChanged("FertPumpsTotal");
            }
        }

        [DataMember]
        public int FertPumpsInUse
        {
            get { return _FertPumpsInUse; }
            set
            {
                if (object.Equals(value, _FertPumpsInUse)) return;
                _FertPumpsInUse = value;
                NotifyPropertyChanged("FertPumpsInUse");
            }
        }

        [DataMember]
        public int FertPumpsProgramOpen
        {
            get { return _FertPumpsProgramOpen; }
            set
            {
                if (object.Equals(value, _FertPumpsProgramOpen)) return;
                _FertPumpsProgramOpen = value;
                NotifyPropertyChanged("FertPumpsProgramOpen");
            }
        }

        [DataMember]
        public int FertPumpsManualOpen
        {
            get { return _FertPumpsManualOpen; }
            set
            {
                if (object.Equals(value, _FertPumpsManualOpen)) return;
                _FertPumpsManualOpen = value;
                NotifyPropertyChanged("FertPumpsManualOpen");
            }
        }

        [DataMember]
        public int FertPumpsAlarm
        {
            get { return _FertPumpsAlarm; }
            set
            {
                if (object.Equals(value, _FertPumpsAlarm)) return;
                _FertPumpsAlarm = value;
                NotifyPropertyChanged("FertPumpsAlarm");
            }
        }

        [DataMember]
        public int FertPumpsStopped
        {
            get { return _FertPumpsStopped; }
            set
            {
                if (object.Equals(value, _FertPumpsStopped)) return;
                _FertPumpsStopped = value;
                NotifyPropertyChanged("FertPumpsStopped");
            }
        }

        [DataMember]
        public int FertPumpsPaused
        {
            get { return _FertPumpsPaused; }
            set
            {
                if (object.Equals(value, _FertPumpsPaused)) return;
                _FertPumpsPaused = value;
                NotifyPropertyChanged("FertPumpsPaused");
            }
        }

        /// <summary>
        /// Being a DataMember, Id round-trips with the object, and GetId returns whatever value was
        /// last stored here.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Changing Id raises a notification and changes what GetId reports from then on.
                // Assigning the current Id again changes nothing.
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Any int is accepted; the setter applies only the equality guard, with no check against a
        /// set of known types.
        /// </summary>
        [DataMember]
        public int SubSystemType
        {
            get { return _SubSystemType; }
            set
            {
                if (object.Equals(value, _SubSystemType)) return;
                _SubSystemType = value;
                NotifyPropertyChanged("SubSystemType");
            }
        }

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // With nullable values, object.Equals treats two nulls as equal and compares two
                // non-nulls through DateTime.Equals, which looks at ticks and ignores Kind. A Utc
                // value with the same ticks as the stored Local value is therefore dropped without
                // notification, while null over a stored time notifies.
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }

        /// <summary>
        /// The Edge counters open the per-model field-unit block. Warn is counted separately from
        /// the two failure kinds, so a unit may be counted in more than one of them.
        /// </summary>
        [DataMember]
        public int FieldUnitEdgeTotal
        {
            get { return _FieldUnitEdgeTotal; }
            set
            {
                if (object.Equals(value, _FieldUnitEdgeTotal)) return;
                _FieldUnitEdgeTotal = value;
                NotifyPropertyChanged("FieldUnitEdgeTotal");
            }
        }

        [DataMember]
        public int FieldUnitEdgeCommFail
        {
            get { return _FieldUnitEdgeCommFail; }
            set
            {
                if (object.Equals(value, _FieldUnitEdgeCommFail)) return;
                _FieldUnitEdgeCommFail = value;
                NotifyPropertyChanged("FieldUnitEdgeCommFail");
            }
        }

        [DataMember]
        public int FieldUnitEdgeHWFail
        {
            get { return _FieldUnitEdgeHWFail; }
            set
            {
                if (object.Equals(value, _FieldUnitEdgeHWFail)) return;
                _FieldUnitEdgeHWFail = value;
                NotifyPropertyChanged("FieldUnitEdgeHWFail");
            }
        }

        [DataMember]
        public int FieldUnitEdgeWarn
        {
            get { return _FieldUnitEdgeWarn; }
            set
            {
                if (object.Equals(value, _FieldUnitEdgeWarn)) return;
                _FieldUnitEdgeWarn = value;
                NotifyPropertyChanged("FieldUnitEdgeWarn");
            }
        }

        [DataMember]
        public int FieldUnitAceTotal
        {
            get { return _FieldUnitAceTotal; }
            set
            {
                if (object.Equals(value, _FieldUnitAceTotal)) return;
                _FieldUnitAceTotal = value;
                NotifyPropertyChanged("FieldUnitAceTotal");
            }
        }

        [DataMember]
        public int FieldUnitAceCommFail
        {
            get { return _FieldUnitAceCommFail; }
            set
            {
                if (object.Equals(value, _FieldUnitAceCommFail)) return;
                _FieldUnitAceCommFail = value;
                NotifyPropertyChanged("FieldUnitAceCommFail");
            }
        }

        [DataMember]
        public int FieldUnitAceHWFail
        {
            get { return _FieldUnitAceHWFail; }
            set
            {
                if (object.Equals(value, _FieldUnitAceHWFail)) return;
                _FieldUnitAceHWFail = value;
                NotifyPropertyChanged("FieldUnitAceHWFail");
            }
        }

        [DataMember]
        public int FieldUnitAceWarn
        {
            get { return _FieldUnitAceWarn; }
            set
            {
                if (object.Equals(value, _FieldUnitAceWarn)) return;
                _FieldUnitAceWarn = value;
                NotifyPropertyChanged("FieldUnitAceWarn");
            }
        }

        /// <summary>
        /// The M model's counters follow the same four-field pattern as Edge and Ace, with the same
        /// lack of cross-checks.
        /// </summary>
        [DataMember]
        public int FieldUnitMTotal
        {
            get { return _FieldUnitMTotal; }
            set
            {
                if (object.Equals(value, _FieldUnitMTotal)) return;
                _FieldUnitMTotal = value;
                NotifyPropertyChanged("FieldUnitMTotal");
            }
        }

        [DataMember]
        public int FieldUnitMCommFail
        {
            get { return _FieldUnitMCommFail; }
            set
            {
                if (object.Equals(value, _FieldUnitMCommFail)) return;
                _FieldUnitMCommFail = value;
                NotifyPropertyChanged("FieldUnitMCommFail");
            }
        }

        [DataMember]
        public int FieldUnitMHWFail
        {
            get { return _FieldUnitMHWFail; }
            set
            {
                if (object.Equals(value, _FieldUnitMHWFail)) return;
                _FieldUnitMHWFail = value;
                NotifyPropertyChanged("FieldUnitMHWFail");
            }
        }

        [DataMember]
        public int FieldUnitMWarn
        {
            get { return _FieldUnitMWarn; }
            set
            {
                if (object.Equals(value, _FieldUnitMWarn)) return;
                _FieldUnitMWarn = value;
                NotifyPropertyChanged("FieldUnitMWarn");
            }
        }

        [DataMember]
        public int FieldUnitXLTotal
        {
            get { return _FieldUnitXLTotal; }
            set
            {
                if (object.Equals(value, _FieldUnitXLTotal)) return;
                _FieldUnitXLTotal = value;
                NotifyPropertyChanged("FieldUnitXLTotal");
            }
        }

        [DataMember]
        public int FieldUnitXLCommFail
        {
            get { return _FieldUnitXLCommFail; }
            set
            {
                if (object.Equals(value, _FieldUnitXLCommFail)) return;
                _FieldUnitXLCommFail = value;
                NotifyPropertyChanged("FieldUnitXLCommFail");
            }
        }

        [DataMember]
        public int FieldUnitXLHWFail
        {
            get { return _FieldUnitXLHWFail; }
            set
            {
                if (object.Equals(value, _FieldUnitXLHWFail)) return;
                _FieldUnitXLHWFail = value;
                NotifyPropertyChanged("FieldUnitXLHWFail");
            }
        }

        [DataMember]
        public int FieldUnitXLWarn
        {
            get { return _FieldUnitXLWarn; }
            set
            {
                if (object.Equals(value, _FieldUnitXLWarn)) return;
                _FieldUnitXLWarn = value;
                NotifyPropertyChanged("FieldUnitXLWarn");
            }
        }

        [DataMember]
        public int FieldUnitXMTotal
        {
            get { return _FieldUnitXMTotal; }
            set
            {
                if (object.Equals(value, _FieldUnitXMTotal)) return;
                _FieldUnitXMTotal = value;
                NotifyPropertyChanged("FieldUnitXMTotal");
            }
        }

        [DataMember]
        public int FieldUnitXMCommFail
        {
            get { return _FieldUnitXMCommFail; }
            set
            {
                if (object.Equals(value, _FieldUnitXMCommFail)) return;
                _FieldUnitXMCommFail = value;
                NotifyPropertyChanged("FieldUnitXMCommFail");
            }
        }

        [DataMember]
        public int FieldUnitXMHWFail
        {
            get { return _FieldUnitXMHWFail; }
            set
            {
                if (object.Equals(value, _FieldUnitXMHWFail)) return;
                _FieldUnitXMHWFail = value;
                NotifyPropertyChanged("FieldUnitXMHWFail");
            }
        }

        [DataMember]
        public int FieldUnitXMWarn
        {
            get { return _FieldUnitXMWarn; }
            set
            {
                if (object.Equals(value, _FieldUnitXMWarn)) return;
                _FieldUnitXMWarn = value;
                NotifyPropertyChanged("FieldUnitXMWarn");
            }
        }

        /// <summary>
        /// The XR counters begin the remote-model block, which has three counters per model and no
        /// warning count.
        /// </summary>
        [DataMember]
        public int RemoteXRTotal
        {
            get { return _RemoteXRTotal; }
            set
            {
                if (object.Equals(value, _RemoteXRTotal)) return;
                _RemoteXRTotal = value;
                NotifyPropertyChanged("RemoteXRTotal");
            }
        }

        [DataMember]
        public int RemoteXRCommFail
        {
            get { return _RemoteXRCommFail; }
            set
            {
                if (object.Equals(value, _RemoteXRCommFail)) return;
                _RemoteXRCommFail = value;
                NotifyPropertyChanged("RemoteXRCommFail");
            }
        }

        [DataMember]
        public int RemoteXRHWFail
        {
            get { return _RemoteXRHWFail; }
            set
            {
                if (object.Equals(value, _RemoteXRHWFail)) return;
                _RemoteXRHWFail = value;
                NotifyPropertyChanged("RemoteXRHWFail");
            }
        }

        [DataMember]
        public int RemotePIUTotal
        {
            get { return _RemotePIUTotal; }
            set
            {
                if (object.Equals(value, _RemotePIUTotal)) return;
                _RemotePIUTotal = value;
                NotifyPropertyChanged("RemotePIUTotal");
            }
        }

        [DataMember]
        public int RemotePIUCommFail
        {
            get { return _RemotePIUCommFail; }
            set
            {
                if (object.Equals(value, _RemotePIUCommFail)) return;
                _RemotePIUCommFail = value;
                NotifyPropertyChanged("RemotePIUCommFail");
            }
        }

        [DataMember]
        public int RemotePIUHWFail
        {
            get { return _RemotePIUHWFail; }
            set
            {
                if (object.Equals(value, _RemotePIUHWFail)) return;
                _RemotePIUHWFail = value;
                NotifyPropertyChanged("RemotePIUHWFail");
            }
        }

        [DataMember]
        public int RemoteMSlaveTotal
        {
            get { return _RemoteMSlaveTotal; }
            set
            {
                if (object.Equals(value, _RemoteMSlaveTotal)) return;
                _RemoteMSlaveTotal = value;
                NotifyPropertyChanged("RemoteMSlaveTotal");
            }
        }

        [DataMember]
        public int RemoteMSlaveCommFail
        {
            get { return _RemoteMSlaveCommFail; }
            set
            {
                if (object.Equals(value, _RemoteMSlaveCommFail)) return;
                _RemoteMSlaveCommFail = value;
                NotifyPropertyChanged("RemoteMSlaveCommFail");
            }
        }

        [DataMember]
        public int RemoteMSlaveHWFail
        {
            get { return _RemoteMSlaveHWFail; }
            set
            {
                if (object.Equals(value, _RemoteMSlaveHWFail)) return;
                _RemoteMSlaveHWFail = value;
                NotifyPropertyChanged("RemoteMSlaveHWFail");
            }
        }

        [DataMember]
        public int RemoteScorpioTotal
        {
            get { return _RemoteScorpioTotal; }
            set
            {
                if (object.Equals(value, _RemoteScorpioTotal)) return;
                _RemoteScorpioTotal = value;
                NotifyPropertyChanged("RemoteScorpioTotal");
            }
        }

        [DataMember]
        public int RemoteScorpioCommFail
        {
            get { return _RemoteScorpioCommFail; }
            set
            {
                if (object.Equals(value, _RemoteScorpioCommFail)) return;
                _RemoteScorpioCommFail = value;
                NotifyPropertyChanged("RemoteScorpioCommFail");
            }
        }

        [DataMember]
        public int RemoteScorpioHWFail
        {
            get { return _RemoteScorpioHWFail; }
            set
            {
                if (object.Equals(value, _RemoteScorpioHWFail)) return;
                _RemoteScorpioHWFail = value;
                NotifyPropertyChanged("RemoteScorpioHWFail");
            }
        }

        /// <summary>
        /// The SCComm counters follow the remote-model three-field pattern.
        /// </summary>
        [DataMember]
        public int SCCommTotal
        {
            get { return _SCCommTotal; }
            set
            {
                if (object.Equals(value, _SCCommTotal)) return;
                _SCCommTotal = value;
                NotifyPropertyChanged("SCCommTotal");
            }
        }

        [DataMember]
        public int SCCommCommFail
        {
            get { return _SCCommCommFail; }
            set
            {
                if (object.Equals(value, _SCCommCommFail)) return;
                _SCCommCommFail = value;
                NotifyPropertyChanged("SCCommCommFail");
            }
        }

        [DataMember]
        public int SCCommHWFail
        {
            get { return _SCCommHWFail; }
            set
            {
                if (object.Equals(value, _SCCommHWFail)) return;
                _SCCommHWFail = value;
                NotifyPropertyChanged("SCCommHWFail");
            }
        }

        /// <summary>
        /// The SrcDec counters are separate from the SrcDecAdapter counters that follow, and
        /// neither group is derived from the other.
        /// </summary>
        [DataMember]
        public int SrcDecTotal
        {
            get { return _SrcDecTotal; }
            set
            {
                if (object.Equals(value, _SrcDecTotal)) return;
                _SrcDecTotal = value;
                NotifyPropertyChanged("SrcDecTotal");
            }
        }

        [DataMember]
        public int SrcDecCommFail
        {
            get { return _SrcDecCommFail; }
            set
            {
                if (object.Equals(value, _SrcDecCommFail)) return;
                _SrcDecCommFail = value;
                NotifyPropertyChanged("SrcDecCommFail");
            }
        }

        [DataMember]
        public int SrcDecHWFail
        {
            get { return _SrcDecHWFail; }
            set
            {
                if (object.Equals(value, _SrcDecHWFail)) return;
                _SrcDecHWFail = value;
                NotifyPropertyChanged("SrcDecHWFail");
            }
        }

        [DataMember]
        public int SrcDecAdapterTotal
        {
            get { return _SrcDecAdapterTotal; }
            set
            {
                if (object.Equals(value, _SrcDecAdapterTotal)) return;
                _SrcDecAdapterTotal = value;
                NotifyPropertyChanged("SrcDecAdapterTotal");
            }
        }

        [DataMember]
        public int SrcDecAdapterCommFail
        {
            get { return _SrcDecAdapterCommFail; }
            set
            {
                if (object.Equals(value, _SrcDecAdapterCommFail)) return;
                _SrcDecAdapterCommFail = value;
                NotifyPropertyChanged("SrcDecAdapterCommFail");
            }
        }

        [DataMember]
        public int SrcDecAdapterHWFail
        {
            get { return _SrcDecAdapterHWFail; }
            set
            {
                if (object.Equals(value, _SrcDecAdapterHWFail)) return;
                _SrcDecAdapterHWFail = value;
                NotifyPropertyChanged("SrcDecAdapterHWFail");
            }
        }

        [DataMember]
        public double AccYear
        {
            get { return _AccYear; }
            set
            {
                // For doubles, object.Equals uses Double.Equals. That treats NaN as equal to NaN
                // and 0.0 as equal to -0.0. Assigning NaN over NaN is dropped, and -0.0 over 0.0
                // leaves 0.0 stored with no notification. Values that differ only by rounding,
                // such as 0.1+0.2 against 0.3, compare unequal and do notify.
                if (object.Equals(value, _AccYear)) return;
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
                if (object.Equals(value, _AccMonth)) return;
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
                if (object.Equals(value, _AccWeek)) return;
                _AccWeek = value;
                NotifyPropertyChanged("AccWeek");
            }
        }

        [DataMember]
        public double AccDay
        {
            get { return _AccDay; }
            set
            {
                if (object.Equals(value, _AccDay)) return;
                _AccDay = value;
                NotifyPropertyChanged("AccDay");
            }
        }

        [DataMember]
        public double AccFertYear
        {
            get { return _AccFertYear; }
            set
            {
                // The fert accumulators use the same exact comparison, so each tiny change in a
                // computed amount raises its own notification.
                if (object.Equals(value, _AccFertYear)) return;
                _AccFertYear = value;
                NotifyPropertyChanged("AccFertYear");
            }
        }

        [DataMember]
        public double AccFertMonth
        {
            get { return _AccFertMonth; }
            set
            {
                if (object.Equals(value, _AccFertMonth)) return;
                _AccFertMonth = value;
                NotifyPropertyChanged("AccFertMonth");
            }
        }

        [DataMember]
        public double AccFertWeek
        {
            get { return _AccFertWeek; }
            set
            {
                if (object.Equals(value, _AccFertWeek)) return;
                _AccFertWeek = value;
                NotifyPropertyChanged("AccFertWeek");
            }
        }

        [DataMember]
        public double AccFertDay
        {
            get { return _AccFertDay; }
            set
            {
                if (object.Equals(value, _AccFertDay)) return;
                _AccFertDay = value;
                NotifyPropertyChanged("AccFertDay");
            }
        }

        [DataMember]
        public bool MaxYearAlarmLevelReported
        {
            get { return _MaxYearAlarmLevelReported; }
            set
            {
                // Only a real flip notifies. Setting true over true is dropped, so a listener sees
                // a flag rise once until something sets it back to false.
                if (object.Equals(value, _MaxYearAlarmLevelReported)) return;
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
                if (object.Equals(value, _MaxMonthAlarmLevelReported)) return;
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
                if (object.Equals(value, _MaxWeekAlarmLevelReported)) return;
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
                if (object.Equals(value, _MaxDayAlarmLevelReported)) return;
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
                // The Min flags are guarded the same way and are independent of the matching Max
                // flags.
                if (object.Equals(value, _MinYearAlarmLevelReported)) return;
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
                if (object.Equals(value, _MinMonthAlarmLevelReported)) return;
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
                if (object.Equals(value, _MinWeekAlarmLevelReported)) return;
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
                if (object.Equals(value, _MinDayAlarmLevelReported)) return;
                _MinDayAlarmLevelReported = value;
                NotifyPropertyChanged("MinDayAlarmLevelReported");
            }
        }

        [DataMember]
        public int MetersDayAccAlrm
        {
            get { return _MetersDayAccAlrm; }
            set
            {
                // The alarm-count setters behave like the other int setters: any value is
                // accepted, and a repeat is dropped.
                if (object.Equals(value, _MetersDayAccAlrm)) return;
                _MetersDayAccAlrm = value;
                NotifyPropertyChanged("MetersDayAccAlrm");
            }
        }

        [DataMember]
        public int MetersWeekAccAlrm
        {
            get { return _MetersWeekAccAlrm; }
            set
            {
                if (object.Equals(value, _MetersWeekAccAlrm)) return;
                _MetersWeekAccAlrm = value;
                NotifyPropertyChanged("MetersWeekAccAlrm");
            }
        }

        [DataMember]
        public int MetersMonthAccAlrm
        {
            get { return _MetersMonthAccAlrm; }
            set
            {
                if (object.Equals(value, _MetersMonthAccAlrm)) return;
                _MetersMonthAccAlrm = value;
                NotifyPropertyChanged("MetersMonthAccAlrm");
            }
        }

        [DataMember]
        public int MetersYearAccAlrm
        {
            get { return _MetersYearAccAlrm; }
            set
            {
                if (object.Equals(value, _MetersYearAccAlrm)) return;
                _MetersYearAccAlrm = value;
                NotifyPropertyChanged("MetersYearAccAlrm");
            }
        }

        [DataMember]
        public int MetersFertDayAccAlrm
        {
            get { return _MetersFertDayAccAlrm; }
            set
            {
                // The MetersFert alarm counts are stored apart from the Meters counts above, and
                // nothing here adds them together.
                if (object.Equals(value, _MetersFertDayAccAlrm)) return;
                _MetersFertDayAccAlrm = value;
                NotifyPropertyChanged("MetersFertDayAccAlrm");
            }
        }

        [DataMember]
        public int MetersFertWeekAccAlrm
        {
            get { return _MetersFertWeekAccAlrm; }
            set
            {
                if (object.Equals(value, _MetersFertWeekAccAlrm)) return;
                _MetersFertWeekAccAlrm = value;
                NotifyPropertyChanged("MetersFertWeekAccAlrm");
            }
        }

        [DataMember]
        public int MetersFertMonthAccAlrm
        {
            get { return _MetersFertMonthAccAlrm; }
            set
            {
                if (object.Equals(value, _MetersFertMonthAccAlrm)) return;
                _MetersFertMonthAccAlrm = value;
                NotifyPropertyChanged("MetersFertMonthAccAlrm");
            }
        }

        [DataMember]
        public int MetersFertYearAccAlrm
        {
            get { return _MetersFertYearAccAlrm; }
            set
            {
                if (object.Equals(value, _MetersFertYearAccAlrm)) return;
                _MetersFertYearAccAlrm = value;
                NotifyPropertyChanged("MetersFertYearAccAlrm");
            }
        }

        [DataMember]
        public int VMetersDayAccAlrm
        {
            get { return _VMetersDayAccAlrm; }
            set
            {
                // The VMeters alarm counts complete the three families and follow the same guard
                // and notify pattern.
                if (object.Equals(value, _VMetersDayAccAlrm)) return;
                _VMetersDayAccAlrm = value;
                NotifyPropertyChanged("VMetersDayAccAlrm");
            }
        }

        [DataMember]
        public int VMetersWeekAccAlrm
        {
            get { return _VMetersWeekAccAlrm; }
            set
            {
                if (object.Equals(value, _VMetersWeekAccAlrm)) return;
                _VMetersWeekAccAlrm = value;
                NotifyPropertyChanged("VMetersWeekAccAlrm");
            }
        }

        [DataMember]
        public int VMetersMonthAccAlrm
        {
            get { return _VMetersMonthAccAlrm; }
            set
            {
                if (object.Equals(value, _VMetersMonthAccAlrm)) return;
                _VMetersMonthAccAlrm = value;
                NotifyPropertyChanged("VMetersMonthAccAlrm");
            }
        }

        [DataMember]
        public int VMetersYearAccAlrm
        {
            get { return _VMetersYearAccAlrm; }
            set
            {
                if (object.Equals(value, _VMetersYearAccAlrm)) return;
                _VMetersYearAccAlrm = value;
                NotifyPropertyChanged("VMetersYearAccAlrm");
            }
        }

        /// <summary>
        /// A private auto-property that both serializers carry. It is the only identity Equals
        /// looks at, and it stays Guid.Empty until a serializer or a member of this type assigns
        /// it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// As an explicit interface implementation, this is reached only through an
        /// IEquatable&lt;SubSystemSummary&gt; reference, for example by
        /// EqualityComparer&lt;SubSystemSummary&gt;.Default inside generic collections. A direct
        /// call to Equals on a SubSystemSummary variable binds to Equals(object) instead.
        /// </summary>
        bool IEquatable<SubSystemSummary>.Equals(SubSystemSummary other)
        {
            // When an identifier is set, it alone decides the result. Two instances with the same
            // Guid compare equal even if every count differs, and different Guids compare unequal
            // even when all figures match.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // With an empty identifier, the call goes to the virtual Equals(object), so the result
            // is whatever that resolves to for this type. Where no override exists, that is
            // reference equality.
            return Equals((object)other);
        }
    }
}
