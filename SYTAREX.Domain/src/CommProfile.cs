/*
 * Holds a communication profile made of retry counts, wait times, handshake timings and center
 * retry limits. Each value sits behind a setter that returns early when the value is unchanged and
 * otherwise notifies with the property name. The constructor creates an empty CommRetries
 * collection through its setter, which attaches it to this profile with SetOwner, and then lists
 * CommRetries in ExcludedProperties. Both serializers write a profile and its retry items with
 * references instead of copies. IEquatable comparison uses EntityIdentifier when it is set.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.Data.Entity.Spatial;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using TrackableEntities;
    using TrackableEntities.Client;
    
    
    [Serializable]
    [JsonObject(IsReference=true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class CommProfile: ModelBase<CommProfile>, IEquatable<CommProfile>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// A const is copied into each referencing assembly at compile time, so changing 20 here
        /// takes effect there only after those assemblies are rebuilt.
        /// </summary>
        public const int CommRetriesProfileRetriesSize = 20;

        /// <summary>
        /// Unlike AO's nested sample, the collection goes through the property setter. So both the
        /// CommRetries notification and the SetOwner call happen during construction, before the
        /// name is added to ExcludedProperties on the next line.
        /// </summary>
        public CommProfile()
        {
            this.CommRetries = new ChangeTrackingCollection<CommRetry>();
            ExcludedProperties.Add("CommRetries");
        }

        /// <summary>
        /// Members without explicit values continue from the one before: Impact = 1, Scorpio = 2,
        /// Events = 3. Inserting a member in the middle would shift the numbers after it, so any
        /// number already stored or sent would map to a different member.
        /// </summary>
        public enum CommRetryTypes
        {
            Impact = 1,
            Scorpio,
            Events
        }

        /// <summary>
        /// Reads the Id property, so it returns the latest assigned value.
        /// </summary>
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
                if (object.Equals(value, _Id)) return;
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
                // object.Equals compares strings by text, so an equal string held in a new
                // instance raises no notification.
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
        /// <summary>
        /// A byte limits this count to 0..255. An int cast to byte before assignment wraps in an
        /// unchecked context, so 300 becomes 44.
        /// </summary>
        [DataMember]
        public byte ScorpioLinkRetries
        {
            get { return _ScorpioLinkRetries; }
            set
            {
                if (object.Equals(value, _ScorpioLinkRetries)) return;
                _ScorpioLinkRetries = value;
                NotifyPropertyChanged("ScorpioLinkRetries");
            }
        }
        /// <summary>
        /// A short holds -32768..32767. The type is the only range limit, because the setter adds
        /// no check.
        /// </summary>
        [DataMember]
        public short ScorpioLinkWaitAnswer
        {
            get { return _ScorpioLinkWaitAnswer; }
            set
            {
                if (object.Equals(value, _ScorpioLinkWaitAnswer)) return;
                _ScorpioLinkWaitAnswer = value;
                NotifyPropertyChanged("ScorpioLinkWaitAnswer");
            }
        }
        [DataMember]
        public short ScorpioTODRespondTime
        {
            get { return _ScorpioTODRespondTime; }
            set
            {
                if (object.Equals(value, _ScorpioTODRespondTime)) return;
                _ScorpioTODRespondTime = value;
                NotifyPropertyChanged("ScorpioTODRespondTime");
            }
        }
        [DataMember]
        public short ScorpioTODUpdateTime
        {
            get { return _ScorpioTODUpdateTime; }
            set
            {
                if (object.Equals(value, _ScorpioTODUpdateTime)) return;
                _ScorpioTODUpdateTime = value;
                NotifyPropertyChanged("ScorpioTODUpdateTime");
            }
        }
        [DataMember]
        public int ImpactMaxOpenTime
        {
            get { return _ImpactMaxOpenTime; }
            set
            {
                if (object.Equals(value, _ImpactMaxOpenTime)) return;
                _ImpactMaxOpenTime = value;
                NotifyPropertyChanged("ImpactMaxOpenTime");
            }
        }
        /// <summary>
        /// For this nullable int, null and 0 are different states: setting 0 on an unset profile
        /// notifies, while setting null again is a no-op.
        /// </summary>
        [DataMember]
        public Nullable<int> HandshakeCenter
        {
            get { return _HandshakeCenter; }
            set
            {
                if (object.Equals(value, _HandshakeCenter)) return;
                _HandshakeCenter = value;
                NotifyPropertyChanged("HandshakeCenter");
            }
        }
        [DataMember]
        public Nullable<int> HandshakeTimeoutCommOK
        {
            get { return _HandshakeTimeoutCommOK; }
            set
            {
                if (object.Equals(value, _HandshakeTimeoutCommOK)) return;
                _HandshakeTimeoutCommOK = value;
                NotifyPropertyChanged("HandshakeTimeoutCommOK");
            }
        }
        [DataMember]
        public Nullable<int> HandshakeTimeoutCommFail
        {
            get { return _HandshakeTimeoutCommFail; }
            set
            {
                if (object.Equals(value, _HandshakeTimeoutCommFail)) return;
                _HandshakeTimeoutCommFail = value;
                NotifyPropertyChanged("HandshakeTimeoutCommFail");
            }
        }
        [DataMember]
        public Nullable<int> HandshakeTime
        {
            get { return _HandshakeTime; }
            set
            {
                if (object.Equals(value, _HandshakeTime)) return;
                _HandshakeTime = value;
                NotifyPropertyChanged("HandshakeTime");
            }
        }
        [DataMember]
        public byte ImpactRetriesLevel
        {
            get { return _ImpactRetriesLevel; }
            set
            {
                if (object.Equals(value, _ImpactRetriesLevel)) return;
                _ImpactRetriesLevel = value;
                NotifyPropertyChanged("ImpactRetriesLevel");
            }
        }
        [DataMember]
        public byte ScorpioRetriesLevel
        {
            get { return _ScorpioRetriesLevel; }
            set
            {
                if (object.Equals(value, _ScorpioRetriesLevel)) return;
                _ScorpioRetriesLevel = value;
                NotifyPropertyChanged("ScorpioRetriesLevel");
            }
        }
        [DataMember]
        public byte EventRetriesLevel
        {
            get { return _EventRetriesLevel; }
            set
            {
                if (object.Equals(value, _EventRetriesLevel)) return;
                _EventRetriesLevel = value;
                NotifyPropertyChanged("EventRetriesLevel");
            }
        }
        [DataMember]
        public bool AutoInsert
        {
            get { return _AutoInsert; }
            set
            {
                if (object.Equals(value, _AutoInsert)) return;
                _AutoInsert = value;
                NotifyPropertyChanged("AutoInsert");
            }
        }
        /// <summary>
        /// The Center settings are plain ints with no sign or ordering checks, so a negative count
        /// or any mix of intervals is stored as given.
        /// </summary>
        [DataMember]
        public int CenterMaxRetries
        {
            get { return _CenterMaxRetries; }
            set
            {
                if (object.Equals(value, _CenterMaxRetries)) return;
                _CenterMaxRetries = value;
                NotifyPropertyChanged("CenterMaxRetries");
            }
        }
        [DataMember]
        public int CenterMinTimeBetweenRetries
        {
            get { return _CenterMinTimeBetweenRetries; }
            set
            {
                if (object.Equals(value, _CenterMinTimeBetweenRetries)) return;
                _CenterMinTimeBetweenRetries = value;
                NotifyPropertyChanged("CenterMinTimeBetweenRetries");
            }
        }
        [DataMember]
        public int CenterMinTimeWhenInCommFail
        {
            get { return _CenterMinTimeWhenInCommFail; }
            set
            {
                if (object.Equals(value, _CenterMinTimeWhenInCommFail)) return;
                _CenterMinTimeWhenInCommFail = value;
                NotifyPropertyChanged("CenterMinTimeWhenInCommFail");
            }
        }
        [DataMember]
        public int CenterMinBetweenTransmitions
        {
            get { return _CenterMinBetweenTransmitions; }
            set
            {
                if (object.Equals(value, _CenterMinBetweenTransmitions)) return;
                _CenterMinBetweenTransmitions = value;
                NotifyPropertyChanged("CenterMinBetweenTransmitions");
            }
        }
        [DataMember]
        public int PingRate
        {
            get { return _PingRate; }
            set
            {
                if (object.Equals(value, _PingRate)) return;
                _PingRate = value;
                NotifyPropertyChanged("PingRate");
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
        #endregion
    
        #region Navigation Properties
    
        [DataMember]
        public ChangeTrackingCollection<CommRetry> CommRetries
        {
            get { return _CommRetries; }
            set
            {
                // Assigning the collection already held returns early without touching ownership.
                // A new non-null collection is announced and then attached with SetOwner. Null is
                // stored and announced with no owner call, and this code does nothing to the
                // collection being replaced.
                if (object.Equals(value, _CommRetries)) return;
                _CommRetries = value;
                NotifyPropertyChanged("CommRetries");
                if (_CommRetries != null) _CommRetries.SetOwner(this, "CommRetries");
                }
        }

        #endregion
        #region Private Backing Members
	
        /// <summary>
        /// These fields carry no DataMember, so serializers go through the properties above, and
        /// deserializing runs their setters and notifications.
        /// </summary>
        private int _Id;
        private string _Name;
        private string _Description;
        private byte _ScorpioLinkRetries;
        private short _ScorpioLinkWaitAnswer;
        private short _ScorpioTODRespondTime;
        private short _ScorpioTODUpdateTime;
        private int _ImpactMaxOpenTime;
        private Nullable<int> _HandshakeCenter;
        private Nullable<int> _HandshakeTimeoutCommOK;
        private Nullable<int> _HandshakeTimeoutCommFail;
        private Nullable<int> _HandshakeTime;
        private byte _ImpactRetriesLevel;
        private byte _ScorpioRetriesLevel;
        private byte _EventRetriesLevel;
        private bool _AutoInsert;
        private int _CenterMaxRetries;
        private int _CenterMinTimeBetweenRetries;
        private int _CenterMinTimeWhenInCommFail;
        private int _CenterMinBetweenTransmitions;
        private int _PingRate;
        private int _TimeStamp;
        private ChangeTrackingCollection<CommRetry> _CommRetries;
        /// <summary>
        /// Although private, this field and EntityIdentifier are marked DataMember and
        /// JsonProperty, so both serializers write and restore them.
        /// </summary>
        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }

        #endregion

        /// <summary>
        /// A non-empty EntityIdentifier alone decides equality. Otherwise this.Equals(other) binds
        /// to a public Equals overload, because an explicit interface method cannot be called
        /// through this.
        /// </summary>
        bool IEquatable<CommProfile>.Equals(CommProfile other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        
        }
    }
}
