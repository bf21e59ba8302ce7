/*
 * Holds one event-log record as a change-tracked model. Each property setter compares the new
 * value with its backing field and returns early when they are equal; otherwise it stores the
 * value and calls NotifyPropertyChanged, so listeners hear only real changes. AddElementInfo adds
 * to ElementsInfo one entry at a time and creates the list on first use. Equality through
 * IEquatable<EventLog> uses the private EntityIdentifier when it is set, and otherwise falls back
 * to the Equals(object) the class inherits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SYTAREX.Application;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// One logged event: its EventType code, the element it concerns (ElementType, Element), the
    /// values of its text as a JSON map (Data), and the UTC times it was logged, started and
    /// acknowledged. ElementsInfo carries the names of the elements the text refers to.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class EventLog : ModelBase<EventLog>, IEquatable<EventLog>, ITrackable, IValidatedModel
    {
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Records the name of an element the event text refers to.
        /// </summary>
        public void AddElementInfo(int id, IccEntityType entityType, string name, string description)
        {
            // ElementsInfo starts out null. The first call creates the list through the property
            // setter, which raises one change notification. Later calls add to that same list, and
            // List.Add raises no notification, so listeners are not told about those entries.
            if (ElementsInfo == null)
                ElementsInfo = new List<ElementInfo>();
            // The entity type is stored as its int value. Calling twice with the same id adds two
            // entries, because nothing here checks for duplicates.
            ElementsInfo.Add(new ElementInfo { Id = id, EntityType = (int)entityType, Name = name, Description = description });
        }

        private int _Id;
        [DataMember]
        public int Id
        {
            get => _Id;
            set
            {
                // Equals(object, object) boxes both ints and compares their values, so assigning
                // the current Id again returns here without a notification.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged();
            }
        }

        private int _EventType;
        [DataMember]
        public int EventType
        {
            get => _EventType;
            set
            {
                if (Equals(value, _EventType)) return;
                _EventType = value;
                NotifyPropertyChanged();
            }
        }

        private int? _ElementType;
        [DataMember]
        public int? ElementType
        {
            get => _ElementType;
            set
            {
                // Equals treats two nulls as equal and a null against a number as different. Going
                // from null to 3 notifies; null to null does not.
                if (Equals(value, _ElementType)) return;
                _ElementType = value;
                NotifyPropertyChanged();
            }
        }

        private int? _Element;
        [DataMember]
        public int? Element
        {
            get => _Element;
            set
            {
                if (Equals(value, _Element)) return;
                _Element = value;
                NotifyPropertyChanged();
            }
        }

        private string _Data;
        [DataMember]
        public string Data
        {
            get => _Data;
            set
            {
                // Strings compare by content here, so assigning an equal string held in a
                // different instance keeps the old instance and raises nothing.
                if (Equals(value, _Data)) return;
                _Data = value;
                NotifyPropertyChanged();
            }
        }

        private DateTime _LogTime;
        [DataMember]
        public DateTime LogTime
        {
            get => _LogTime;
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A value with the same
                // ticks but a different Kind counts as unchanged and is not stored.
                if (Equals(value, _LogTime)) return;
                _LogTime = value;
                NotifyPropertyChanged();
            }
        }

        private DateTime? _StartTime;
        [DataMember]
        public DateTime? StartTime
        {
            get => _StartTime;
            set
            {
                if (Equals(value, _StartTime)) return;
                _StartTime = value;
                NotifyPropertyChanged();
            }
        }

        private DateTime? _AckTime;
        [DataMember]
        public DateTime? AckTime
        {
            get => _AckTime;
            set
            {
                if (Equals(value, _AckTime)) return;
                _AckTime = value;
                NotifyPropertyChanged();
            }
        }

        private bool? _CanClearAlarm;
        [DataMember]
        public bool? CanClearAlarm
        {
            get => _CanClearAlarm;
            set
            {
                if (Equals(value, _CanClearAlarm)) return;
                _CanClearAlarm = value;
                NotifyPropertyChanged();
            }
        }

        private List<ElementInfo> _ElementsInfo;
        [DataMember]
        public List<ElementInfo> ElementsInfo
        {
            get => _ElementsInfo;
            set
            {
                // Lists compare by reference. Assigning another list with the same entries still
                // notifies, while adding to the current list in place never passes through this
                // setter.
                if (Equals(value, _ElementsInfo)) return;
                _ElementsInfo = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Private, yet marked for both Json.NET and the data-contract serializer, so the
        /// identifier travels with the object without being public.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<EventLog>.Equals(EventLog other)
        {
            // Reached through IEquatable<EventLog>, for example by
            // EqualityComparer<EventLog>.Default in List.Contains. When an identifier is set, two
            // records are equal exactly when their identifiers match, whatever their other fields
            // hold.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals(other);
        }
    }
}
