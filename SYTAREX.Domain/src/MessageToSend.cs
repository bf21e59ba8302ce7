/*
 * Defines a message entity that records its content, recipient, delivery channels (SMS or mail),
 * last sent time and attachments, for serialization and change tracking. Each property setter
 * stores a new value only when it differs and then raises a change notification. The attachment
 * collection is created in the constructor and bound to this instance as owner. Equality through
 * IEquatable compares a serialized Guid identifier when one is set.
 */
using System;
using TrackableEntities;
using TrackableEntities.Client;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SYTAREX.Domain {
    /// <summary>
    /// IsReference makes both serializers write each shared instance once and refer back to it, so
    /// objects that point to one another serialize without endless repetition.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MessageToSend : ModelBase<MessageToSend>, IEquatable<MessageToSend>, ITrackable, IValidatedModel {
        private int _Id;
        private string _Message;
        private int _UserId;
        private bool _SendBySMS;
        private bool _SendByMail;
        private string _Header;
        private DateTime? _LastSentTime;
        private int _MessageType;
        private string _EmailAddress;
        private int _TimeStamp;
        private ChangeTrackingCollection<MessageAttachment> _MessageAttachments;
        [JsonProperty, DataMember] private Guid _entityIdentity;
        /// <summary>
        /// DataMember carries the text over the wire, while NotMapped keeps it out of the database
        /// mapping.
        /// </summary>
        [DataMember, NotMapped]
        public string ErrorMessage { get; set; }
        public int GetId() {
            return Id;
        }
        /// <summary>
        /// Assigning through the property, not the field, makes a new instance start with an empty,
        /// owned attachment collection rather than null. The collection's name is then added to the
        /// base class's ExcludedProperties list.
        /// </summary>
        public MessageToSend()
        {
            MessageAttachments = new ChangeTrackingCollection<MessageAttachment>();
            ExcludedProperties.Add("MessageAttachments");
        }
        [DataMember]
        public int Id {
            get { return _Id; }
            // object.Equals boxes both ints and compares their values, so setting Id from 5 to 5
            // returns early and raises no notification.
            set {
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        [DataMember]
        public string Message {
            get { return _Message; }
            set {
                // For strings, object.Equals compares contents, and two nulls count as equal, so
                // repeating a value never notifies.
                if (object.Equals(value, _Message)) return;
                _Message = value;
                NotifyPropertyChanged("Message");
            }
        }
        [DataMember]
        public int UserId {
            get { return _UserId; }
            set {
                if (object.Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }
        [DataMember]
        public bool SendBySMS {
            get { return _SendBySMS; }
            set {
                if (object.Equals(value, _SendBySMS)) return;
                _SendBySMS = value;
                NotifyPropertyChanged("SendBySMS");
            }
        }
        [DataMember]
        public bool SendByMail {
            get { return _SendByMail; }
            set {
                if (object.Equals(value, _SendByMail)) return;
                _SendByMail = value;
                NotifyPropertyChanged("SendByMail");
            }
        }
        [DataMember]
        public string Header {
            get { return _Header; }
            set {
                if (object.Equals(value, _Header)) return;
                _Header = value;
                NotifyPropertyChanged("Header");
            }
        }
        [DataMember]
        public DateTime? LastSentTime {
            get { return _LastSentTime; }
            set {
                // Two null values, or two equal dates, count as the same, so no notification is
                // raised.
                if (object.Equals(value, _LastSentTime)) return;
                _LastSentTime = value;
                NotifyPropertyChanged("LastSentTime");
            }
        }
        [DataMember]
        public int MessageType {
            get { return _MessageType; }
            set {
                if (object.Equals(value, _MessageType)) return;
                _MessageType = value;
                NotifyPropertyChanged("MessageType");
            }
        }
        [DataMember]
        public string EmailAddress {
            get { return _EmailAddress; }
            set {
                if (object.Equals(value, _EmailAddress)) return;
                _EmailAddress = value;
                NotifyPropertyChanged("EmailAddress");
            }
        }
        [DataMember]
        public int TimeStamp {
            get { return _TimeStamp; }
            set {
                if (object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        [DataMember]
        public ChangeTrackingCollection<MessageAttachment> MessageAttachments {
            get { return _MessageAttachments; }
            set {
                // Assigning the instance already held returns here, so SetOwner is not called
                // again.
                if (object.Equals(value, _MessageAttachments)) return;
                _MessageAttachments = value;
                NotifyPropertyChanged("MessageAttachments");
                // Ownership is set only after the field is stored and the notification is raised.
                // A null collection is stored and notified without any owner call.
                if (value != null) value.SetOwner(this, "MessageAttachments");
            }
        }
        [JsonProperty, DataMember] private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// With a non-default identifier, two messages are equal only when their identifiers match,
        /// whatever their other fields hold. When the identifier is default, the check falls back
        /// to Equals(other).
        /// </summary>
        bool IEquatable<MessageToSend>.Equals(MessageToSend other) {
            if(EntityIdentifier != default(Guid))
                return other != null && EntityIdentifier == other.EntityIdentifier;
            return Equals(other);
        }
    }
}
