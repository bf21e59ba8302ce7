/*
 * Holds the logging configuration attached to one VirtualAI: optional time and value thresholds,
 * burst and log switches, four setpoint/hysteresis pairs with enable flags, plus an internal
 * number, field unit id and timestamp. Every property setter returns early on an unchanged value
 * and otherwise stores it and calls NotifyPropertyChanged, so only real edits produce
 * notifications. The record has no key of its own: GetId and SetId both go through VirtualAI_Id,
 * and assigning the VirtualAI navigation copies that parent's Id into it. Equality through
 * IEquatable uses a serialized Guid when one is set and otherwise falls back to Equals(object).
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System;
using TrackableEntities.Client;
using TrackableEntities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference on both the Json.NET and the data contract attributes makes serialization
    /// preserve object references. An instance reachable twice in one graph, for example from its
    /// VirtualAI and back through the navigation, is written once and referenced afterwards, so the
    /// cycle does not recurse.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class VirtualAIDataLogger : ModelBase<VirtualAIDataLogger>, IEquatable<VirtualAIDataLogger>, ITrackable, IValidatedModel, IDataLogger
    {
        /// <summary>
        /// Backing store for VirtualAI_Id. The same int is both the link to the parent and the
        /// value GetId returns.
        /// </summary>
        private int _Id;
        /// <summary>
        /// Nullable thresholds and switches, where null is a state distinct from 0 or false.
        /// Writing null over null raises no notification, because object.Equals treats two nulls as
        /// equal.
        /// </summary>
        private int? _TimeChange;
        private double? _ValueChange;
        private bool? _BurstOnTimeChange;
        private bool? _BurstOnValueChange;
        private bool? _BurstOnSetpointChange;
        private bool? _LogOnTimeChange;
        private bool? _LogOnValueChange;
        private bool? _LogOnSetpointChange;
        /// <summary>
        /// The four setpoints come in value/hysteresis pairs, each half nullable. Nothing in this
        /// class checks that a pair is complete or that a hysteresis is non-negative.
        /// </summary>
        private double? _SP1Value;
        private double? _SP1Hysteresis;
        private double? _SP2Value;
        private double? _SP2Hysteresis;
        private double? _SP3Value;
        private double? _SP3Hysteresis;
        private double? _SP4Value;
        private double? _SP4Hysteresis;
        /// <summary>
        /// There is one enable flag per setpoint pair, set independently of the pair's values. A
        /// setpoint can therefore be enabled while its value is null.
        /// </summary>
        private bool? _EnableSP1;
        private bool? _EnableSP2;
        private bool? _EnableSP3;
        private bool? _EnableSP4;
        /// <summary>
        /// These plain ints start at 0 on a new instance, while the nullable fields above start as
        /// null.
        /// </summary>
        private int _InternalNum;
        private int _FieldUnitId;
        private int _TimeStamp;
        /// <summary>
        /// Navigation to the parent. Its setter keeps _Id in step with the parent's Id.
        /// </summary>
        private VirtualAI _VirtualAI;
        /// <summary>
        /// Although private, it is serialized by both Json.NET and the data contract serializer
        /// because of these attributes.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;
        /// <summary>
        /// Each new instance adds the navigation's name to the inherited ParentProperties
        /// collection. The name is passed as a string equal to the VirtualAI property's name.
        /// </summary>
        public VirtualAIDataLogger()
        {

            this.ParentProperties.Add("VirtualAI");

        }
        /// <summary>
        /// Returns the parent's id rather than a separate key, so two loggers pointing at the same
        /// VirtualAI report the same id.
        /// </summary>
        public int GetId()
        {
            return this.VirtualAI_Id;
        }
        /// <summary>
        /// Only a boxed int is taken as the key. SetId(7) sets VirtualAI_Id to 7 and notifies if
        /// the value differs, while a long 7L, a string or null fails the is-int test and goes to
        /// the base implementation.
        /// </summary>
        public override void SetId(object id)
        {
            if (id is int)
            {
                this.VirtualAI_Id = (int)id;
                return;
            }
            base.SetId(id);
        }
        [DataMember(Name = "VirtualAI_Id")]
        public int VirtualAI_Id
        {
            get => this._Id;

            set
            {
                // object.Equals boxes both ints and compares their values. Assigning the current
                // value therefore returns before the field is touched or any notification is
                // raised.
                if (object.Equals(value, _Id))
                    return;
                this._Id = value;
                NotifyPropertyChanged(nameof(VirtualAI_Id));
            }
        }

        [DataMember(Name = "TimeChange")]
        public int? TimeChange
        {
            get => this._TimeChange;

            set
            {
                if (object.Equals(value, _TimeChange))
                    return;
                this._TimeChange = value;
                NotifyPropertyChanged(nameof(TimeChange));
            }
        }

        [DataMember(Name = "ValueChange")]
        public double? ValueChange
        {
            get => this._ValueChange;

            set
            {
                // Through object.Equals, a double NaN counts as equal to NaN, so writing NaN over
                // NaN is skipped. Writing 0.0 over null is a change and notifies.
                if (object.Equals(value, _ValueChange))
                    return;
                this._ValueChange = value;
                NotifyPropertyChanged(nameof(ValueChange));
            }
        }

        [DataMember(Name = "BurstOnTimeChange")]
        public bool? BurstOnTimeChange
        {
            get => this._BurstOnTimeChange;

            set
            {
                if (object.Equals(value, _BurstOnTimeChange))
                    return;
                this._BurstOnTimeChange = value;
                NotifyPropertyChanged(nameof(BurstOnTimeChange));
            }
        }

        [DataMember(Name = "BurstOnValueChange")]
        public bool? BurstOnValueChange
        {
            get => this._BurstOnValueChange;

            set
            {
                if (object.Equals(value, _BurstOnValueChange))
                    return;
                this._BurstOnValueChange = value;
                NotifyPropertyChanged(nameof(BurstOnValueChange));
            }
        }

        [DataMember(Name = "BurstOnSetpointChange")]
        public bool? BurstOnSetpointChange
        {
            get => this._BurstOnSetpointChange;

            set
            {
                if (object.Equals(value, _BurstOnSetpointChange))
                    return;
                this._BurstOnSetpointChange = value;
                NotifyPropertyChanged(nameof(BurstOnSetpointChange));
            }
        }

        [DataMember(Name = "LogOnTimeChange")]
        public bool? LogOnTimeChange
        {
            get => this._LogOnTimeChange;

            set
            {
                if (object.Equals(value, _LogOnTimeChange))
                    return;
                this._LogOnTimeChange = value;
                NotifyPropertyChanged(nameof(LogOnTimeChange));
            }
        }

        [DataMember(Name = "LogOnValueChange")]
        public bool? LogOnValueChange
        {
            get => this._LogOnValueChange;

            set
            {
                if (object.Equals(value, _LogOnValueChange))
                    return;
                this._LogOnValueChange = value;
                NotifyPropertyChanged(nameof(LogOnValueChange));
            }
        }

        [DataMember(Name = "LogOnSetpointChange")]
        public bool? LogOnSetpointChange
        {
            get => this._LogOnSetpointChange;

            set
            {
                if (object.Equals(value, _LogOnSetpointChange))
                    return;
                this._LogOnSetpointChange = value;
                NotifyPropertyChanged(nameof(LogOnSetpointChange));
            }
        }

        [DataMember(Name = "SP1Value")]
        public double? SP1Value
        {
            get => this._SP1Value;

            set
            {
                if (object.Equals(value, _SP1Value))
                    return;
                this._SP1Value = value;
                NotifyPropertyChanged(nameof(SP1Value));
            }
        }

        [DataMember(Name = "SP1Hysteresis")]
        public double? SP1Hysteresis
        {
            get => this._SP1Hysteresis;

            set
            {
                if (object.Equals(value, _SP1Hysteresis))
                    return;
                this._SP1Hysteresis = value;
                NotifyPropertyChanged(nameof(SP1Hysteresis));
            }
        }

        [DataMember(Name = "SP2Value")]
        public double? SP2Value
        {
            get => this._SP2Value;

            set
            {
                if (object.Equals(value, _SP2Value))
                    return;
                this._SP2Value = value;
                NotifyPropertyChanged(nameof(SP2Value));
            }
        }

        [DataMember(Name = "SP2Hysteresis")]
        public double? SP2Hysteresis
        {
            get => this._SP2Hysteresis;

            set
            {
                if (object.Equals(value, _SP2Hysteresis))
                    return;
                this._SP2Hysteresis = value;
                NotifyPropertyChanged(nameof(SP2Hysteresis));
            }
        }

        [DataMember(Name = "SP3Value")]
        public double? SP3Value
        {
            get => this._SP3Value;

            set
            {
                if (object.Equals(value, _SP3Value))
                    return;
                this._SP3Value = value;
                NotifyPropertyChanged(nameof(SP3Value));
            }
        }

        [DataMember(Name = "SP3Hysteresis")]
        public double? SP3Hysteresis
        {
            get => this._SP3Hysteresis;

            set
            {
                if (object.Equals(value, _SP3Hysteresis))
                    return;
                this._SP3Hysteresis = value;
                NotifyPropertyChanged(nameof(SP3Hysteresis));
            }
        }

        [DataMember(Name = "SP4Value")]
        public double? SP4Value
        {
            get => this._SP4Value;

            set
            {
                if (object.Equals(value, _SP4Value))
                    return;
                this._SP4Value = value;
                NotifyPropertyChanged(nameof(SP4Value));
            }
        }

        [DataMember(Name = "SP4Hysteresis")]
        public double? SP4Hysteresis
        {
            get => this._SP4Hysteresis;

            set
            {
                if (object.Equals(value, _SP4Hysteresis))
                    return;
                this._SP4Hysteresis = value;
                NotifyPropertyChanged(nameof(SP4Hysteresis));
            }
        }

        [DataMember(Name = "EnableSP1")]
        public bool? EnableSP1
        {
            get => this._EnableSP1;

            set
            {
                if (object.Equals(value, _EnableSP1))
                    return;
                this._EnableSP1 = value;
                NotifyPropertyChanged(nameof(EnableSP1));
            }
        }

        [DataMember(Name = "EnableSP2")]
        public bool? EnableSP2
        {
            get => this._EnableSP2;

            set
            {
                if (object.Equals(value, _EnableSP2))
                    return;
                this._EnableSP2 = value;
                NotifyPropertyChanged(nameof(EnableSP2));
            }
        }

        [DataMember(Name = "EnableSP3")]
        public bool? EnableSP3
        {
            get => this._EnableSP3;

            set
            {
                if (object.Equals(value, _EnableSP3))
                    return;
                this._EnableSP3 = value;
                NotifyPropertyChanged(nameof(EnableSP3));
            }
        }

        [DataMember(Name = "EnableSP4")]
        public bool? EnableSP4
        {
            get => this._EnableSP4;

            set
            {
                if (object.Equals(value, _EnableSP4))
                    return;
                this._EnableSP4 = value;
                NotifyPropertyChanged(nameof(EnableSP4));
            }
        }

        [DataMember(Name = "InternalNum")]
        public int InternalNum
        {
            get => this._InternalNum;

            set
            {
                if (object.Equals(value, _InternalNum))
                    return;
                this._InternalNum = value;
                NotifyPropertyChanged(nameof(InternalNum));
            }
        }

        [DataMember(Name = "FieldUnitId")]
        public int FieldUnitId
        {
            get => this._FieldUnitId;

            set
            {
                if (object.Equals(value, _FieldUnitId))
                    return;
                this._FieldUnitId = value;
                NotifyPropertyChanged(nameof(FieldUnitId));
            }
        }

        [DataMember(Name = "TimeStamp")]
        public int TimeStamp
        {
            get => this._TimeStamp;

            set
            {
                if (object.Equals(value, _TimeStamp))
                    return;
                this._TimeStamp = value;
                NotifyPropertyChanged(nameof(TimeStamp));
            }
        }

        [DataMember(Name = "VirtualAI")]
        public VirtualAI VirtualAI
        {
            get => this._VirtualAI;

            set
            {
                // Uses the == operator of VirtualAI. Unless that operator is overloaded this is a
                // reference check, so assigning a different instance with the same Id still counts
                // as a change.
                if (_VirtualAI == value)
                    return;
                this._VirtualAI = value;
                // The navigation change is announced before the id is synced. Listeners see
                // VirtualAI change first and VirtualAI_Id second, and the second only when the Id
                // actually differs.
                NotifyPropertyChanged(nameof(VirtualAI));
                // Clearing the navigation to null leaves VirtualAI_Id at its last value, since
                // only a non-null parent overwrites it. For example, assigning a parent with Id 12
                // sets VirtualAI_Id to 12, and a later null keeps 12.
                if (VirtualAI != null)
                    this.VirtualAI_Id = _VirtualAI.Id;
            }
        }
        /// <summary>
        /// Identity read by the IEquatable comparison below, serialized so it survives a round
        /// trip. It is Guid.Empty on a new instance and is not linked to _entityIdentity anywhere
        /// in this class.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// Explicit implementation, so it runs only through an
        /// IEquatable&lt;VirtualAIDataLogger&gt; reference, such as
        /// EqualityComparer&lt;T&gt;.Default used by generic collections. With a non-empty
        /// identifier, two instances carrying the same Guid are equal whatever their other fields
        /// hold, and null is never equal.
        /// </summary>
        bool IEquatable<VirtualAIDataLogger>.Equals(VirtualAIDataLogger other)
        {
            if (this.EntityIdentifier != default(Guid))
                return !ReferenceEquals(other, null) && this.EntityIdentifier == other.EntityIdentifier;
            // When this instance's identifier is empty, the other's identifier is not consulted at
            // all, and the decision passes to Equals(object).
            return this.Equals((object)other);
        }
    }
}
