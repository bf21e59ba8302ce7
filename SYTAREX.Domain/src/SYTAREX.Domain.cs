/*
 * Holds a name, a description, an image and a long series of paired integer bounds, each pair
 * written as X_Min and X_Max, plus a Guid that decides equality. Every public property follows one
 * pattern: a private backing field, a getter that returns it, and a setter that returns early when
 * the new value equals the stored one and otherwise stores it and calls NotifyPropertyChanged with
 * the property's own name. No property computes anything from another, so properties can be set in
 * any order. Attributes expose the same data to Json.NET, to the data contract serializer and to
 * binary serialization, with reference tracking on for the first two. A small rack type beside it
 * has only a parameterless constructor.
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
    /// Declares no fields, properties or methods, so an instance carries no data and only its type
    /// can be relied on.
    /// </summary>
    public class FieldUnitRackType
    {
        /// <summary>
        /// No other constructor is declared, so this one behaves like the default constructor and
        /// does nothing.
        /// </summary>
        public FieldUnitRackType() { }
    }

    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public partial class FieldUnitType : ModelBase<FieldUnitType>, IEquatable<FieldUnitType>, ITrackable, IValidatedModel
    {
        /// <summary>
        /// Reads through the Id getter rather than the field, so it returns the same value a
        /// binding sees, which is 0 for an instance whose Id was never set.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Backing field for Id, 0 until written. Binary serialization under the Serializable
        /// attribute writes fields like this one. The reference flags on the class make Json.NET
        /// write $id and $ref markers and make the data contract serializer keep shared references.
        /// As a result, one instance reached twice in a graph is written once and restored as a
        /// single object.
        /// </summary>
        private int _Id;
        /// <summary>
        /// The class carries DataContract, so the data contract serializer includes only members
        /// marked DataMember. Any new property meant to be serialized needs this attribute too, or
        /// it will be silently left out.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // object.Equals boxes both ints and compares them by value. Assigning the current
                // Id again, for example 7 over 7, returns here without raising a change event.
                // Only a different value is stored and notified.
                if (object.Equals(value, _Id)) return;
                _Id = value;
                // The string passed must match the property name exactly, because listeners
                // identify the changed property by this text. If the property is renamed and the
                // string is not, listeners wait for a name that is never raised.
                this.NotifyPropertyChanged("Id");
            }
        }

        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // For strings object.Equals compares contents, so a different string instance with
                // the same text counts as unchanged. Null over null also returns early, while null
                // over any text, or text over null, counts as a change and notifies.
                if (object.Equals(value, _Name)) return;
                _Name = value;
                // The field is written before this call, so any code run from the notification
                // reads the new value through the getter.
                this.NotifyPropertyChanged("Name");
            }
        }

        private string _Description;
        /// <summary>
        /// Each DataMember uses the property name as its element name, inside the namespace given
        /// on the class's DataContract. Renaming a property or changing that namespace therefore
        /// changes what the data contract serializer writes and what it expects when reading.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                // Uses the same text comparison as Name, so equal text from another instance makes
                // the setter a no-op.
                if (object.Equals(value, _Description)) return;
                _Description = value;
                this.NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// First of many Min/Max pairs. Each bound has its own field and setter, and no code in the
        /// class compares a Min with its Max. A pair can therefore hold Min above Max, and any
        /// ordering check has to happen where the values are used.
        /// </summary>
        private int _AreaRange_Min;
        [DataMember]
        public int AreaRange_Min
        {
            get { return _AreaRange_Min; }
            set
            {
                // Worked case: with the field at 0, setting 5 stores 5 and raises one notification
                // named AreaRange_Min. Setting 5 a second time returns here with no event.
                if (object.Equals(value, _AreaRange_Min)) return;
                _AreaRange_Min = value;
                this.NotifyPropertyChanged("AreaRange_Min");
            }
        }

        /// <summary>
        /// Updating both ends of one pair takes two separate setter calls and raises two
        /// notifications, one per property name, in the order the caller makes them.
        /// </summary>
        private int _AreaRange_Max;
        [DataMember]
        public int AreaRange_Max
        {
            get { return _AreaRange_Max; }
            set
            {
                if (object.Equals(value, _AreaRange_Max)) return;
                _AreaRange_Max = value;
                this.NotifyPropertyChanged("AreaRange_Max");
            }
        }

        private int _AddressRange_Min;
        [DataMember]
        public int AddressRange_Min
        {
            get { return _AddressRange_Min; }
            set
            {
                if (object.Equals(value, _AddressRange_Min)) return;
                _AddressRange_Min = value;
                this.NotifyPropertyChanged("AddressRange_Min");
            }
        }

        private int _AddressRange_Max;
        [DataMember]
        public int AddressRange_Max
        {
            get { return _AddressRange_Max; }
            set
            {
                if (object.Equals(value, _AddressRange_Max)) return;
                _AddressRange_Max = value;
                this.NotifyPropertyChanged("AddressRange_Max");
            }
        }

        private int _InputRange_Min;
        [DataMember]
        public int InputRange_Min
        {
            get { return _InputRange_Min; }
            set
            {
                // Negative values pass through unchanged, since the setter accepts the whole int
                // range.
                if (object.Equals(value, _InputRange_Min)) return;
                _InputRange_Min = value;
                this.NotifyPropertyChanged("InputRange_Min");
            }
        }

        /// <summary>
        /// Every bound starts at 0. A pair reading Min 0 and Max 0 therefore looks the same whether
        /// it was set to zero or never set at all.
        /// </summary>
        private int _InputRange_Max;
        [DataMember]
        public int InputRange_Max
        {
            get { return _InputRange_Max; }
            set
            {
                if (object.Equals(value, _InputRange_Max)) return;
                _InputRange_Max = value;
                this.NotifyPropertyChanged("InputRange_Max");
            }
        }

        private int _OutputRange_Min;
        [DataMember]
        public int OutputRange_Min
        {
            get { return _OutputRange_Min; }
            set
            {
                if (object.Equals(value, _OutputRange_Min)) return;
                _OutputRange_Min = value;
                this.NotifyPropertyChanged("OutputRange_Min");
            }
        }

        private int _OutputRange_Max;
        [DataMember]
        public int OutputRange_Max
        {
            get { return _OutputRange_Max; }
            set
            {
                if (object.Equals(value, _OutputRange_Max)) return;
                _OutputRange_Max = value;
                this.NotifyPropertyChanged("OutputRange_Max");
            }
        }

        private int _InternalConditionRange_Min;
        [DataMember]
        public int InternalConditionRange_Min
        {
            get { return _InternalConditionRange_Min; }
            set
            {
                if (object.Equals(value, _InternalConditionRange_Min)) return;
                _InternalConditionRange_Min = value;
                this.NotifyPropertyChanged("InternalConditionRange_Min");
            }
        }

        private int _InternalConditionRange_Max;
        [DataMember]
        public int InternalConditionRange_Max
        {
            get { return _InternalConditionRange_Max; }
            set
            {
                if (object.Equals(value, _InternalConditionRange_Max)) return;
                _InternalConditionRange_Max = value;
                this.NotifyPropertyChanged("InternalConditionRange_Max");
            }
        }

        private int _ExternalConditionRange_Min;
        [DataMember]
        public int ExternalConditionRange_Min
        {
            get { return _ExternalConditionRange_Min; }
            set
            {
                if (object.Equals(value, _ExternalConditionRange_Min)) return;
                _ExternalConditionRange_Min = value;
                this.NotifyPropertyChanged("ExternalConditionRange_Min");
            }
        }

        private int _ExternalConditionRange_Max;
        [DataMember]
        public int ExternalConditionRange_Max
        {
            get { return _ExternalConditionRange_Max; }
            set
            {
                if (object.Equals(value, _ExternalConditionRange_Max)) return;
                _ExternalConditionRange_Max = value;
                this.NotifyPropertyChanged("ExternalConditionRange_Max");
            }
        }

        private int _LogicalConditionRange_Min;
        [DataMember]
        public int LogicalConditionRange_Min
        {
            get { return _LogicalConditionRange_Min; }
            set
            {
                if (object.Equals(value, _LogicalConditionRange_Min)) return;
                _LogicalConditionRange_Min = value;
                this.NotifyPropertyChanged("LogicalConditionRange_Min");
            }
        }

        private int _LogicalConditionRange_Max;
        [DataMember]
        public int LogicalConditionRange_Max
        {
            get { return _LogicalConditionRange_Max; }
            set
            {
                if (object.Equals(value, _LogicalConditionRange_Max)) return;
                _LogicalConditionRange_Max = value;
                this.NotifyPropertyChanged("LogicalConditionRange_Max");
            }
        }

        private int _CropRange_Min;
        [DataMember]
        public int CropRange_Min
        {
            get { return _CropRange_Min; }
            set
            {
                if (object.Equals(value, _CropRange_Min)) return;
                _CropRange_Min = value;
                this.NotifyPropertyChanged("CropRange_Min");
            }
        }

        private int _CropRange_Max;
        [DataMember]
        public int CropRange_Max
        {
            get { return _CropRange_Max; }
            set
            {
                if (object.Equals(value, _CropRange_Max)) return;
                _CropRange_Max = value;
                this.NotifyPropertyChanged("CropRange_Max");
            }
        }

        private int _LineRange_Min;
        [DataMember]
        public int LineRange_Min
        {
            get { return _LineRange_Min; }
            set
            {
                if (object.Equals(value, _LineRange_Min)) return;
                _LineRange_Min = value;
                this.NotifyPropertyChanged("LineRange_Min");
            }
        }

        private int _LineRange_Max;
        [DataMember]
        public int LineRange_Max
        {
            get { return _LineRange_Max; }
            set
            {
                if (object.Equals(value, _LineRange_Max)) return;
                _LineRange_Max = value;
                this.NotifyPropertyChanged("LineRange_Max");
            }
        }

        private int _SlotRange_Min;
        [DataMember]
        public int SlotRange_Min
        {
            get { return _SlotRange_Min; }
            set
            {
                if (object.Equals(value, _SlotRange_Min)) return;
                _SlotRange_Min = value;
                this.NotifyPropertyChanged("SlotRange_Min");
            }
        }

        private int _SlotRange_Max;
        [DataMember]
        public int SlotRange_Max
        {
            get { return _SlotRange_Max; }
            set
            {
                if (object.Equals(value, _SlotRange_Max)) return;
                _SlotRange_Max = value;
                this.NotifyPropertyChanged("SlotRange_Max");
            }
        }

        private int _SlotExpansionRange_Min;
        [DataMember]
        public int SlotExpansionRange_Min
        {
            get { return _SlotExpansionRange_Min; }
            set
            {
                if (object.Equals(value, _SlotExpansionRange_Min)) return;
                _SlotExpansionRange_Min = value;
                this.NotifyPropertyChanged("SlotExpansionRange_Min");
            }
        }

        private int _SlotExpansionRange_Max;
        [DataMember]
        public int SlotExpansionRange_Max
        {
            get { return _SlotExpansionRange_Max; }
            set
            {
                if (object.Equals(value, _SlotExpansionRange_Max)) return;
                _SlotExpansionRange_Max = value;
                this.NotifyPropertyChanged("SlotExpansionRange_Max");
            }
        }

        private int _ProgramRange_Min;
        [DataMember]
        public int ProgramRange_Min
        {
            get { return _ProgramRange_Min; }
            set
            {
                if (object.Equals(value, _ProgramRange_Min)) return;
                _ProgramRange_Min = value;
                this.NotifyPropertyChanged("ProgramRange_Min");
            }
        }

        private int _ProgramRange_Max;
        [DataMember]
        public int ProgramRange_Max
        {
            get { return _ProgramRange_Max; }
            set
            {
                if (object.Equals(value, _ProgramRange_Max)) return;
                _ProgramRange_Max = value;
                this.NotifyPropertyChanged("ProgramRange_Max");
            }
        }

        private int _SlaveRange_Min;
        [DataMember]
        public int SlaveRange_Min
        {
            get { return _SlaveRange_Min; }
            set
            {
                if (object.Equals(value, _SlaveRange_Min)) return;
                _SlaveRange_Min = value;
                this.NotifyPropertyChanged("SlaveRange_Min");
            }
        }

        private int _SlaveRange_Max;
        [DataMember]
        public int SlaveRange_Max
        {
            get { return _SlaveRange_Max; }
            set
            {
                if (object.Equals(value, _SlaveRange_Max)) return;
                _SlaveRange_Max = value;
                this.NotifyPropertyChanged("SlaveRange_Max");
            }
        }

        private int _ImpactRange_Min;
        [DataMember]
        public int ImpactRange_Min
        {
            get { return _ImpactRange_Min; }
            set
            {
                if (object.Equals(value, _ImpactRange_Min)) return;
                _ImpactRange_Min = value;
                this.NotifyPropertyChanged("ImpactRange_Min");
            }
        }

        private int _ImpactRange_Max;
        [DataMember]
        public int ImpactRange_Max
        {
            get { return _ImpactRange_Max; }
            set
            {
                if (object.Equals(value, _ImpactRange_Max)) return;
                _ImpactRange_Max = value;
                this.NotifyPropertyChanged("ImpactRange_Max");
            }
        }

        private int _MeterRange_Min;
        [DataMember]
        public int MeterRange_Min
        {
            get { return _MeterRange_Min; }
            set
            {
                if (object.Equals(value, _MeterRange_Min)) return;
                _MeterRange_Min = value;
                this.NotifyPropertyChanged("MeterRange_Min");
            }
        }

        private int _MeterRange_Max;
        [DataMember]
        public int MeterRange_Max
        {
            get { return _MeterRange_Max; }
            set
            {
                if (object.Equals(value, _MeterRange_Max)) return;
                _MeterRange_Max = value;
                this.NotifyPropertyChanged("MeterRange_Max");
            }
        }

        private int _FertPumpRange_Min;
        [DataMember]
        public int FertPumpRange_Min
        {
            get { return _FertPumpRange_Min; }
            set
            {
                if (object.Equals(value, _FertPumpRange_Min)) return;
                _FertPumpRange_Min = value;
                this.NotifyPropertyChanged("FertPumpRange_Min");
            }
        }

        private int _FertPumpRange_Max;
        [DataMember]
        public int FertPumpRange_Max
        {
            get { return _FertPumpRange_Max; }
            set
            {
                if (object.Equals(value, _FertPumpRange_Max)) return;
                _FertPumpRange_Max = value;
                this.NotifyPropertyChanged("FertPumpRange_Max");
            }
        }

        private int _FertFarmRange_Min;
        [DataMember]
        public int FertFarmRange_Min
        {
            get { return _FertFarmRange_Min; }
            set
            {
                if (object.Equals(value, _FertFarmRange_Min)) return;
                _FertFarmRange_Min = value;
                this.NotifyPropertyChanged("FertFarmRange_Min");
            }
        }

        private int _FertFarmRange_Max;
        [DataMember]
        public int FertFarmRange_Max
        {
            get { return _FertFarmRange_Max; }
            set
            {
                if (object.Equals(value, _FertFarmRange_Max)) return;
                _FertFarmRange_Max = value;
                this.NotifyPropertyChanged("FertFarmRange_Max");
            }
        }

        private int _FilterProgramRange_Min;
        [DataMember]
        public int FilterProgramRange_Min
        {
            get { return _FilterProgramRange_Min; }
            set
            {
                if (object.Equals(value, _FilterProgramRange_Min)) return;
                _FilterProgramRange_Min = value;
                this.NotifyPropertyChanged("FilterProgramRange_Min");
            }
        }

        private int _FilterProgramRange_Max;
        [DataMember]
        public int FilterProgramRange_Max
        {
            get { return _FilterProgramRange_Max; }
            set
            {
                if (object.Equals(value, _FilterProgramRange_Max)) return;
                _FilterProgramRange_Max = value;
                this.NotifyPropertyChanged("FilterProgramRange_Max");
            }
        }

        private int _FilterValveRange_Min;
        [DataMember]
        public int FilterValveRange_Min
        {
            get { return _FilterValveRange_Min; }
            set
            {
                if (object.Equals(value, _FilterValveRange_Min)) return;
                _FilterValveRange_Min = value;
                this.NotifyPropertyChanged("FilterValveRange_Min");
            }
        }

        private int _FilterValveRange_Max;
        [DataMember]
        public int FilterValveRange_Max
        {
            get { return _FilterValveRange_Max; }
            set
            {
                if (object.Equals(value, _FilterValveRange_Max)) return;
                _FilterValveRange_Max = value;
                this.NotifyPropertyChanged("FilterValveRange_Max");
            }
        }

        private int _GroupRange_Min;
        [DataMember]
        public int GroupRange_Min
        {
            get { return _GroupRange_Min; }
            set
            {
                if (object.Equals(value, _GroupRange_Min)) return;
                _GroupRange_Min = value;
                this.NotifyPropertyChanged("GroupRange_Min");
            }
        }

        private int _GroupRange_Max;
        [DataMember]
        public int GroupRange_Max
        {
            get { return _GroupRange_Max; }
            set
            {
                if (object.Equals(value, _GroupRange_Max)) return;
                _GroupRange_Max = value;
                this.NotifyPropertyChanged("GroupRange_Max");
            }
        }

        private int _AIRange_Min;
        [DataMember]
        public int AIRange_Min
        {
            get { return _AIRange_Min; }
            set
            {
                if (object.Equals(value, _AIRange_Min)) return;
                _AIRange_Min = value;
                this.NotifyPropertyChanged("AIRange_Min");
            }
        }

        private int _AIRange_Max;
        [DataMember]
        public int AIRange_Max
        {
            get { return _AIRange_Max; }
            set
            {
                if (object.Equals(value, _AIRange_Max)) return;
                _AIRange_Max = value;
                this.NotifyPropertyChanged("AIRange_Max");
            }
        }

        private int _AORange_Min;
        [DataMember]
        public int AORange_Min
        {
            get { return _AORange_Min; }
            set
            {
                if (object.Equals(value, _AORange_Min)) return;
                _AORange_Min = value;
                this.NotifyPropertyChanged("AORange_Min");
            }
        }

        private int _AORange_Max;
        [DataMember]
        public int AORange_Max
        {
            get { return _AORange_Max; }
            set
            {
                if (object.Equals(value, _AORange_Max)) return;
                _AORange_Max = value;
                this.NotifyPropertyChanged("AORange_Max");
            }
        }

        private int _VirtualAIRange_Min;
        [DataMember]
        public int VirtualAIRange_Min
        {
            get { return _VirtualAIRange_Min; }
            set
            {
                if (object.Equals(value, _VirtualAIRange_Min)) return;
                _VirtualAIRange_Min = value;
                this.NotifyPropertyChanged("VirtualAIRange_Min");
            }
        }

        private int _VirtualAIRange_Max;
        [DataMember]
        public int VirtualAIRange_Max
        {
            get { return _VirtualAIRange_Max; }
            set
            {
                if (object.Equals(value, _VirtualAIRange_Max)) return;
                _VirtualAIRange_Max = value;
                this.NotifyPropertyChanged("VirtualAIRange_Max");
            }
        }

        private int _VirtualCounterInOutRange_Min;
        [DataMember]
        public int VirtualCounterInOutRange_Min
        {
            get { return _VirtualCounterInOutRange_Min; }
            set
            {
                if (object.Equals(value, _VirtualCounterInOutRange_Min)) return;
                _VirtualCounterInOutRange_Min = value;
                this.NotifyPropertyChanged("VirtualCounterInOutRange_Min");
            }
        }

        private int _VirtualCounterInOutRange_Max;
        [DataMember]
        public int VirtualCounterInOutRange_Max
        {
            get { return _VirtualCounterInOutRange_Max; }
            set
            {
                if (object.Equals(value, _VirtualCounterInOutRange_Max)) return;
                _VirtualCounterInOutRange_Max = value;
                this.NotifyPropertyChanged("VirtualCounterInOutRange_Max");
            }
        }

        private int _VirtualCounterRange_Min;
        [DataMember]
        public int VirtualCounterRange_Min
        {
            get { return _VirtualCounterRange_Min; }
            set
            {
                if (object.Equals(value, _VirtualCounterRange_Min)) return;
                _VirtualCounterRange_Min = value;
                this.NotifyPropertyChanged("VirtualCounterRange_Min");
            }
        }

        private int _VirtualCounterRange_Max;
        [DataMember]
        public int VirtualCounterRange_Max
        {
            get { return _VirtualCounterRange_Max; }
            set
            {
                if (object.Equals(value, _VirtualCounterRange_Max)) return;
                _VirtualCounterRange_Max = value;
                this.NotifyPropertyChanged("VirtualCounterRange_Max");
            }
        }

        private int _FertValveRange_Min;
        [DataMember]
        public int FertValveRange_Min
        {
            get { return _FertValveRange_Min; }
            set
            {
                if (object.Equals(value, _FertValveRange_Min)) return;
                _FertValveRange_Min = value;
                this.NotifyPropertyChanged("FertValveRange_Min");
            }
        }

        private int _FertValveRange_Max;
        [DataMember]
        public int FertValveRange_Max
        {
            get { return _FertValveRange_Max; }
            set
            {
                if (object.Equals(value, _FertValveRange_Max)) return;
                _FertValveRange_Max = value;
                this.NotifyPropertyChanged("FertValveRange_Max");
            }
        }

        private int _ReportMeterRange_Min;
        [DataMember]
        public int ReportMeterRange_Min
        {
            get { return _ReportMeterRange_Min; }
            set
            {
                if (object.Equals(value, _ReportMeterRange_Min)) return;
                _ReportMeterRange_Min = value;
                this.NotifyPropertyChanged("ReportMeterRange_Min");
            }
        }

        private int _ReportMeterRange_Max;
        [DataMember]
        public int ReportMeterRange_Max
        {
            get { return _ReportMeterRange_Max; }
            set
            {
                if (object.Equals(value, _ReportMeterRange_Max)) return;
                _ReportMeterRange_Max = value;
                this.NotifyPropertyChanged("ReportMeterRange_Max");
            }
        }

        /// <summary>
        /// Unlike the int fields, this holds an array whose contents can change without passing
        /// through the setter.
        /// </summary>
        private byte[] _Image;
        [DataMember]
        public byte[] Image
        {
            get { return _Image; }
            set
            {
                // For arrays object.Equals compares references, not contents. Assigning a new
                // array with the same bytes as the current one still stores it and notifies.
                // Changing bytes inside the current array never reaches this setter, so no event
                // is raised for that change.
                if (object.Equals(value, _Image)) return;
                _Image = value;
                this.NotifyPropertyChanged("Image");
            }
        }

        /// <summary>
        /// This pair is declared after Image. The data contract serializer orders members
        /// alphabetically when no Order is given, so declaration order in the class does not decide
        /// element order in its output.
        /// </summary>
        private int _VirtualAIInOutRange_Min;
        [DataMember]
        public int VirtualAIInOutRange_Min
        {
            get { return _VirtualAIInOutRange_Min; }
            set
            {
                if (object.Equals(value, _VirtualAIInOutRange_Min)) return;
                _VirtualAIInOutRange_Min = value;
                this.NotifyPropertyChanged("VirtualAIInOutRange_Min");
            }
        }

        private int _VirtualAIInOutRange_Max;
        [DataMember]
        public int VirtualAIInOutRange_Max
        {
            get { return _VirtualAIInOutRange_Max; }
            set
            {
                if (object.Equals(value, _VirtualAIInOutRange_Max)) return;
                _VirtualAIInOutRange_Max = value;
                this.NotifyPropertyChanged("VirtualAIInOutRange_Max");
            }
        }

        /// <summary>
        /// SlotType is a single int, not a Min/Max pair, and runs the same compare, store and
        /// notify steps on its own.
        /// </summary>
        private int _SlotType;
        [DataMember]
        public int SlotType
        {
            get { return _SlotType; }
            set
            {
                if (object.Equals(value, _SlotType)) return;
                _SlotType = value;
                this.NotifyPropertyChanged("SlotType");
            }
        }

        private int _ProgramValveRange_Min;
        [DataMember]
        public int ProgramValveRange_Min
        {
            get { return _ProgramValveRange_Min; }
            set
            {
                if (object.Equals(value, _ProgramValveRange_Min)) return;
                _ProgramValveRange_Min = value;
                this.NotifyPropertyChanged("ProgramValveRange_Min");
            }
        }

        private int _ProgramValveRange_Max;
        [DataMember]
        public int ProgramValveRange_Max
        {
            get { return _ProgramValveRange_Max; }
            set
            {
                if (object.Equals(value, _ProgramValveRange_Max)) return;
                _ProgramValveRange_Max = value;
                this.NotifyPropertyChanged("ProgramValveRange_Max");
            }
        }

        private int _ProgramFertRange_Min;
        [DataMember]
        public int ProgramFertRange_Min
        {
            get { return _ProgramFertRange_Min; }
            set
            {
                if (object.Equals(value, _ProgramFertRange_Min)) return;
                _ProgramFertRange_Min = value;
                this.NotifyPropertyChanged("ProgramFertRange_Min");
            }
        }

        private int _ProgramFertRange_Max;
        [DataMember]
        public int ProgramFertRange_Max
        {
            get { return _ProgramFertRange_Max; }
            set
            {
                if (object.Equals(value, _ProgramFertRange_Max)) return;
                _ProgramFertRange_Max = value;
                this.NotifyPropertyChanged("ProgramFertRange_Max");
            }
        }

        private int _SrcDecRange_Min;
        [DataMember]
        public int SrcDecRange_Min
        {
            get { return _SrcDecRange_Min; }
            set
            {
                if (object.Equals(value, _SrcDecRange_Min)) return;
                _SrcDecRange_Min = value;
                this.NotifyPropertyChanged("SrcDecRange_Min");
            }
        }

        private int _SrcDecRange_Max;
        [DataMember]
        public int SrcDecRange_Max
        {
            get { return _SrcDecRange_Max; }
            set
            {
                if (object.Equals(value, _SrcDecRange_Max)) return;
                _SrcDecRange_Max = value;
                this.NotifyPropertyChanged("SrcDecRange_Max");
            }
        }

        private int _SrcDecAdapterRange_Min;
        [DataMember]
        public int SrcDecAdapterRange_Min
        {
            get { return _SrcDecAdapterRange_Min; }
            set
            {
                if (object.Equals(value, _SrcDecAdapterRange_Min)) return;
                _SrcDecAdapterRange_Min = value;
                this.NotifyPropertyChanged("SrcDecAdapterRange_Min");
            }
        }

        private int _SrcDecAdapterRange_Max;
        [DataMember]
        public int SrcDecAdapterRange_Max
        {
            get { return _SrcDecAdapterRange_Max; }
            set
            {
                if (object.Equals(value, _SrcDecAdapterRange_Max)) return;
                _SrcDecAdapterRange_Max = value;
                this.NotifyPropertyChanged("SrcDecAdapterRange_Max");
            }
        }

        /// <summary>
        /// Private Guid field opted into serialization by these attributes. JsonProperty makes
        /// Json.NET include a non-public member, and DataMember does the same for the data contract
        /// serializer. Serializable also carries it through binary serialization. It therefore
        /// round-trips even though no public member exposes it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Private auto-property that the equality method reads as the instance's identity. It is
        /// private, so it is written only inside this type or by a serializer that honours these
        /// attributes. A newly constructed object holds Guid.Empty here.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Explicit interface implementation. It runs only through an
        /// IEquatable&lt;FieldUnitType&gt; reference, for example from
        /// EqualityComparer&lt;FieldUnitType&gt;.Default as used by generic collections, and not
        /// from a plain call to Equals on the class.
        /// </summary>
        bool IEquatable<FieldUnitType>.Equals(FieldUnitType other)
        {
            // If this object's identifier is not Guid.Empty, two objects are equal exactly when
            // their Guids match, whatever else they hold. For example, two copies sharing one Guid
            // but with different Name values compare equal. If this object's identifier is
            // Guid.Empty, the call falls back to this.Equals(other), which binds to another Equals
            // overload rather than this explicit member, so it does not recurse. The first branch
            // dereferences other directly, so other must not be null there.
            return EntityIdentifier != default(Guid) ? EntityIdentifier == other.EntityIdentifier : this.Equals(other);
        }

        /// <summary>
        /// Leaves every int at 0, Name, Description and Image null, and EntityIdentifier at
        /// Guid.Empty. Equality therefore takes the fallback branch until something writes an
        /// identifier.
        /// </summary>
        public FieldUnitType() { }
    }
}
