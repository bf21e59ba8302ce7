/*
 * Defines a serializable note entity that sits under a ticket and keeps both an object link and a
 * numeric foreign key to it. Scalar setters store a changed value and raise a notification through
 * ModelBase, returning early on an unchanged one. Setting WDTicket also rebuilds a private
 * one-item tracking collection around the ticket and copies the ticket's Id into WDTicketId, while
 * setting WDTicketId alone leaves the WDTicket link untouched. The constructor names both parent
 * members in the base class's ParentProperties list.
 */
using System;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class WDTicketNote : ModelBase<WDTicketNote>, IEquatable<WDTicketNote>, ITrackable, IValidatedModel
    {
        private int _Id;
        private int _UserId;
        private System.DateTime _WriteTime;
        private int _Status;
        private string _Note;
        private Nullable<System.DateTime> _LastUpdate;
        private int _PendingRequest;
        private int _TimeStamp;
        private int _WDTicketId;
        private WDTicket _WDTicket;
        
        /// <summary>
        /// Both names must match the property names exactly, including the private tracker, since
        /// they mark the members that lead back to the owning ticket.
        /// </summary>
        public WDTicketNote()
        {
            this.ParentProperties.Add("WDTicket");
            this.ParentProperties.Add("WDTicketChangeTracker");
        }
        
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
                if (object.Equals(value, _Id)) return;
                _Id = value;
                this.NotifyPropertyChanged(m => m.Id);
            }
        }
        
        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                if (object.Equals(value, _UserId)) return;
                _UserId = value;
                this.NotifyPropertyChanged(m => m.UserId);
            }
        }
        
        [DataMember]
        public System.DateTime WriteTime
        {
            get { return _WriteTime; }
            set
            {
                if (object.Equals(value, _WriteTime)) return;
                _WriteTime = value;
                this.NotifyPropertyChanged(m => m.WriteTime);
            }
        }
        
        [DataMember]
        public int Status
        {
            get { return _Status; }
            set
            {
                if (object.Equals(value, _Status)) return;
                _Status = value;
                this.NotifyPropertyChanged(m => m.Status);
            }
        }
        
        [DataMember]
        public string Note
        {
            get { return _Note; }
            set
            {
                if (object.Equals(value, _Note)) return;
                _Note = value;
                this.NotifyPropertyChanged(m => m.Note);
            }
        }
        
        [DataMember]
        public Nullable<System.DateTime> LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                this.NotifyPropertyChanged(m => m.LastUpdate);
            }
        }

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
        public int WDTicketId
        {
            get { return _WDTicketId; }
            set
            {
                if (object.Equals(value, _WDTicketId)) return;
                _WDTicketId = value;
                this.NotifyPropertyChanged(m => m.WDTicketId);
            }
        }
        
        [DataMember]
        public WDTicket WDTicket
        {
            get { return _WDTicket; }
            set
            {
                if (object.Equals(value, _WDTicket)) return;
                _WDTicket = value;
                // A fresh one-item ChangeTrackingCollection wraps the ticket each time a different
                // ticket is assigned, and the wrapper is dropped when the ticket is cleared; an
                // earlier wrapper is never reused.
                this.WDTicketChangeTracker = _WDTicket != null ? new ChangeTrackingCollection<WDTicket>() { _WDTicket } : null;
                this.NotifyPropertyChanged(m => m.WDTicket);
                // Keeps the foreign key in step with the link: assigning a ticket whose Id is 7
                // sets WDTicketId to 7, and clearing the link sets it to 0, each through the
                // WDTicketId setter, so the key change is announced too when it differs; the
                // WDTicket notification fires first.
                if (_WDTicket != null) WDTicketId = _WDTicket.Id; else WDTicketId = default(int);
            }
        }
        
        /// <summary>
        /// Not a data member and private without JsonProperty, so neither serializer writes it; it
        /// is rebuilt through the WDTicket setter.
        /// </summary>
        private ChangeTrackingCollection<WDTicket> WDTicketChangeTracker { get; set; }

        [DataMember]
        [JsonProperty]
        private Guid _entityIdentity;
        
        [DataMember]
        [JsonProperty]
        private Guid EntityIdentifier { get; set; }
        
        /// <summary>
        /// When this note has a non-empty identifier, a copy carrying the same GUID equals it
        /// regardless of its other values; otherwise the ordinary Equals call decides.
        /// </summary>
        bool IEquatable<WDTicketNote>.Equals(WDTicketNote other)
        {
            if (this.EntityIdentifier != default(Guid))
                return this.EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }
    }
}
