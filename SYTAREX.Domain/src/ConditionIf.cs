/*
 * Holds one serializable 'if' clause that belongs to a parent Condition. It has numeric, date and
 * flag operands plus byte Type and Sign fields, alongside nested enums whose values fit in a byte.
 * Each primitive setter stores a value and raises NotifyPropertyChanged only when the value
 * differs. The Condition setter also rebuilds a one-item tracking collection and copies the
 * parent's Id into ConditionId. Equality prefers a serialized Guid identity and falls back to the
 * object Equals overload when that identity is unset.
 */
using System;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using SYTAREX.Resources;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Reference preservation in both the DataContract and Json.NET contracts writes an object
    /// reached more than once in the graph, such as a shared parent Condition, only once and refers
    /// to it afterwards.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    public class ConditionIf : ModelBase<ConditionIf>, IEquatable<ConditionIf>, ITrackable, IValidatedModel
    {
        public ConditionIf()
        {
            // The two strings spell the Condition and ConditionChangeTracker member names exactly,
            // so renaming either property leaves these registrations out of step with it.
            ParentProperties.Add("Condition");
            ParentProperties.Add("ConditionChangeTracker");
        }

        public int GetId()
        {
            return Id;
        }

        #region Primitive Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }

            set
            {
                // The static object.Equals on the boxed values returns before the store and the
                // notification when nothing changes. Every primitive setter here follows this
                // guard, store, notify order.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

        [DataMember]
        public int IfIndex
        {
            get { return _IfIndex; }

            set
            {
                if (Equals(value, _IfIndex)) return;
                _IfIndex = value;
                NotifyPropertyChanged("IfIndex");
            }
        }
        private int _IfIndex;

        [DataMember]
        public Byte Type
        {
            get { return _Type; }

            set
            {
                if (Equals(value, _Type)) return;
                _Type = value;
                NotifyPropertyChanged("Type");
            }
        }
        private Byte _Type;

        [DataMember]
        public Byte Sign
        {
            get { return _Sign; }

            set
            {
                if (Equals(value, _Sign)) return;
                _Sign = value;
                NotifyPropertyChanged("Sign");
            }
        }
        private Byte _Sign;

        [DataMember]
        public Double Value
        {
            get { return _Value; }

            set
            {
                // Boxed doubles compare with Double.Equals, which treats NaN as equal to NaN and
                // 0.0 as equal to -0.0. Either reassignment is a no-op.
                if (Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
        private Double _Value;

        [DataMember]
        public int EntityId
        {
            get { return _EntityId; }

            set
            {
                if (Equals(value, _EntityId)) return;
                _EntityId = value;
                NotifyPropertyChanged("EntityId");
            }
        }
        private int _EntityId;

        [DataMember]
        public DateTime DateValue
        {
            get { return _DateValue; }

            set
            {
                // DateTime equality compares ticks only. A value that differs from the stored one
                // only in Kind is ignored, and the old Kind stays.
                if (Equals(value, _DateValue)) return;
                _DateValue = value;
                NotifyPropertyChanged("DateValue");
            }
        }
        private DateTime _DateValue;

        [DataMember]
        public int ConditionId
        {
            get { return _ConditionId; }

            set
            {
                if (Equals(value, _ConditionId)) return;
                _ConditionId = value;
                NotifyPropertyChanged("ConditionId");
            }
        }
        private int _ConditionId;

        [DataMember]
        public Double Value2
        {
            get { return _Value2; }

            set
            {
                if (Equals(value, _Value2)) return;
                _Value2 = value;
                NotifyPropertyChanged("Value2");
            }
        }
        private Double _Value2;

        [DataMember]
        public DateTime DateValue2
        {
            get { return _DateValue2; }

            set
            {
                if (Equals(value, _DateValue2)) return;
                _DateValue2 = value;
                NotifyPropertyChanged("DateValue2");
            }
        }
        private DateTime _DateValue2;

        [DataMember]
        public Boolean OrWithPrevious
        {
            get { return _OrWithPrevious; }

            set
            {
                if (Equals(value, _OrWithPrevious)) return;
                _OrWithPrevious = value;
                NotifyPropertyChanged("OrWithPrevious");
            }
        }
        private Boolean _OrWithPrevious;

        [DataMember]
        public int Status
        {
            get { return _Status; }

            set
            {
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }
        private int _Status;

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

        #endregion

        #region Navigation Properties

        [DataMember]
        public Condition Condition
        {
            get { return _Condition; }

            set
            {
                // When the same Condition instance is assigned again, this returns early and skips
                // the tracker rebuild and the ConditionId refresh.
                if (Equals(value, _Condition)) return;
                _Condition = value;
                // The parent is wrapped in a fresh single-item ChangeTrackingCollection, or the
                // tracker becomes null when the parent is removed.
                ConditionChangeTracker = _Condition != null
                        ? new ChangeTrackingCollection<Condition> { _Condition }
                        : null;
                // The notification fires after the tracker rebuild but before the foreign key
                // below. Handlers therefore see the new Condition and tracker but the previous
                // ConditionId. Example: a parent with Id 42 then yields ConditionId 42, while Id
                // 0, a negative Id or null yields 0. The ConditionId setter notifies again only if
                // that number changed.
                NotifyPropertyChanged("Condition");
                // Maintain foreign key
                if (value == null || value.Id <= 0) ConditionId = 0;
                else ConditionId = value.Id;
            }
        }
        private Condition _Condition;

        #endregion

        #region Change Tracking

        /// <summary>
        /// It has neither DataMember nor JsonProperty, so neither serializer writes it. It is null
        /// whenever Condition is null.
        /// </summary>
        private ChangeTrackingCollection<Condition> ConditionChangeTracker { get; set; }

        #endregion

        #region Identity Tracking

        /// <summary>
        /// It is private, yet both serializers write it because of its DataMember and JsonProperty
        /// attributes.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// When EntityIdentifier holds a non-default Guid, two clauses are equal exactly when their
        /// identifiers match, whatever their Id or other fields. Otherwise the call defers to the
        /// object Equals overload. As an explicit implementation it is reached only through an
        /// IEquatable&lt;ConditionIf&gt; reference, as generic collections use through
        /// EqualityComparer&lt;T&gt;.Default.
        /// </summary>
        bool IEquatable<ConditionIf>.Equals(ConditionIf other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            else
                return Equals((object)other);
        }

        #endregion

        /// <summary>
        /// The enum is byte-backed like the Sign field, so a cast between the two loses nothing.
        /// Numbering jumps from 6 to 10.
        /// </summary>
        public enum SignValues : byte
        {
            Smaller = 1,
            SmallOrEqual = 2,
            Equal = 3,
            InRange = 4,
            GreaterOrEqual = 5,
            Greater = 6,
            IS = 10
        }

        /// <summary>
        /// The values run from 103 to 133, which all fit in a byte although the enum is int-backed.
        /// </summary>
        public enum TimeTypes
        {
            StartBeforeSunRise = 103,
            PeriodBeforeSunRise = 104,
            StartAfterSunRise = 105,
            PeriodAfterSunRise = 106,
            AroundSunRise = 107,
            StartBeforeSunSet = 108,
            StartAfterSunSet = 109,
            PeriodBeforeSunSet = 110,
            PeriodAfterSunSet = 111,
            AroundSunSet = 112,
            BeforeTime = 120,
            AtTime = 121,
            AfterTime = 122,
            BetweenTime = 123,
            BeforeDateTime = 130,
            AtDateTime = 131,
            AfterDateTime = 132,
            BetweenDateTime = 133
        }

        /// <summary>
        /// Numbering skips 2, so the values are not contiguous and cannot be walked as a range.
        /// </summary>
        public enum Types
        {
            Time = 1,
            DigitalOutputStatus = 3,
            DigitalInputStatus = 4,
            AnalogOutputValue = 5,
            AnalogInputValue = 6,
            MeterFlow = 7,
            SensorValue = 8,
            InternalFlagStatus = 9,
            ExternalFlagStatus = 10,
            LogicalFlagStatus = 11,
            VirtualMeterFlow = 12,
            VirtualAIValue = 13,
            NetProtect = 14,
            CalcValueAnalog = 15,
            CalcValueDigital = 16
        }

    }
}
