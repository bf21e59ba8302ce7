/*
 * Holds one serializable 'then' entry of a parent Condition, with a byte Type, EntityId, a numeric
 * Value and a ComplexValue string. Setters store and notify only on a real change. Assigning
 * Condition rebuilds a single-item tracking collection and copies a positive parent Id into
 * ConditionId. Equality uses a serialized Guid identity when one is set.
 */
using System;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;









namespace SYTAREX.Domain
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    public class ConditionThen : ModelBase<ConditionThen>, IEquatable<ConditionThen>, ITrackable, IValidatedModel
    {
        public ConditionThen()
        {
            // These strings spell the Condition and ConditionChangeTracker member names exactly
            // and must be kept in step with them.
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
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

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
        public Double Value
        {
            get { return _Value; }

            set
            {
                // Double.Equals on the boxed values treats NaN as equal to NaN, so a repeated NaN
                // raises nothing.
                if (Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }
        private Double _Value;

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
        public String ComplexValue
        {
            get { return _ComplexValue; }

            set
            {
                // Strings compare by content, ordinally and case-sensitively. Assigning an equal
                // string, or null over null, raises no notification.
                if (Equals(value, _ComplexValue)) return;
                _ComplexValue = value;
                NotifyPropertyChanged("ComplexValue");
            }
        }
        private String _ComplexValue;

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
                if (Equals(value, _Condition)) return;
                _Condition = value;
                // The tracker is rebuilt before the notification below. Handlers of "Condition"
                // see the new tracker but still the old ConditionId.
                ConditionChangeTracker = _Condition != null
                        ? new ChangeTrackingCollection<Condition> { _Condition }
                        : null;
                // The foreign key follows. Example: a parent with Id 7 yields ConditionId 7, while
                // an unsaved parent with Id 0, or null, yields 0.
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
        /// Neither serializer writes this tracker because it carries no DataMember or JsonProperty.
        /// </summary>
        private ChangeTrackingCollection<Condition> ConditionChangeTracker { get; set; }

        #endregion

        #region Identity Tracking

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// A non-default EntityIdentifier decides equality on its own; otherwise the call defers to
        /// the object Equals overload.
        /// </summary>
        bool IEquatable<ConditionThen>.Equals(ConditionThen other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            else
                return Equals((object)other);
        }

        #endregion

        /// <summary>
        /// Codes 3, 5 and 10 carry the same names as in ConditionIf.Types, but 12 to 14 mean
        /// different things there. A value cannot be cast between the two enums by number alone.
        /// </summary>
        public enum Types
        {
            DigitalOutputStatus = 3,
            AnalogOutputValue = 5,
            ExternalFlagStatus = 10,
            MainLineStatus = 12,
            OperationalDomainStatus = 13,
            CropTypeStatus = 14,
            SendMessage = 20,
            ClearAlarms = 21
        }
    }
}
