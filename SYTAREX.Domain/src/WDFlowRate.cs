/*
 * Defines a serializable flow-rate entity made of nine plain values whose setters all follow one
 * pattern: skip the write when the new value equals the stored one, otherwise store it and raise a
 * property-changed notification through ModelBase. Json.NET and the data contract serializer read
 * the same members, including a private GUID that, when set, decides equality in the IEquatable
 * implementation. No setter checks ranges or relations, so times, flow and the day value are taken
 * as given.
 */
using System;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Reference tracking is on for both serializers, so an instance met twice in one object graph
    /// is written once and afterwards referred to by id.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class WDFlowRate : ModelBase<WDFlowRate>, IEquatable<WDFlowRate>, ITrackable, IValidatedModel
    {
        private int _Id;
        private int _OwnerId;
        private int _StartTime;
        private int _EndTime;
        private int _DaysOfWeek;
        private int _MaxFlow;
        private Nullable<System.DateTime> _LastUpdate;
        private int _PendingRequest;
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
                // Ints are boxed and compared by value, so setting Id from 5 to 5 returns here
                // without a notification; every setter below relies on this guard so that no
                // unchanged value is reported as a change.
                if (object.Equals(value, _Id)) return;
                _Id = value;
                this.NotifyPropertyChanged(m => m.Id);
            }
        }
        
        [DataMember]
        public int OwnerId
        {
            get { return _OwnerId; }
            set
            {
                if (object.Equals(value, _OwnerId)) return;
                _OwnerId = value;
                this.NotifyPropertyChanged(m => m.OwnerId);
            }
        }
        
        [DataMember]
        public int StartTime
        {
            get { return _StartTime; }
            set
            {
                if (object.Equals(value, _StartTime)) return;
                _StartTime = value;
                this.NotifyPropertyChanged(m => m.StartTime);
            }
        }
        
        [DataMember]
        public int EndTime
        {
            get { return _EndTime; }
            set
            {
                if (object.Equals(value, _EndTime)) return;
                _EndTime = value;
                this.NotifyPropertyChanged(m => m.EndTime);
            }
        }
        
        [DataMember]
        public int DaysOfWeek
        {
            get { return _DaysOfWeek; }
            set
            {
                if (object.Equals(value, _DaysOfWeek)) return;
                _DaysOfWeek = value;
                this.NotifyPropertyChanged(m => m.DaysOfWeek);
            }
        }
        
        [DataMember]
        public int MaxFlow
        {
            get { return _MaxFlow; }
            set
            {
                if (object.Equals(value, _MaxFlow)) return;
                _MaxFlow = value;
                this.NotifyPropertyChanged(m => m.MaxFlow);
            }
        }
        
        [DataMember]
        public Nullable<System.DateTime> LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // Two nulls count as equal here, so clearing an already empty LastUpdate raises
                // nothing.
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                this.NotifyPropertyChanged(m => m.LastUpdate);
            }
        }

        /// <summary>
        /// Holds a property name as a plain string, so renaming LastUpdate leaves this entry
        /// pointing at nothing; the array is static, so a change to it is seen by every instance.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "LastUpdate" };
        
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                this.NotifyPropertyChanged(m => m.PendingRequest);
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
                this.NotifyPropertyChanged(m => m.TimeStamp);
            }
        }

        [DataMember]
        [JsonProperty]
        private Guid _entityIdentity;
        
        /// <summary>
        /// Private, yet written and read by both serializers because of these attributes, so the
        /// identifier survives a serialization round trip.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid EntityIdentifier { get; set; }
        
        /// <summary>
        /// When this entity carries a non-empty identifier, identifiers alone decide, so two copies
        /// with the same GUID are equal even if their Id or other values differ; with an empty
        /// identifier the check falls back to the ordinary Equals call.
        /// </summary>
        bool IEquatable<WDFlowRate>.Equals(WDFlowRate other)
        {
            if (this.EntityIdentifier != default(Guid))
                return this.EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }
    }
}
