/*
 * Holds the settings of one kind of event: its name and text, a nullable alarm flag, trace, user
 * action and failure flags, a priority, the id of its group, an optional IccId and four
 * notification channel flags. All properties share one setter pattern that compares with
 * Object.Equals, stores only on a change and then raises NotifyPropertyChanged with the matching
 * name. The type is set up for binary, data-contract and Json.NET serialization with reference
 * tracking. Its explicit typed equality uses a private GUID identifier when one is set.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;
namespace SYTAREX.Domain {
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    public partial class EventType : ModelBase<EventType>, IEquatable<EventType>, ITrackable, IValidatedModel {
    
        #region Primitive Properties
    
        /// <summary>
        /// Both serializers carry it because of its attributes, even though it is private.
        /// </summary>
        [JsonProperty]
        [DataMember]
	    private Guid _entityIdentity = default(Guid);

	    private int _Id;
	    public int GetId() {
            return this.Id;
        }
        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // This early return keeps notifications to real changes: 3 to 3 is silent, while 3
                // to 4 stores the value and raises one event named "Id".
                if (Object.Equals(value, _Id))
                    return;                
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
    
	    private string _Name;
	    /// <summary>
        /// Gets or sets the Name value.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (Object.Equals(value, _Name))
                    return;                
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
    
	    /// <summary>
	    /// Text is a separate string from Name and has its own notification; strings compare by
	    /// content, so an equal copy assigned from elsewhere raises nothing.
	    /// </summary>
	    private string _Text;
	    /// <summary>
        /// Gets or sets the Text value.
        /// </summary>
        [DataMember]
        public string Text
        {
            get { return _Text; }
            set
            {
                if (Object.Equals(value, _Text))
                    return;                
                _Text = value;
                NotifyPropertyChanged("Text");
            }
        }
    
	    /// <summary>
	    /// Three-state: null, true and false are distinct values, so moving from null to false
	    /// counts as a change and notifies, while false to false does not.
	    /// </summary>
	    private Nullable<bool> _Alarm;
	    /// <summary>
        /// Gets or sets the Alarm value.
        /// </summary>
        [DataMember]
        public Nullable<bool> Alarm
        {
            get { return _Alarm; }
            set
            {
                if (Object.Equals(value, _Alarm))
                    return;                
                _Alarm = value;
                NotifyPropertyChanged("Alarm");
            }
        }
    
	    /// <summary>
	    /// Trace, UserAction and Failure are plain bools that default to false, unlike the nullable
	    /// Alarm above.
	    /// </summary>
	    private bool _Trace;
	    /// <summary>
        /// Gets or sets the Trace value.
        /// </summary>
        [DataMember]
        public bool Trace
        {
            get { return _Trace; }
            set
            {
                if (Object.Equals(value, _Trace))
                    return;                
                _Trace = value;
                NotifyPropertyChanged("Trace");
            }
        }
    
	    private bool _UserAction;
	    /// <summary>
        /// Gets or sets the UserAction value.
        /// </summary>
        [DataMember]
        public bool UserAction
        {
            get { return _UserAction; }
            set
            {
                if (Object.Equals(value, _UserAction))
                    return;                
                _UserAction = value;
                NotifyPropertyChanged("UserAction");
            }
        }
    
	    private bool _Failure;
	    /// <summary>
        /// Gets or sets the Failure value.
        /// </summary>
        [DataMember]
        public bool Failure
        {
            get { return _Failure; }
            set
            {
                if (Object.Equals(value, _Failure))
                    return;                
                _Failure = value;
                NotifyPropertyChanged("Failure");
            }
        }
    
	    /// <summary>
	    /// The setter accepts any int value, so any ordering or limits on priority belong to the
	    /// code that reads it.
	    /// </summary>
	    private int _Priority;
	    /// <summary>
        /// Gets or sets the Priority value.
        /// </summary>
        [DataMember]
        public int Priority
        {
            get { return _Priority; }
            set
            {
                if (Object.Equals(value, _Priority))
                    return;                
                _Priority = value;
                NotifyPropertyChanged("Priority");
            }
        }
    
	    /// <summary>
	    /// A plain int, not nullable, so a group that was never set reads as 0; this class keeps no
	    /// navigation object for it.
	    /// </summary>
	    private int _GroupId;
	    /// <summary>
        /// Gets or sets the GroupId value.
        /// </summary>
        [DataMember]
        public int GroupId
        {
            get { return _GroupId; }
            set
            {
                if (Object.Equals(value, _GroupId))
                    return;                
                _GroupId = value;
                NotifyPropertyChanged("GroupId");
            }
        }
    
	    /// <summary>
	    /// Nullable, so null and 0 are distinct and assigning 0 in place of null notifies.
	    /// </summary>
	    private Nullable<int> _IccId;
	    /// <summary>
        /// Gets or sets the IccId value.
        /// </summary>
        [DataMember]
        public Nullable<int> IccId
        {
            get { return _IccId; }
            set
            {
                if (Object.Equals(value, _IccId))
                    return;                
                _IccId = value;
                NotifyPropertyChanged("IccId");
            }
        }
    
	    /// <summary>
	    /// The four Notify flags are independent booleans, each with its own notification name, so
	    /// changing two of them raises two separate events.
	    /// </summary>
	    private bool _NotifyPopup;
	    /// <summary>
        /// Gets or sets the NotifyPopup value.
        /// </summary>
        [DataMember]
        public bool NotifyPopup
        {
            get { return _NotifyPopup; }
            set
            {
                if (Object.Equals(value, _NotifyPopup))
                    return;                
                _NotifyPopup = value;
                NotifyPropertyChanged("NotifyPopup");
            }
        }
    
	    private bool _NotifyEmail;
	    /// <summary>
        /// Gets or sets the NotifyEmail value.
        /// </summary>
        [DataMember]
        public bool NotifyEmail
        {
            get { return _NotifyEmail; }
            set
            {
                if (Object.Equals(value, _NotifyEmail))
                    return;                
                _NotifyEmail = value;
                NotifyPropertyChanged("NotifyEmail");
            }
        }
    
	    private bool _NotifySMS;
	    /// <summary>
        /// Gets or sets the NotifySMS value.
        /// </summary>
        [DataMember]
        public bool NotifySMS
        {
            get { return _NotifySMS; }
            set
            {
                if (Object.Equals(value, _NotifySMS))
                    return;                
                _NotifySMS = value;
                NotifyPropertyChanged("NotifySMS");
            }
        }
    
	    private bool _NotifyPager;
	    /// <summary>
        /// Gets or sets the NotifyPager value.
        /// </summary>
        [DataMember]
        public bool NotifyPager
        {
            get { return _NotifyPager; }
            set
            {
                if (Object.Equals(value, _NotifyPager))
                    return;                
                _NotifyPager = value;
                NotifyPropertyChanged("NotifyPager");
            }
        }
    
	    private int _TimeStamp;
	    /// <summary>
        /// Gets or sets the TimeStamp value.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Object.Equals(value, _TimeStamp))
                    return;                
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
    
        /// <summary>
        /// The typed Equals below reads this private GUID, not _entityIdentity.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// With EntityIdentifier set, equality is GUID equality, so two instances with identical
        /// settings but different GUIDs are unequal; with Guid.Empty the call falls back to
        /// Equals(object). Because the implementation is explicit, it is reached only through
        /// IEquatable&lt;EventType&gt;.
        /// </summary>
        bool IEquatable<EventType>.Equals(EventType other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }

        #endregion
    }
}
