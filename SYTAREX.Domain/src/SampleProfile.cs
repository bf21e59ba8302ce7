/*
 * Holds one sample profile as a change-tracked entity: a name and description, an int setting for
 * each element kind with a nullable last-sample time beside most of them, and an AutoInsert flag.
 * Every setter compares the incoming value with its backing field, stores it only when it differs,
 * and then raises a notice under the property's own name. Both Json.NET and the data-contract
 * serializer carry the public members and the private identifier, and shared instances are written
 * once. Equality through IEquatable is decided by that identifier when it is set. Otherwise it
 * falls back to the Equals overload that can be reached by name.
 */
using System;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SYTAREX.Resources;
using static SYTAREX.Common.Utilities;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Shared instances are written once and referenced after that, so graphs keep their identity
    /// across JSON and data-contract transport.
    /// </summary>
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    public class SampleProfile : ModelBase<SampleProfile>, IEquatable<SampleProfile>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Each element kind has an int setting and, for most kinds, a nullable LastSample time.
        /// AutoInsert, PredefinedId and TimeStamp have no time of their own.
        /// </summary>
        private int _Id;
        /// <summary>
        /// _Name and _Description start as null. No setter here turns null into an empty string, so
        /// readers must allow for either.
        /// </summary>
        private string _Name;
        private string _Description;
        /// <summary>
        /// The int settings below accept any int, negative ones included, because no setter here
        /// checks a range.
        /// </summary>
        private int _MainLine;
        private int _Irrigation;
        private int _DigitalInput;
        private int _DigitalOutput;
        private int _Counters;
        private int _Dummy;
        private int _LogicCondition;
        private int _AnalogInput;
        private int _TATI;
        private bool _AutoInsert;
        private int _AnalogOutput;
        private int _VirtualAI;
        private int _FertPump;
        private int _FilterProgram;
        private int _RemoteUnit;
        private int _ReportMeter;
        private int _Accumulation;
        /// <summary>
        /// Each DateTime? stays null until it is first assigned, so an unset time is told apart
        /// from every real time, DateTime.MinValue included.
        /// </summary>
        private DateTime? _AccumulationLastSample;
        private DateTime? _MainLineLastSample;
        private DateTime? _IrrigationLastSample;
        private DateTime? _DigitalInputLastSample;
        private DateTime? _DigitalOutputLastSample;
        private DateTime? _CountersLastSample;
        private DateTime? _DummyLastSample;
        private DateTime? _LogicConditionLastSample;
        private DateTime? _AnalogInputLastSample;
        private DateTime? _TATILastSample;
        private DateTime? _AnalogOutputLastSample;
        private DateTime? _VirtualAILastSample;
        private DateTime? _FertPumpLastSample;
        private DateTime? _FilterProgramLastSample;
        private DateTime? _RemoteUnitLastSample;
        private DateTime? _ReportMeterLastSample;
        private int _PredefinedId;
        /// <summary>
        /// _TimeStamp is a plain int that nothing in this class changes, so its value comes only
        /// from assignment or deserialization.
        /// </summary>
        private int _TimeStamp;
        /// <summary>
        /// Gives the key through a method as well as the Id property.
        /// </summary>
        public int GetId()
        {
            // Reads through the Id property rather than _Id, so any later change to that getter
            // reaches this method too.
            return Id;
        }

        /// <summary>
        /// DataMember sits on the property, not the field, so the data-contract serializer reads
        /// and writes through this getter and setter.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Assigning the current value raises no notice and leaves the tracking state
                // untouched.
                if (Equals(value, _Id)) return;
                // The field is written before the notice is raised, so a handler that reads Id
                // back sees the new value.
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
                // Static object.Equals compares string content and treats two nulls as equal.
                // Setting null over null, or the same text again, raises nothing.
                if (Equals(value, _Name)) return;
                // Strings compare by ordinal content here, so a change of letter case alone, such
                // as "a" to "A", gets past the guard and raises a notice.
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
                // An empty string and null are not equal under this check, so replacing null with
                // empty text stores it and raises a notice.
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [DataMember]
        public int MainLine
        {
            get { return _MainLine; }
            set
            {
                // For an int, Equals boxes both sides and compares their values. With MainLine at
                // 3, assigning 3 returns early, while assigning 4 stores it and raises "MainLine".
                if (Equals(value, _MainLine)) return;
                _MainLine = value;
                NotifyPropertyChanged("MainLine");
            }
        }

        [DataMember]
        public int Irrigation
        {
            get { return _Irrigation; }
            set
            {
                if (Equals(value, _Irrigation)) return;
                _Irrigation = value;
                NotifyPropertyChanged("Irrigation");
            }
        }

        [DataMember]
        public int DigitalInput
        {
            get { return _DigitalInput; }
            set
            {
                if (Equals(value, _DigitalInput)) return;
                _DigitalInput = value;
                // The notice name is a string literal. Renaming the property without changing this
                // literal would send its notices under the old name.
                NotifyPropertyChanged("DigitalInput");
            }
        }

        [DataMember]
        public int DigitalOutput
        {
            get { return _DigitalOutput; }
            set
            {
                if (Equals(value, _DigitalOutput)) return;
                _DigitalOutput = value;
                NotifyPropertyChanged("DigitalOutput");
            }
        }

        [DataMember]
        public int Counters
        {
            get { return _Counters; }
            set
            {
                if (Equals(value, _Counters)) return;
                _Counters = value;
                NotifyPropertyChanged("Counters");
            }
        }

        /// <summary>
        /// Serialized and change-tracked like the other element settings.
        /// </summary>
        [DataMember]
        public int Dummy
        {
            get { return _Dummy; }
            set
            {
                if (Equals(value, _Dummy)) return;
                _Dummy = value;
                NotifyPropertyChanged("Dummy");
            }
        }

        [DataMember]
        public int LogicCondition
        {
            get { return _LogicCondition; }
            set
            {
                if (Equals(value, _LogicCondition)) return;
                // Each setter repeats the same guard, store and notify steps. A new element kind
                // needs a field, a DataMember property of this shape, and, like most kinds here, a
                // matching LastSample property.
                _LogicCondition = value;
                NotifyPropertyChanged("LogicCondition");
            }
        }

        [DataMember]
        public int AnalogInput
        {
            get { return _AnalogInput; }
            set
            {
                if (Equals(value, _AnalogInput)) return;
                _AnalogInput = value;
                NotifyPropertyChanged("AnalogInput");
            }
        }

        [DataMember]
        public int TATI
        {
            get { return _TATI; }
            set
            {
                if (Equals(value, _TATI)) return;
                _TATI = value;
                NotifyPropertyChanged("TATI");
            }
        }

        /// <summary>
        /// A bool, unlike the int settings beside it. Its notices work the same way.
        /// </summary>
        [DataMember]
        public bool AutoInsert
        {
            get { return _AutoInsert; }
            set
            {
                // Booleans compare by value, so only a real flip between false and true gets past
                // the guard.
                if (Equals(value, _AutoInsert)) return;
                _AutoInsert = value;
                NotifyPropertyChanged("AutoInsert");
            }
        }

        [DataMember]
        public int AnalogOutput
        {
            get { return _AnalogOutput; }
            set
            {
                if (Equals(value, _AnalogOutput)) return;
                _AnalogOutput = value;
                NotifyPropertyChanged("AnalogOutput");
            }
        }

        [DataMember]
        public int VirtualAI
        {
            get { return _VirtualAI; }
            set
            {
                if (Equals(value, _VirtualAI)) return;
                _VirtualAI = value;
                NotifyPropertyChanged("VirtualAI");
            }
        }

        [DataMember]
        public int FertPump
        {
            get { return _FertPump; }
            set
            {
                if (Equals(value, _FertPump)) return;
                _FertPump = value;
                NotifyPropertyChanged("FertPump");
            }
        }

        [DataMember]
        public int FilterProgram
        {
            get { return _FilterProgram; }
            set
            {
                if (Equals(value, _FilterProgram)) return;
                _FilterProgram = value;
                NotifyPropertyChanged("FilterProgram");
            }
        }

        [DataMember]
        public int RemoteUnit
        {
            get { return _RemoteUnit; }
            set
            {
                if (Equals(value, _RemoteUnit)) return;
                _RemoteUnit = value;
                NotifyPropertyChanged("RemoteUnit");
            }
        }

        [DataMember]
        public int ReportMeter
        {
            get { return _ReportMeter; }
            set
            {
                if (Equals(value, _ReportMeter)) return;
                _ReportMeter = value;
                NotifyPropertyChanged("ReportMeter");
            }
        }

        [DataMember]
        public int Accumulation
        {
            get { return _Accumulation; }
            set
            {
                // Accumulation and AccumulationLastSample are set independently, so changing the
                // setting leaves its time untouched, and the reverse holds as well.
                if (Equals(value, _Accumulation)) return;
                _Accumulation = value;
                NotifyPropertyChanged("Accumulation");
            }
        }

        /// <summary>
        /// Nullable, so the property can be left without a time. Assigning null while it already
        /// holds null raises no notice.
        /// </summary>
        [DataMember]
        public DateTime? AccumulationLastSample
        {
            get { return _AccumulationLastSample; }
            set
            {
                // Nullable DateTime values are compared by value. Setting the same instant again
                // raises nothing, but a different instant raises a notice.
                if (Equals(value, _AccumulationLastSample)) return;
                // This line runs only when the ticks differ or one side is null. DateTime equality
                // ignores Kind, so assigning the same ticks marked Utc over a stored Local value
                // returns early, and the stored Kind stays.
                _AccumulationLastSample = value;
                NotifyPropertyChanged("AccumulationLastSample");
            }
        }

        [DataMember]
        public DateTime? MainLineLastSample
        {
            get { return _MainLineLastSample; }
            set
            {
                // Moving from null to a time, or from a time back to null, counts as a change.
                // Only null over null and equal ticks return early.
                if (Equals(value, _MainLineLastSample)) return;
                _MainLineLastSample = value;
                NotifyPropertyChanged("MainLineLastSample");
            }
        }

        [DataMember]
        public DateTime? IrrigationLastSample
        {
            get { return _IrrigationLastSample; }
            set
            {
                if (Equals(value, _IrrigationLastSample)) return;
                _IrrigationLastSample = value;
                NotifyPropertyChanged("IrrigationLastSample");
            }
        }

        [DataMember]
        public DateTime? DigitalInputLastSample
        {
            get { return _DigitalInputLastSample; }
            set
            {
                if (Equals(value, _DigitalInputLastSample)) return;
                _DigitalInputLastSample = value;
                NotifyPropertyChanged("DigitalInputLastSample");
            }
        }

        [DataMember]
        public DateTime? DigitalOutputLastSample
        {
            get { return _DigitalOutputLastSample; }
            set
            {
                if (Equals(value, _DigitalOutputLastSample)) return;
                _DigitalOutputLastSample = value;
                NotifyPropertyChanged("DigitalOutputLastSample");
            }
        }

        [DataMember]
        public DateTime? CountersLastSample
        {
            get { return _CountersLastSample; }
            set
            {
                if (Equals(value, _CountersLastSample)) return;
                _CountersLastSample = value;
                NotifyPropertyChanged("CountersLastSample");
            }
        }

        [DataMember]
        public DateTime? DummyLastSample
        {
            get { return _DummyLastSample; }
            set
            {
                if (Equals(value, _DummyLastSample)) return;
                _DummyLastSample = value;
                NotifyPropertyChanged("DummyLastSample");
            }
        }

        [DataMember]
        public DateTime? LogicConditionLastSample
        {
            get { return _LogicConditionLastSample; }
            set
            {
                if (Equals(value, _LogicConditionLastSample)) return;
                _LogicConditionLastSample = value;
                NotifyPropertyChanged("LogicConditionLastSample");
            }
        }

        [DataMember]
        public DateTime? AnalogInputLastSample
        {
            get { return _AnalogInputLastSample; }
            set
            {
                if (Equals(value, _AnalogInputLastSample)) return;
                _AnalogInputLastSample = value;
                NotifyPropertyChanged("AnalogInputLastSample");
            }
        }

        [DataMember]
        public DateTime? TATILastSample
        {
            get { return _TATILastSample; }
            set
            {
                if (Equals(value, _TATILastSample)) return;
                _TATILastSample = value;
                NotifyPropertyChanged("TATILastSample");
            }
        }

        [DataMember]
        public DateTime? AnalogOutputLastSample
        {
            get { return _AnalogOutputLastSample; }
            set
            {
                if (Equals(value, _AnalogOutputLastSample)) return;
                _AnalogOutputLastSample = value;
                NotifyPropertyChanged("AnalogOutputLastSample");
            }
        }

        [DataMember]
        public DateTime? VirtualAILastSample
        {
            get { return _VirtualAILastSample; }
            set
            {
                if (Equals(value, _VirtualAILastSample)) return;
                _VirtualAILastSample = value;
                NotifyPropertyChanged("VirtualAILastSample");
            }
        }

        [DataMember]
        public DateTime? FertPumpLastSample
        {
            get { return _FertPumpLastSample; }
            set
            {
                if (Equals(value, _FertPumpLastSample)) return;
                _FertPumpLastSample = value;
                NotifyPropertyChanged("FertPumpLastSample");
            }
        }

        [DataMember]
        public DateTime? FilterProgramLastSample
        {
            get { return _FilterProgramLastSample; }
            set
            {
                if (Equals(value, _FilterProgramLastSample)) return;
                _FilterProgramLastSample = value;
                NotifyPropertyChanged("FilterProgramLastSample");
            }
        }

        [DataMember]
        public DateTime? RemoteUnitLastSample
        {
            get { return _RemoteUnitLastSample; }
            set
            {
                if (Equals(value, _RemoteUnitLastSample)) return;
                _RemoteUnitLastSample = value;
                NotifyPropertyChanged("RemoteUnitLastSample");
            }
        }

        [DataMember]
        public DateTime? ReportMeterLastSample
        {
            get { return _ReportMeterLastSample; }
            set
            {
                if (Equals(value, _ReportMeterLastSample)) return;
                _ReportMeterLastSample = value;
                NotifyPropertyChanged("ReportMeterLastSample");
            }
        }

        /// <summary>
        /// Serialized and tracked like any other column.
        /// </summary>
        [DataMember]
        public int PredefinedId
        {
            get { return _PredefinedId; }
            set
            {
                if (Equals(value, _PredefinedId)) return;
                _PredefinedId = value;
                NotifyPropertyChanged("PredefinedId");
            }
        }

        /// <summary>
        /// Raises its own change notice, so setting it alone marks the entity as modified.
        /// </summary>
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
        /// Private, but serialized by both formatters, so the identity survives transport.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// A non-default value decides equality in IEquatable below.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// Matching non-empty identifiers make two profiles equal, whatever their other fields
        /// hold. Without an identifier, this falls back to Equals(other).
        /// </summary>
        bool IEquatable<SampleProfile>.Equals(SampleProfile other)
        {
            // Only this instance's identifier is checked here. When it is unset, the other
            // profile's identifier plays no part in the result.
            if (EntityIdentifier != default(Guid))
            {
                // other must not be null on this path, because its EntityIdentifier is read
                // directly. If this profile has an identifier and the other has none, the result
                // is false.
                return EntityIdentifier == other.EntityIdentifier;
            }

            // The explicit interface member cannot be called by its simple name, so this call
            // binds to an Equals overload that takes an object and does not come back into this
            // method.
            return Equals(other);
        }
        /// <summary>
        /// Leaves every field at its default: ints at 0, AutoInsert false, strings and last-sample
        /// times null, and the identifier unset.
        /// </summary>
        public SampleProfile()
        { }
    }
}
