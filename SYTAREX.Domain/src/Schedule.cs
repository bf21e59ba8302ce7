/*
 * Describes a named schedule, with a description, an optional integer Type, a PredefinedId and a
 * TimeStamp, together with its ScheduleDetail children held in a change-tracking collection. The
 * constructor creates that collection through the property setter, so the collection is bound to
 * this schedule as its owner from the start. Scalar setters skip equal values and otherwise call
 * NotifyPropertyChanged with the property's name. Serialization preserves object references, and
 * equality compares a serialized EntityIdentifier Guid when one is set.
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
    public class Schedule : ModelBase<Schedule>, IEquatable<Schedule>, ITrackable, IValidatedModel, IElement
    {
        private int _Id;
        private string _Name;
        private string _Description;
        private int? _Type;
        private int _PredefinedId;
        private int _TimeStamp;
        private ChangeTrackingCollection<ScheduleDetail> _ScheduleDetails;
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Assigning through ScheduleDetails rather than the field runs the setter, so the new
        /// collection is registered with SetOwner. The name "ScheduleDetails" is then added to
        /// ExcludedProperties.
        /// </summary>
        public Schedule()
        {
            ScheduleDetails = new ChangeTrackingCollection<ScheduleDetail>();
            ExcludedProperties.Add("ScheduleDetails");
        }

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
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
                if (Equals(value, _Name)) return;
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
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [DataMember]
        public int? Type
        {
            get { return _Type; }
            set
            {
                // For the nullable Type, the boxed Equals treats two nulls as equal, so assigning
                // null while Type is already null returns without notifying.
                if (Equals(value, _Type)) return;
                _Type = value;
                NotifyPropertyChanged("Type");
            }
        }

        [DataMember]
        public int PredefinedId
        {
            get { return _PredefinedId; }
            set
            {
                if (Equals(value, _PredefinedId)) return;
                _PredefinedId = value;
                NotifyPropertyChanged("PredefinedId");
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

        /// <summary>
        /// The setter stores the new collection and notifies, then calls SetOwner(this,
        /// "ScheduleDetails") on it. A null assignment is stored and notified, but it skips that
        /// ownership step.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<ScheduleDetail> ScheduleDetails
        {
            get { return _ScheduleDetails; }
            set
            {
                if (Equals(value, _ScheduleDetails)) return;
                _ScheduleDetails = value;
                NotifyPropertyChanged("ScheduleDetails");
                if (_ScheduleDetails != null) _ScheduleDetails.SetOwner(this, "ScheduleDetails");
            }
        }

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// Once EntityIdentifier is set, equality depends on it alone; before that, Equals(other)
        /// goes to the instance Equals(object).
        /// </summary>
        bool IEquatable<Schedule>.Equals(Schedule other)
        {
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }

            return Equals(other);
        }
    }
}
