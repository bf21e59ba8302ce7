/*
 * Holds one schedule detail record as a change-tracked entity that can be serialized by both
 * Json.NET and DataContract. Each primitive setter ignores a value equal to the current one and
 * otherwise stores it and calls NotifyPropertyChanged from ModelBase. Assigning Schedule also
 * rebuilds a single-item tracking collection and copies the schedule's Id into ScheduleId.
 * Equality through IEquatable compares EntityIdentifier when one is set and otherwise defers to
 * Equals(object).
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using TrackableEntities;
using TrackableEntities.Client;

#pragma warning disable 0169
namespace SYTAREX.Domain {
    #region ScheduleDetail

    /// <summary>
    /// ScheduleDetail Entity Data Model
    /// </summary>
    [JsonObject(IsReference = true), DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true), Serializable]
    public class ScheduleDetail: ModelBase<ScheduleDetail>, IEquatable<ScheduleDetail>, ITrackable, IValidatedModel
        { 

        public ScheduleDetail()
        {
            // Lists Schedule and ScheduleChangeTracker, the two members below that refer to the
            // owning schedule, in ParentProperties inherited from ModelBase.
            ParentProperties.Add("Schedule");
            ParentProperties.Add("ScheduleChangeTracker");
        
        }

        public int GetId() {
            return Id;
        }

    
	    #region Primitive Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // The early return means reassigning the same value raises no property-changed
                // notification; every setter in this class follows this pattern.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        } 
        private int _Id;
    
        [DataMember]
        public int StartTime
        {
            get { return _StartTime; }
            set
            {
                if (Equals(value, _StartTime)) return;
                _StartTime = value;
                NotifyPropertyChanged("StartTime");
            }
        }
        private int _StartTime;
    
        [DataMember]
        public int? EndTime
        {
            get { return _EndTime; }
            set
            {
                if (Equals(value, _EndTime)) return;
                _EndTime = value;
                NotifyPropertyChanged("EndTime");
            }
        }
        private int? _EndTime;
    
        [DataMember]
        public int? Frequency
        {
            get { return _Frequency; }
            set
            {
                if (Equals(value, _Frequency)) return;
                _Frequency = value;
                NotifyPropertyChanged("Frequency");
            }
        }
        private int? _Frequency;
    
        [DataMember]
        public int ScheduleId
        {
            get { return _ScheduleId; }
            set
            {
                if (Equals(value, _ScheduleId)) return;
                _ScheduleId = value;
                NotifyPropertyChanged("ScheduleId");
            }
        }
        private int _ScheduleId;
    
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
        private int _TimeStamp;
    

        #endregion
    
    
        #region Navigation Properties
    
        [DataMember]
        public Schedule Schedule
        {
            get { return _Schedule; }
            set
            {
                if (Equals(value, _Schedule)) return;
                _Schedule = value;
                // A non-null schedule is wrapped in a new one-item ChangeTrackingCollection. A
                // null schedule leaves ScheduleChangeTracker null.
                ScheduleChangeTracker = _Schedule == null ? null :
                    new ChangeTrackingCollection<Schedule> {_Schedule};
                NotifyPropertyChanged("Schedule");
                // ScheduleId is assigned after the Schedule notification, so it raises its own
                // notification when the id changes. For example, a detail with ScheduleId 7 that
                // is given Schedule = null ends with ScheduleId 0.
                if (_Schedule != null)
                    ScheduleId = _Schedule.Id;
                else ScheduleId = default(int);		    
            }
        }
        private Schedule _Schedule;

        private ChangeTrackingCollection<Schedule> ScheduleChangeTracker { get; set; }
        #endregion
    	
        // This entity implements the IEquatable interface so it can be used as a key in a dictionary.

        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<ScheduleDetail>.Equals(ScheduleDetail other)
        {
            // When EntityIdentifier holds anything other than its default, equality needs a
            // non-null other with the same identifier. Id and the other properties are not
            // compared.
            if (this.EntityIdentifier != default(Guid))
            {
                return (other != null && this.EntityIdentifier == other.EntityIdentifier);
            }
            // With no identifier set, the result comes from Equals(object), which also handles a
            // null other.
            return this.Equals((object)other);
        }
    }
    #endregion

}
