/*
 * Holds one message record as a data-contract entity: a numeric message type, start and
 * acknowledgement times, the user and source that produced it, an optional element and element
 * type, free-form data and a pending-request count. It derives from the TrackableEntities
 * ModelBase, and each backing-field setter returns early when the value is unchanged, so a
 * property-change notification is raised only on real edits. Several [NotMapped] string properties
 * carry display names next to the numeric ids across serialization without being database columns.
 * MessageType is stored as an int whose values are named by MessageTypes, and IsFailureMessage
 * sorts those values into failure or not.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SYTAREX.Common;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference = true on both the data contract and the Json.NET attribute keeps object
    /// identity, so an instance reached twice in a graph is written once and rejoined on read.
    /// </summary>
    [Serializable, DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
    public class WDMessage : TrackableEntities.Client.ModelBase<WDMessage>, IEquatable<WDMessage>, TrackableEntities.ITrackable, IValidatedModel
    {
        /// <summary>
        /// The enum is byte-backed, but the MessageType property stores its value as an int, so
        /// callers compare by casting, e.g. (MessageTypes)MessageType.
        /// </summary>
        public enum MessageTypes : byte
        {
            FreeText = 0,
            Disabled = 1,
            Enabled = 2,
            HighFlow = 3,
            RequestCancelled = 4,
            NoFlow = 5,
        }

        
        #region order
        private int _Id;
        private System.DateTime? _StartTime;
        private System.DateTime? _AckTime;
        private int _MessageType;
        private int? _Element;
        private int? _ElementType;
        private int _UserId;
        private int _SourceId;
        private string _Data;
        private int _PendingRequest;
        private DateTime? _LastUpdate;
        private int _TimeStamp;
        /// <summary>
        /// The field is private but carries [JsonProperty] and [DataMember], so both serializers
        /// write it despite its access.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        #endregion

        public WDMessage()
        {

        }

        /// <summary>
        /// Returns true only for HighFlow (3) and NoFlow (5); FreeText, Disabled, Enabled and
        /// RequestCancelled (0, 1, 2, 4) all give false.
        /// </summary>
        public static bool IsFailureMessage(MessageTypes mt)
        {
            return mt == MessageTypes.HighFlow || mt == MessageTypes.NoFlow;
        }

        /// <summary>
        /// AvailableElementType and LocalStartTime carry [NotMapped] but no [DataMember], so no
        /// column maps them and data contract serialization leaves them out.
        /// </summary>
        [NotMapped]
        public List<object> AvailableElementType { get; set; }
        [NotMapped]
        public DateTime? LocalStartTime { get; set; }
        public int GetId()
        {
            return Id;
        }
        #region Properties
        /// <summary>
        /// gets/sets property Id
        /// </summary>
        [DataMember]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Object.Equals compares the boxed values, so assigning the same number again
                // returns here and raises no change notification.
                if (Object.Equals(value, this._Id)) return;
                this._Id = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Id));
            }
        }

        /// <summary>
        /// gets/sets property StartTime
        /// </summary>
        [DataMember]
        public DateTime? StartTime
        {
            get
            {
                return this._StartTime;
            }
            set
            {
                // Null to null counts as equal and returns early; two DateTime values with the
                // same ticks but a different Kind also compare equal, so such a change raises no
                // notification.
                if (Object.Equals(value, this._StartTime)) return;
                this._StartTime = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => StartTime));
            }
        }

        /// <summary>
        /// gets/sets property AckTime
        /// </summary>
        [DataMember]
        public DateTime? AckTime
        {
            get
            {
                return this._AckTime;
            }
            set
            {
                if (Object.Equals(value, this._AckTime)) return;
                this._AckTime = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => AckTime));
            }
        }

      
        /// <summary>
        /// gets/sets property MessageType
        /// </summary>
        [DataMember]
        public int MessageType
        {
            get
            {
                return this._MessageType;
            }
            set
            {
                if (Object.Equals(value, this._MessageType)) return;
                this._MessageType = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => MessageType));
            }
        }
        /// <summary>
        /// This property and ElementName, ElementTypeName, UserName and SourceName below are
        /// [DataMember] but [NotMapped]: they travel with the message but are not database columns,
        /// and their auto setters raise no notification, so writing them does not flag a change.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string MessageTypeStr { get; set; }

        /// <summary>
        /// gets/sets property Element
        /// </summary>
        [DataMember]
        public int? Element
        {
            get
            {
                return this._Element;
            }
            set
            {
                if (Object.Equals(value, this._Element)) return;
                this._Element = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Element));
            }
        }
        [DataMember]
        [NotMapped]
        public string ElementName { get; set; }

        /// <summary>
        /// gets/sets property ElementType
        /// </summary>
        [DataMember]
        public int? ElementType
        {
            get
            {
                return this._ElementType;
            }
            set
            {
                if (Object.Equals(value, this._ElementType)) return;
                this._ElementType = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => ElementType));
            }
        }
        [DataMember]
        [NotMapped]
        public string ElementTypeName { get; set; }

        /// <summary>
        /// gets/sets property UserId
        /// </summary>
        [DataMember]
        public int UserId
        {
            get
            {
                return this._UserId;
            }
            set
            {
                if (Object.Equals(value, this._UserId)) return;
                this._UserId = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => UserId));
            }
        }
        /// <summary>
        /// Nothing in this class keeps UserName in step with UserId; changing UserId leaves the
        /// previous name in place until it is set separately.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string UserName { get; set; }

        /// <summary>
        /// gets/sets property SourceId
        /// </summary>
        [DataMember]
        public int SourceId
        {
            get
            {
                return this._SourceId;
            }
            set
            {
                if (Object.Equals(value, this._SourceId)) return;
                this._SourceId = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => SourceId));
            }
        }
        
        [DataMember]
        [NotMapped]
        public string SourceName { get; set; }
        /// <summary>
        /// gets/sets property Data
        /// </summary>
        [DataMember]
        public string Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                if (Object.Equals(value, this._Data)) return;
                this._Data = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Data));
            }
        }

        /// <summary>
        /// gets/sets property PendingRequest
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get
            {
                return this._PendingRequest;
            }
            set
            {
                if (Object.Equals(value, this._PendingRequest)) return;
                this._PendingRequest = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => PendingRequest));
            }
        }

        /// <summary>
        /// gets/sets property LastUpdate
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get
            {
                return this._LastUpdate;
            }
            set
            {
                if (Object.Equals(value, this._LastUpdate)) return;
                this._LastUpdate = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => LastUpdate));
            }
        }

        /// <summary>
        /// gets/sets property TimeStamp
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                if (Object.Equals(value, this._TimeStamp)) return;
                this._TimeStamp = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => TimeStamp));
            }
        }

        #endregion

        #region IEquatable
        /// <summary>
        /// Unique guid ID to identify entities.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Equals implementation used within TrackableEntities framework.
        /// </summary>
        bool IEquatable<WDMessage>.Equals(WDMessage other)
        {
            // When an identifier is set, identity is the guid alone, so two instances with
            // different Ids but the same guid are equal; other is dereferenced here and must be
            // non-null.
            if (this.EntityIdentifier != default(Guid))
                return this.EntityIdentifier == other.EntityIdentifier;
            // Falls back to Equals(object): an explicit interface implementation cannot be reached
            // through this.Equals, so this call does not recurse.
            return this.Equals(other);
        }
        #endregion
    }
}
