/*
 * Defines a serializable ticket entity that owns a change-tracked collection of notes alongside
 * its scalar values. Scalar setters follow one pattern: an unchanged value returns early, and a
 * new value is stored and announced through ModelBase's NotifyPropertyChanged. The constructor
 * creates the notes collection through its own setter, so the ticket is registered as the
 * collection's owner from the start, and puts the collection's name on the base class's excluded
 * list. Equality goes through a private GUID when one is set.
 */
using System;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Reference tracking matters here because each note points back at its ticket while the
    /// ticket's collection holds the notes; the back-reference is written as a reference id instead
    /// of the whole ticket again.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class WDTicket : ModelBase<WDTicket>, IEquatable<WDTicket>, ITrackable, IValidatedModel, IElement
    {
        private int _Id;
        private string _Name;
        private string _Description;
        private int _OpenById;
        private System.DateTime _OpenDate;
        private int _CloseById;
        private System.DateTime _CloseDate;
        private int _ElementType;
        private int _ElementId;
        private int _Status;
        private bool _Ergant;
        private Nullable<System.DateTime> _LastUpdate;
        private int _PendingRequest;
        private int _TimeStamp;
        private ChangeTrackingCollection<WDTicketNote> _WDTicketNotes;
       
        /// <summary>
        /// Going through the WDTicketNotes setter rather than the field means SetOwner is called on
        /// the new collection; a direct field write would leave it without an owner.
        /// </summary>
        public WDTicket()
        {
            this.WDTicketNotes = new ChangeTrackingCollection<WDTicketNote>();
            // The string must match the property name exactly to place the notes collection on the
            // base class's ExcludedProperties list; renaming the property without changing this
            // string breaks the match.
            this.ExcludedProperties.Add("WDTicketNotes");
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
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals compares strings by content, so assigning an equal but separate
                // string raises no notification, and null to null is also a no-op.
                if (object.Equals(value, _Name)) return;
                _Name = value;
                this.NotifyPropertyChanged(m => m.Name);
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
                this.NotifyPropertyChanged(m => m.Description);
            }
        }
        
        [DataMember]
        public int OpenById
        {
            get { return _OpenById; }
            set
            {
                if (object.Equals(value, _OpenById)) return;
                _OpenById = value;
                this.NotifyPropertyChanged(m => m.OpenById);
            }
        }
        
        [DataMember]
        public System.DateTime OpenDate
        {
            get { return _OpenDate; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so replacing a local time
                // with a UTC value of the same ticks is skipped as unchanged.
                if (object.Equals(value, _OpenDate)) return;
                _OpenDate = value;
                this.NotifyPropertyChanged(m => m.OpenDate);
            }
        }
        
        [DataMember]
        public int CloseById
        {
            get { return _CloseById; }
            set
            {
                if (object.Equals(value, _CloseById)) return;
                _CloseById = value;
                this.NotifyPropertyChanged(m => m.CloseById);
            }
        }
        
        [DataMember]
        public System.DateTime CloseDate
        {
            get { return _CloseDate; }
            set
            {
                if (object.Equals(value, _CloseDate)) return;
                _CloseDate = value;
                this.NotifyPropertyChanged(m => m.CloseDate);
            }
        }
        
        [DataMember]
        public int ElementType
        {
            get { return _ElementType; }
            set
            {
                if (object.Equals(value, _ElementType)) return;
                _ElementType = value;
                this.NotifyPropertyChanged(m => m.ElementType);
            }
        }
        
        [DataMember]
        public int ElementId
        {
            get { return _ElementId; }
            set
            {
                if (object.Equals(value, _ElementId)) return;
                _ElementId = value;
                this.NotifyPropertyChanged(m => m.ElementId);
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
        public bool Ergant
        {
            get { return _Ergant; }
            set
            {
                if (object.Equals(value, _Ergant)) return;
                _Ergant = value;
                this.NotifyPropertyChanged(m => m.Ergant);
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

        /// <summary>
        /// The entry is a property name held as a plain string, so it must be kept in step with the
        /// LastUpdate property's name.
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
        public ChangeTrackingCollection<WDTicketNote> WDTicketNotes
        {
            get { return _WDTicketNotes; }
            set
            {
                // Reassigning the same collection instance stops here; adding or removing notes
                // inside the collection never goes through this setter.
                if (object.Equals(value, _WDTicketNotes)) return;
                _WDTicketNotes = value;
                this.NotifyPropertyChanged(m => m.WDTicketNotes);
                // Owner registration runs after the notification and is skipped for null; the name
                // passed must match this property's name.
                if (_WDTicketNotes != null) _WDTicketNotes.SetOwner(this, "WDTicketNotes");
            }
        }
        
        [DataMember]
        [JsonProperty]
        private Guid _entityIdentity;
        
        /// <summary>
        /// Private, but serialized by both serializers through these attributes, so the identifier
        /// carries across a round trip.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid EntityIdentifier { get; set; }
        
        /// <summary>
        /// Identifiers decide when this ticket has one; because only this side is checked for
        /// emptiness, a ticket with an identifier never equals one whose identifier is empty, and
        /// otherwise the ordinary Equals call decides.
        /// </summary>
        bool IEquatable<WDTicket>.Equals(WDTicket other)
        {
            if (this.EntityIdentifier != default(Guid))
                return this.EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }
    }
}
