/*
 * Holds one request against the element identified by DOValveId as a data-contract entity: planned
 * start, duration, quantity and depth next to actual start and end times, actual and remaining
 * quantity, actual flow, last sample time and status. It derives from the TrackableEntities
 * ModelBase, and every setter returns early when the value is unchanged, so a property-change
 * notification is raised only on real edits. Status is stored as an int whose values are named by
 * Statuses, while BlockRequestReason names reasons a request can be blocked; neither enum is
 * referenced by this class's own members. RuntimeProperties names a subset of the properties by
 * string, and equality prefers the entity identifier guid.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SYTAREX.Common;
using Newtonsoft.Json;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable, DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
    public class WDRequest : TrackableEntities.Client.ModelBase<WDRequest>, IEquatable<WDRequest>, TrackableEntities.ITrackable, IValidatedModel
    {
        /// <summary>
        /// As a public const the value is compiled into any assembly that reads it, so changing it
        /// takes effect there only after those assemblies are rebuilt.
        /// </summary>
        public const int SecondsResolution = 600; // 10 minutes
        /// <summary>
        /// The enum is byte-backed but Status stores an int, so callers cast; values are explicit
        /// and 5 has no member, so (Statuses)5 yields an unnamed value.
        /// </summary>
        public enum Statuses : byte
        {
            Future = 1, // Pending planned start time
            Today = 2, // Past planned start, but not detected flow yet
            Started = 3, // Flow started
            NoFlow = 4,
            EndValveHighFlow = 6,
            EndByQuantity = 7,
            EndByTime = 8,
            EndConsumerPointHighFlow = 9,
            EndDistNodeHighFlow = 10,
            NotMeetLimitationsError = 11,
            Missed = 12,
        }
        //Public enum specific to WDRequest.
        public enum BlockRequestReason : byte
        {
            /// <summary>
            /// None is 0, the value of an unset field; the members after it take implicit
            /// consecutive values, AfterCanAddPeriod = 1 through BlockedDay = 8, so inserting a
            /// member in the middle renumbers every one that follows.
            /// </summary>
            None = 0,
            AfterCanAddPeriod,
            MaxReqCountMonthLimit,
            MaxReqCountWeekLimit,
            MaxReqCountDayLimit,
            ConsumerPointFlowLimit,
            DistNodeFlowLimit,
            WaterSourceFlowLimit,
            BlockedDay,
        }

        #region order
        /// <summary>
        /// Start is a non-nullable DateTime, so before assignment it holds DateTime.MinValue rather
        /// than null, unlike LastSample and LastUpdate.
        /// </summary>
        private System.DateTime _Start;
        private int _DOValveId;
        private int _Id;
        private Double _Quantity;
        private Double _ActualQuantity;
        private Double _RemainingQuantity;
        private Double _ActualFlow;
        private DateTime? _LastSample;
        private Double _Depth;
        private int _Duration;
        private int _Status;
        /// <summary>
        /// ActualStartTime and ActualEndTime are likewise non-nullable, so an unset actual time
        /// reads as DateTime.MinValue, not null.
        /// </summary>
        private System.DateTime _ActualStartTime;
        private System.DateTime _ActualEndTime;
        private DateTime? _LastUpdate;
        private int _PendingRequest;
        private int _TimeStamp;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        #endregion

        public WDRequest()
        {

        }

        public int GetId()
        {
            return Id;
        }

        #region Properties
        /// <summary>
        /// gets/sets property Start
        /// </summary>
        [DataMember]
        public System.DateTime Start
        {
            get
            {
                return this._Start;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind is
                // treated as unchanged and no notification is raised.
                if (Object.Equals(value, this._Start)) return;
                this._Start = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Start));
            }
        }

        /// <summary>
        /// gets/sets property DOValveId
        /// </summary>
        [DataMember]
        public int DOValveId
        {
            get
            {
                return this._DOValveId;
            }
            set
            {
                if (Object.Equals(value, this._DOValveId)) return;
                this._DOValveId = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => DOValveId));
            }
        }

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
                if (Object.Equals(value, this._Id)) return;
                this._Id = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Id));
            }
        }

        /// <summary>
        /// gets/sets property Quantity
        /// </summary>
        [DataMember]
        public Double Quantity
        {
            get
            {
                return this._Quantity;
            }
            set
            {
                // Object.Equals over boxed doubles uses Double.Equals, so 0.0 and -0.0 count as
                // equal and NaN equals NaN; assigning NaN again raises no second notification.
                if (Object.Equals(value, this._Quantity)) return;
                this._Quantity = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Quantity));
            }
        }

        /// <summary>
        /// gets/sets property ActualQuantity
        /// </summary>
        [DataMember]
        public Double ActualQuantity
        {
            get
            {
                return this._ActualQuantity;
            }
            set
            {
                if (Object.Equals(value, this._ActualQuantity)) return;
                this._ActualQuantity = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => ActualQuantity));
            }
        }
        /// <summary>
        /// gets/sets property RemainingQuantity
        /// </summary>
        [DataMember]
        public Double RemainingQuantity
        {
            get
            {
                return this._RemainingQuantity;
            }
            set
            {
                if (Object.Equals(value, this._RemainingQuantity)) return;
                this._RemainingQuantity = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => RemainingQuantity));
            }
        }
        /// <summary>
        /// gets/sets property ActualFlow
        /// </summary>
        [DataMember]
        public Double ActualFlow
        {
            get
            {
                return this._ActualFlow;
            }
            set
            {
                if (Object.Equals(value, this._ActualFlow)) return;
                this._ActualFlow = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => ActualFlow));
            }
        }

        /// <summary>
        /// gets/sets property LastSample
        /// </summary>
        [DataMember]
        public DateTime? LastSample
        {
            get
            {
                return this._LastSample;
            }
            set
            {
                if (Object.Equals(value, this._LastSample)) return;
                this._LastSample = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => LastSample));
            }
        }

        /// <summary>
        /// gets/sets property Depth
        /// </summary>
        [DataMember]
        public Double Depth
        {
            get
            {
                return this._Depth;
            }
            set
            {
                if (Object.Equals(value, this._Depth)) return;
                this._Depth = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Depth));
            }
        }

        /// <summary>
        /// gets/sets property Duration
        /// </summary>
        [DataMember]
        public int Duration
        {
            get
            {
                return this._Duration;
            }
            set
            {
                if (Object.Equals(value, this._Duration)) return;
                this._Duration = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Duration));
            }
        }

        /// <summary>
        /// gets/sets property Status
        /// </summary>
        [DataMember]
        public int Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                // Any int is accepted; nothing here checks it against Statuses, so a value such as
                // 5 is stored and notified like any other.
                if (Object.Equals(value, this._Status)) return;
                this._Status = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => Status));
            }
        }

        /// <summary>
        /// gets/sets property ActualStartTime
        /// </summary>
        [DataMember]
        public System.DateTime ActualStartTime
        {
            get
            {
                return this._ActualStartTime;
            }
            set
            {
                if (Object.Equals(value, this._ActualStartTime)) return;
                this._ActualStartTime = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => ActualStartTime));
            }
        }

        /// <summary>
        /// gets/sets property ActualEndTime
        /// </summary>
        [DataMember]
        public System.DateTime ActualEndTime
        {
            get
            {
                return this._ActualEndTime;
            }
            set
            {
                if (Object.Equals(value, this._ActualEndTime)) return;
                this._ActualEndTime = value;
                this.NotifyPropertyChanged(Utilities.GetPropertyName(() => ActualEndTime));
            }
        }

        /// <summary>
        /// Names four properties by plain strings rather than through GetPropertyName, so renaming
        /// LastUpdate, Status, ActualStartTime or ActualEndTime needs this array updated by hand.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "LastUpdate", "Status", "ActualStartTime", "ActualEndTime" };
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
        bool IEquatable<WDRequest>.Equals(WDRequest other)
        {
            // When an identifier is set, identity is the guid alone, so instances with different
            // Ids but the same guid are equal; other is dereferenced here and must be non-null.
            if (this.EntityIdentifier != default(Guid))
                return this.EntityIdentifier == other.EntityIdentifier;
            // Falls back to Equals(object), since an explicit interface implementation is not
            // reachable through this.Equals and so the call does not recurse.
            return this.Equals(other);
        }
        #endregion
    }
}
