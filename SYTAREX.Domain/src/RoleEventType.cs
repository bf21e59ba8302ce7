/*
 * Stores, for one role and one event type given as integer codes, four flags that choose
 * notification channels: popup, email, SMS and pager. It also stores an integer TimeStamp. Every
 * property follows the same pattern: a private backing field, a guard that skips equal values,
 * then a NotifyPropertyChanged call naming the property. Instances serialize through Json.NET and
 * data contracts with reference tracking, so one shared object in a graph is written once and
 * referenced afterwards. The IEquatable equality prefers the serialized EntityIdentifier Guid and
 * otherwise defers to the inherited instance Equals.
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
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    public class RoleEventType : ModelBase<RoleEventType>, IEquatable<RoleEventType>, ITrackable, IValidatedModel
    {
        private int _Id;
        private int _Role;
        private int _EventType;
        /// <summary>
        /// The four channel flags are independent, so any combination is allowed, from none to all
        /// four set.
        /// </summary>
        private bool _NotifyPopup;
        private bool _NotifyEmail;
        private bool _NotifySMS;
        private bool _NotifyPager;
        private int _TimeStamp;
        public int GetId()
        {
            return Id;
        }

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // The two-argument Equals boxes both ints and compares their values, so
                // re-assigning the current Id raises no change notification.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public int Role
        {
            get { return _Role; }
            set
            {
                if (Equals(value, _Role)) return;
                _Role = value;
                NotifyPropertyChanged("Role");
            }
        }

        [DataMember]
        public int EventType
        {
            get { return _EventType; }
            set
            {
                if (Equals(value, _EventType)) return;
                _EventType = value;
                NotifyPropertyChanged("EventType");
            }
        }

        [DataMember]
        public bool NotifyPopup
        {
            get { return _NotifyPopup; }
            set
            {
                // Only a real change raises a notification; setting NotifyPopup to false on a new
                // instance, where it is already false, does nothing.
                if (Equals(value, _NotifyPopup)) return;
                _NotifyPopup = value;
                NotifyPropertyChanged("NotifyPopup");
            }
        }

        [DataMember]
        public bool NotifyEmail
        {
            get { return _NotifyEmail; }
            set
            {
                if (Equals(value, _NotifyEmail)) return;
                _NotifyEmail = value;
                NotifyPropertyChanged("NotifyEmail");
            }
        }

        [DataMember]
        public bool NotifySMS
        {
            get { return _NotifySMS; }
            set
            {
                if (Equals(value, _NotifySMS)) return;
                _NotifySMS = value;
                NotifyPropertyChanged("NotifySMS");
            }
        }

        [DataMember]
        public bool NotifyPager
        {
            get { return _NotifyPager; }
            set
            {
                if (Equals(value, _NotifyPager)) return;
                _NotifyPager = value;
                NotifyPropertyChanged("NotifyPager");
            }
        }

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

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// When EntityIdentifier is set, two instances are equal only if their identifiers match,
        /// whatever their other fields hold. Otherwise Equals(other) calls the instance
        /// Equals(object), not this explicit implementation.
        /// </summary>
        bool IEquatable<RoleEventType>.Equals(RoleEventType other)
        {
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }

            return Equals(other);
        }
        /// <summary>
        /// The parameterless constructor leaves every field at its default: zero ints and false
        /// flags.
        /// </summary>
        public RoleEventType()
        { }
    }
}
