/*
 * Holds one rule record as a change-tracked entity: scalar fields for name, activity, timing and
 * status, a link to its group, and two owned collections of if-items and then-items. Every setter
 * ignores a value equal to the current one and otherwise stores it and raises a change
 * notification by property name, so observers hear only real changes. The ConditionGroup setter
 * keeps ConditionGroupId in step with the assigned group. The two collection setters register this
 * object as owner of each new collection. Equality through IEquatable prefers the serialized
 * EntityIdentifier and falls back to ordinary object equality.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;
using TrackableEntities;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference is set for both the data-contract and the JSON serializer, so an instance
    /// reached twice in one object graph is written once and referenced after that, rather than
    /// copied or followed in a loop.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    public class Condition : TrackableEntities.Client.ModelBase<Condition>, IEquatable<Condition>, TrackableEntities.ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Gives callers the Id value through a method instead of the property.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }

        /// <summary>
        /// Backed by byte with no explicit values, so members run 0 to 4 in declaration order: Off
        /// is 0 and DoReverse is 4. Status is an int, so a member must be cast when stored there;
        /// for example, (int)ConditionStatuses.OnTimer gives 2.
        /// </summary>
        public enum ConditionStatuses : byte
        {
            Off,
            On,
            OnTimer,
            OffTimer,
            DoReverse
        }

        public Condition()
        {
            this.ConditionIfs = new ChangeTrackingCollection<ConditionIf>();
            this.ConditionThens = new ChangeTrackingCollection<ConditionThen>();
            this.ExcludedProperties.Add("ConditionIfs");
            this.ExcludedProperties.Add("ConditionThens");
        }

        /// <summary>
        /// Numbering starts at 1, so the default byte value 0 matches no member.
        /// </summary>
        public enum ThenOpDomain : byte
        {
            Resume = 1,
            Stop = 2,
            StartMainLines = 3,
            StopMainLines = 4,
            SetFactor = 5
        }

        /// <summary>
        /// Sequential codes 1 to 8 that come in opposite pairs: On/Off, InFailure/NoFailure,
        /// InAlarm/NoAlarm and InFailureOrAlarm/NoFailureOrAlarm.
        /// </summary>
        public enum StatusValue: byte
        {
            On = 0x01,
            Off = 0x02,
            InFailure = 0x03,
            NoFailure = 0x04,
            InAlarm = 0x05,
            NoAlarm = 0x06,
            InFailureOrAlarm = 0x07,
            NoFailureOrAlarm = 0x08
        }

        /// <summary>
        /// IfType stores the raw byte of one of these members. A new Condition has IfType 0, which
        /// is neither If nor IfAndOnlyIf, until a value is assigned.
        /// </summary>
        public enum IfTypes : byte
        {
            If = 0x01,
            IfAndOnlyIf = 0x02
        }

        #region Primitive Properties

        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Private, but JsonProperty and DataMember make both serializers include it, so the
        /// identifier survives a round trip and stays available to the equality check below.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Explicit interface implementation, so it runs only when the object is used as
        /// IEquatable&lt;Condition&gt;, for example through
        /// EqualityComparer&lt;Condition&gt;.Default; a direct call to Equals(object) does not
        /// reach it. When this object's identifier differs from the default Guid, two different
        /// instances with the same identifier are equal. Otherwise the check falls back to
        /// Equals(object). On the identifier path other must be non-null, because its
        /// EntityIdentifier is read directly.
        /// </summary>
        bool IEquatable<Condition>.Equals(Condition other)
        {
            if (this.EntityIdentifier != Guid.Empty)
            {
                return this.EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                return this.Equals((object)other);
            }
        }

        [DataMember]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {

                // object.Equals compares the boxed ints by value, so assigning the current value
                // returns early and raises no notification. Every setter in this class starts with
                // the same guard.
                if (object.Equals(value, _Id)) return;

                _Id = value;
                // The literal must match the property name exactly, because listeners identify the
                // changed property by this string. If the property is renamed, this string must be
                // renamed with it.
                this.NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

        [DataMember]
        public bool Active
        {
            get
            {
                return _Active;
            }
            set
            {

                if (object.Equals(value, _Active)) return;

                _Active = value;
                this.NotifyPropertyChanged("Active");
            }
        }
        private bool _Active;

        [DataMember]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {

                // For strings, object.Equals compares contents, so assigning an equal but distinct
                // string does nothing. Null and the empty string are not equal, so switching
                // between them does raise a notification.
                if (object.Equals(value, _Name)) return;

                _Name = value;
                this.NotifyPropertyChanged("Name");
            }
        }
        private string _Name;

        [DataMember]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {

                if (object.Equals(value, _Description)) return;

                _Description = value;
                this.NotifyPropertyChanged("Description");
            }
        }
        private string _Description;

        [DataMember]
        public byte IfType
        {
            get
            {
                return _IfType;
            }
            set
            {

                if (object.Equals(value, _IfType)) return;

                _IfType = value;
                this.NotifyPropertyChanged("IfType");
            }
        }
        private byte _IfType;

        /// <summary>
        /// The ExecuteAfter flag, setpoint and start time are independent fields. Setting one
        /// neither updates nor checks the others, so callers must keep them consistent themselves.
        /// </summary>
        [DataMember]
        public bool ExecuteAfterFlag
        {
            get
            {
                return _ExecuteAfterFlag;
            }
            set
            {

                if (object.Equals(value, _ExecuteAfterFlag)) return;

                _ExecuteAfterFlag = value;
                this.NotifyPropertyChanged("ExecuteAfterFlag");
            }
        }
        private bool _ExecuteAfterFlag;

        [DataMember]
        public int ExecuteAfterSetpoint
        {
            get
            {
                return _ExecuteAfterSetpoint;
            }
            set
            {

                if (object.Equals(value, _ExecuteAfterSetpoint)) return;

                _ExecuteAfterSetpoint = value;
                this.NotifyPropertyChanged("ExecuteAfterSetpoint");
            }
        }
        private int _ExecuteAfterSetpoint;

        [DataMember]
        public DateTime ExecuteAfterStarted
        {
            get
            {
                return _ExecuteAfterStarted;
            }
            set
            {

                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is not stored.
                if (object.Equals(value, _ExecuteAfterStarted)) return;

                _ExecuteAfterStarted = value;
                this.NotifyPropertyChanged("ExecuteAfterStarted");
            }
        }
        private DateTime _ExecuteAfterStarted;

        /// <summary>
        /// A second, separate trio of flag, setpoint and start time, with no state shared with the
        /// ExecuteAfter fields.
        /// </summary>
        [DataMember]
        public bool ExecuteForFlag
        {
            get
            {
                return _ExecuteForFlag;
            }
            set
            {

                if (object.Equals(value, _ExecuteForFlag)) return;

                _ExecuteForFlag = value;
                this.NotifyPropertyChanged("ExecuteForFlag");
            }
        }
        private bool _ExecuteForFlag;

        [DataMember]
        public int ExecuteForSetpoint
        {
            get
            {
                return _ExecuteForSetpoint;
            }
            set
            {

                if (object.Equals(value, _ExecuteForSetpoint)) return;

                _ExecuteForSetpoint = value;
                this.NotifyPropertyChanged("ExecuteForSetpoint");
            }

        }
        private int _ExecuteForSetpoint;

        [DataMember]
        public DateTime ExecuteForStarted
        {
            get
            {
                return _ExecuteForStarted;
            }
            set
            {

                if (object.Equals(value, _ExecuteForStarted)) return;

                _ExecuteForStarted = value;
                this.NotifyPropertyChanged("ExecuteForStarted");
            }

        }
        private DateTime _ExecuteForStarted;

        /// <summary>
        /// Declared as a plain int rather than ConditionStatuses, so the setter accepts any
        /// integer, including values outside 0 to 4.
        /// </summary>
        [DataMember]
        public int Status
        {
            get
            {
                return _Status;
            }
            set
            {

                if (object.Equals(value, _Status)) return;

                _Status = value;
                this.NotifyPropertyChanged("Status");
            }
        }
        private int _Status;

        [DataMember]
        public int AccessId
        {
            get
            {
                return _AccessId;
            }
            set
            {
                if (object.Equals(value, _AccessId)) return;
                _AccessId = value;
                this.NotifyPropertyChanged("AccessId");

            }
        }
        private int _AccessId;

        /// <summary>
        /// Set either directly or by the ConditionGroup setter. Setting it directly leaves
        /// ConditionGroup unchanged, so the key and the reference can disagree until the reference
        /// is assigned again.
        /// </summary>
        [DataMember]
        public int ConditionGroupId
        {
            get
            {
                return _ConditionGroupId;
            }
            set
            {
                if (object.Equals(value, _ConditionGroupId)) return;
                _ConditionGroupId = value;
                this.NotifyPropertyChanged("ConditionGroupId");

            }
        }
        private int _ConditionGroupId;

        [DataMember]
        public int TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {

                if (object.Equals(value, _TimeStamp)) return;

                _TimeStamp = value;
                this.NotifyPropertyChanged("TimeStamp");
            }
        }
        private int _TimeStamp;

        #endregion

        #region " Navigation Properties "

        [DataMember]
        public ConditionGroup ConditionGroup
        {
            get
            {
                return _ConditionGroup;
            }
            // Each change of group builds a new one-item tracker collection holding that group, or
            // sets the tracker to null when the group is cleared. The key then follows the group
            // only when the group Id is positive. A group with Id 7 sets ConditionGroupId to 7,
            // while null or a group with Id 0 sets it to 0. The key is updated after the
            // ConditionGroup notification and raises its own notification only if its value
            // changes.
            set
            {
                if (object.Equals(value, _ConditionGroup)) return;
                _ConditionGroup = value;
                this.ConditionGroupChangeTracker = _ConditionGroup != null ? new ChangeTrackingCollection<ConditionGroup> { _ConditionGroup } : null;
                this.NotifyPropertyChanged("ConditionGroup");
                if (value == null || value.Id <= 0)
                {
                    ConditionGroupId = 0;
                }
                else
                {
                    ConditionGroupId = value.Id;
                }
            }
        }
        private ConditionGroup _ConditionGroup;
        /// <summary>
        /// Private and without DataMember, so the data-contract serializer skips it. Only the
        /// ConditionGroup setter assigns it.
        /// </summary>
        private ChangeTrackingCollection<ConditionGroup> ConditionGroupChangeTracker { get; set; }

        [DataMember]
        public ChangeTrackingCollection<ConditionIf> ConditionIfs
        {
            get
            {
                return _ConditionIfs;
            }
            // A new non-null collection gets this object and the property name registered as its
            // owner through SetOwner. Assigning null skips that step and leaves the property null.
            // The constructor assigns through this setter, so the initial empty collection is
            // owned from the start.
            set
            {

                if (object.Equals(value, _ConditionIfs)) return;

                _ConditionIfs = value;
                this.NotifyPropertyChanged("ConditionIfs");

                if (_ConditionIfs != null) _ConditionIfs.SetOwner(this, "ConditionIfs");
            }
        }
        private ChangeTrackingCollection<ConditionIf> _ConditionIfs;

        [DataMember]
        public ChangeTrackingCollection<ConditionThen> ConditionThens
        {
            get
            {
                return _ConditionThens;
            }
            // Follows the same ownership rule as ConditionIfs. After construction the property is
            // non-null unless a caller later assigns null.
            set
            {

                if (object.Equals(value, _ConditionThens)) return;

                _ConditionThens = value;
                this.NotifyPropertyChanged("ConditionThens");

                if (_ConditionThens != null) _ConditionThens.SetOwner(this, "ConditionThens");
            }
        }
        private ChangeTrackingCollection<ConditionThen> _ConditionThens;

        #endregion

    }

}
