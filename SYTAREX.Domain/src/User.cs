/*
 * Holds a change-tracked, serializable user record. Each scalar property keeps its value in a
 * private backing field, and its setter calls the base class's NotifyPropertyChanged only when the
 * new value differs from the stored one. The constructor creates two child collections and adds
 * their names to the base class's ExcludedProperties list. Each collection is linked back to this
 * instance through SetOwner whenever it is assigned. Equality through IEquatable uses a serialized
 * Guid identifier when one is set and otherwise defers to a general Equals overload. The
 * attributes serve both the data contract serializer and Json.NET, and both keep object
 * references.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Both IsReference flags make the serializers write an id for this object the first time and a
    /// reference on later occurrences. That way the same User reached twice in one graph
    /// deserializes as one instance. Changing either flag changes the serialized shape.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models",
        IsReference = true)]
    public class User : ModelBase<User>, IEquatable<User>, ITrackable, IValidatedModel
    {

        /// <summary>
        /// Returns the same value as the Id property. On a new instance that is 0 until Id is
        /// assigned, because int fields default to zero.
        /// </summary>
        public Int32 GetId()
        {
            return Id;
        }

        /// <summary>
        /// Both collections are assigned through their property setters rather than the backing
        /// fields. A fresh collection is never equal to the initial null, so each passes the guard,
        /// raises its notification and gets SetOwner before the names are added to
        /// ExcludedProperties.
        /// </summary>
        public User()
        {
            UserGetEvents = new ChangeTrackingCollection<UserGetEvent>();
            UserRoleDomains = new ChangeTrackingCollection<UserRoleDomain>();
            // These strings are the same literals passed to NotifyPropertyChanged and SetOwner
            // below. If a collection property is renamed without updating them, the list names a
            // property that no longer exists.
            ExcludedProperties.Add("UserGetEvents");
            ExcludedProperties.Add("UserRoleDomains");
        }

        /// <summary>
        /// Every scalar property below has this shape: a private field holds the value, and the
        /// setter returns early on an equal value. So reassigning the current value makes no
        /// NotifyPropertyChanged call.
        /// </summary>
        private int _Id;
        [DataMember]
        public int Id 
        { 
            get { return _Id; } 
            set 
            {
                // Object.Equals boxes both ints and compares them by value. For example, setting
                // Id to 5 when it already holds 5 returns here, while setting it to 6 stores the
                // value and notifies with the literal "Id". That literal must stay in step with
                // the property name.
                if (Object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private string _Login;
        [DataMember]
        public string Login 
        { 
            get { return _Login; } 
            set 
            {
                // For strings, Object.Equals compares content ordinally and case-sensitively. So
                // changing "abc" to "ABC" notifies, and null and the empty string count as
                // different values.
                if (Object.Equals(value, _Login)) return;
                _Login = value;
                NotifyPropertyChanged("Login");
            }
        }

        private string _Password;
        [DataMember]
        public string Password 
        { 
            get { return _Password; } 
            set 
            {
                if (Object.Equals(value, _Password)) return;
                _Password = value;
                NotifyPropertyChanged("Password");
            }
        }

        private string _ApiPassword;
        [DataMember]
        public string ApiPassword 
        { 
            get { return _ApiPassword; } 
            set 
            {
                if (Object.Equals(value, _ApiPassword)) return;
                _ApiPassword = value;
                NotifyPropertyChanged("ApiPassword");
            }
        }

        private string _PasswordCurrentData;
        [DataMember]
        public string PasswordCurrentData 
        { 
            get { return _PasswordCurrentData; } 
            set 
            {
                if (Object.Equals(value, _PasswordCurrentData)) return;
                _PasswordCurrentData = value;
                NotifyPropertyChanged("PasswordCurrentData");
            }
        }

        private string _TabsLayout;
        [DataMember]
        public string TabsLayout 
        { 
            get { return _TabsLayout; } 
            set 
            {
                if (Object.Equals(value, _TabsLayout)) return;
                _TabsLayout = value;
                NotifyPropertyChanged("TabsLayout");
            }
        }

        private string _FirstName;
        [DataMember]
        public string FirstName 
        { 
            get { return _FirstName; } 
            set 
            {
                if (Object.Equals(value, _FirstName)) return;
                _FirstName = value;
                NotifyPropertyChanged("FirstName");
            }
        }

        private string _LastName;
        [DataMember]
        public string LastName 
        { 
            get { return _LastName; } 
            set 
            {
                if (Object.Equals(value, _LastName)) return;
                _LastName = value;
                NotifyPropertyChanged("LastName");
            }
        }

        private string _Phone;
        [DataMember]
        public string Phone 
        { 
            get { return _Phone; } 
            set 
            {
                if (Object.Equals(value, _Phone)) return;
                _Phone = value;
                NotifyPropertyChanged("Phone");
            }
        }

        private string _CellPhone;
        [DataMember]
        public string CellPhone 
        { 
            get { return _CellPhone; } 
            set 
            {
                if (Object.Equals(value, _CellPhone)) return;
                _CellPhone = value;
                NotifyPropertyChanged("CellPhone");
            }
        }

        private string _EMail;
        [DataMember]
        public string EMail 
        { 
            get { return _EMail; } 
            set 
            {
                if (Object.Equals(value, _EMail)) return;
                _EMail = value;
                NotifyPropertyChanged("EMail");
            }
        }

        private string _UserId;
        [DataMember]
        public string UserId 
        { 
            get { return _UserId; } 
            set 
            {
                if (Object.Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// Boolean properties from here on use the same guard. A bool field starts false, so
        /// setting false on a new instance returns early and raises nothing.
        /// </summary>
        private bool _Active;
        [DataMember]
        public bool Active 
        { 
            get { return _Active; } 
            set 
            {
                if (Object.Equals(value, _Active)) return;
                _Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        private bool _CanLogin;
        [DataMember]
        public bool CanLogin 
        { 
            get { return _CanLogin; } 
            set 
            {
                if (Object.Equals(value, _CanLogin)) return;
                _CanLogin = value;
                NotifyPropertyChanged("CanLogin");
            }
        }

        private string _Fax;
        [DataMember]
        public string Fax 
        { 
            get { return _Fax; } 
            set 
            {
                if (Object.Equals(value, _Fax)) return;
                _Fax = value;
                NotifyPropertyChanged("Fax");
            }
        }

        private bool _Supervisor;
        [DataMember]
        public bool Supervisor 
        { 
            get { return _Supervisor; } 
            set 
            {
                if (Object.Equals(value, _Supervisor)) return;
                _Supervisor = value;
                NotifyPropertyChanged("Supervisor");
            }
        }

        private bool _Technician;
        [DataMember]
        public bool Technician 
        { 
            get { return _Technician; } 
            set 
            {
                if (Object.Equals(value, _Technician)) return;
                _Technician = value;
                NotifyPropertyChanged("Technician");
            }
        }

        private bool _CanDoScopeOperation;
        [DataMember]
        public bool CanDoScopeOperation 
        { 
            get { return _CanDoScopeOperation; } 
            set 
            {
                if (Object.Equals(value, _CanDoScopeOperation)) return;
                _CanDoScopeOperation = value;
                NotifyPropertyChanged("CanDoScopeOperation");
            }
        }

        private string _Language;
        [DataMember]
        public string Language 
        { 
            get { return _Language; } 
            set 
            {
                if (Object.Equals(value, _Language)) return;
                _Language = value;
                NotifyPropertyChanged("Language");
            }
        }

        private bool _SMSRemoteAccess;
        [DataMember]
        public bool SMSRemoteAccess 
        { 
            get { return _SMSRemoteAccess; } 
            set 
            {
                if (Object.Equals(value, _SMSRemoteAccess)) return;
                _SMSRemoteAccess = value;
                NotifyPropertyChanged("SMSRemoteAccess");
            }
        }

        private bool _SMSRecieveEvents;
        [DataMember]
        public bool SMSRecieveEvents 
        { 
            get { return _SMSRecieveEvents; } 
            set 
            {
                if (Object.Equals(value, _SMSRecieveEvents)) return;
                _SMSRecieveEvents = value;
                NotifyPropertyChanged("SMSRecieveEvents");
            }
        }

        private bool _OPCAccess;
        [DataMember]
        public bool OPCAccess 
        { 
            get { return _OPCAccess; } 
            set 
            {
                if (Object.Equals(value, _OPCAccess)) return;
                _OPCAccess = value;
                NotifyPropertyChanged("OPCAccess");
            }
        }

        private bool _EmailRecieveEvents;
        [DataMember]
        public bool EmailRecieveEvents 
        { 
            get { return _EmailRecieveEvents; } 
            set 
            {
                if (Object.Equals(value, _EmailRecieveEvents)) return;
                _EmailRecieveEvents = value;
                NotifyPropertyChanged("EmailRecieveEvents");
            }
        }

        private bool _Public;
        [DataMember]
        public bool Public 
        { 
            get { return _Public; } 
            set 
            {
                if (Object.Equals(value, _Public)) return;
                _Public = value;
                NotifyPropertyChanged("Public");
            }
        }

        private string _Email2SMS;
        [DataMember]
        public string Email2SMS 
        { 
            get { return _Email2SMS; } 
            set 
            {
                if (Object.Equals(value, _Email2SMS)) return;
                _Email2SMS = value;
                NotifyPropertyChanged("Email2SMS");
            }
        }

        private string _Email2SmsHeader;
        [DataMember]
        public string Email2SmsHeader 
        { 
            get { return _Email2SmsHeader; } 
            set 
            {
                if (Object.Equals(value, _Email2SmsHeader)) return;
                _Email2SmsHeader = value;
                NotifyPropertyChanged("Email2SmsHeader");
            }
        }

        /// <summary>
        /// Like the other ints, this starts at 0 and is compared by value. Nothing in this class
        /// sets or increments it; it changes only when assigned from outside.
        /// </summary>
        private int _TimeStamp;
        [DataMember]
        public int TimeStamp 
        { 
            get { return _TimeStamp; } 
            set 
            {
                if (Object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        private bool _RemoteControl;
        [DataMember]
        public bool RemoteControl 
        { 
            get { return _RemoteControl; } 
            set 
            {
                if (Object.Equals(value, _RemoteControl)) return;
                _RemoteControl = value;
                NotifyPropertyChanged("RemoteControl");
            }
        }

        private bool _WebApiAccess;
        [DataMember]
        public bool WebApiAccess 
        { 
            get { return _WebApiAccess; } 
            set 
            {
                if (Object.Equals(value, _WebApiAccess)) return;
                _WebApiAccess = value;
                NotifyPropertyChanged("WebApiAccess");
            }
        }

        /// <summary>
        /// Assigning the same collection instance returns early. A different instance replaces the
        /// field and notifies, and then, if it is not null, SetOwner is called so the collection is
        /// linked to this User under the given property name.
        /// </summary>
        private ChangeTrackingCollection<UserGetEvent> _UserGetEvents;
        [DataMember]
        public ChangeTrackingCollection<UserGetEvent> UserGetEvents 
        { 
            get { return _UserGetEvents; } 
            set 
            {
                if (Object.Equals(value, _UserGetEvents)) return;
                _UserGetEvents = value;
                NotifyPropertyChanged("UserGetEvents");
                // The null check lets callers assign null. The notification still fires, but no
                // owner is set, and the previous collection is no longer held by this field.
                if (_UserGetEvents != null)
                    _UserGetEvents.SetOwner(this, "UserGetEvents");
            }
        }

        /// <summary>
        /// Same pattern as UserGetEvents. The name passed to SetOwner is the one added to
        /// ExcludedProperties in the constructor.
        /// </summary>
        private ChangeTrackingCollection<UserRoleDomain> _UserRoleDomains;
        [DataMember]
        public ChangeTrackingCollection<UserRoleDomain> UserRoleDomains 
        { 
            get { return _UserRoleDomains; } 
            set 
            {
                if (Object.Equals(value, _UserRoleDomains)) return;
                _UserRoleDomains = value;
                NotifyPropertyChanged("UserRoleDomains");
                if (_UserRoleDomains != null)
                    _UserRoleDomains.SetOwner(this, "UserRoleDomains");
            }
        }

        /// <summary>
        /// A nullable double boxes to null when empty and to a double otherwise. Object.Equals
        /// therefore treats null and null as equal, null and 0.0 as different, and two numbers
        /// through Double.Equals.
        /// </summary>
        private Nullable<Double> _Longitude;
        [DataMember]
        public Nullable<Double> Longitude 
        { 
            get { return _Longitude; } 
            set 
            {
                // Double.Equals treats NaN as equal to NaN, so assigning double.NaN twice notifies
                // only the first time. The == operator would report them unequal.
                if (Object.Equals(value, _Longitude)) return;
                _Longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }

        private Nullable<Double> _Latitude;
        [DataMember]
        public Nullable<Double> Latitude 
        { 
            get { return _Latitude; } 
            set 
            {
                if (Object.Equals(value, _Latitude)) return;
                _Latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        private Nullable<Double> _Zoom;
        [DataMember]
        public Nullable<Double> Zoom 
        { 
            get { return _Zoom; } 
            set 
            {
                if (Object.Equals(value, _Zoom)) return;
                _Zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        private Nullable<Double> _LabelZoom;
        [DataMember]
        public Nullable<Double> LabelZoom 
        { 
            get { return _LabelZoom; } 
            set 
            {
                if (Object.Equals(value, _LabelZoom)) return;
                _LabelZoom = value;
                NotifyPropertyChanged("LabelZoom");
            }
        }

        /// <summary>
        /// Nullable ints start as null rather than 0, so going from null to 0 counts as a change
        /// and notifies. The setter applies no range check, so negative numbers are stored as
        /// given.
        /// </summary>
        private Nullable<Int32> _MaximumTimeForManualOpen;
        [DataMember]
        public Nullable<Int32> MaximumTimeForManualOpen 
        { 
            get { return _MaximumTimeForManualOpen; } 
            set 
            {
                if (Object.Equals(value, _MaximumTimeForManualOpen)) return;
                _MaximumTimeForManualOpen = value;
                NotifyPropertyChanged("MaximumTimeForManualOpen");
            }
        }

        private bool _CanOpenValveForever;
        [DataMember]
        public bool CanOpenValveForever 
        { 
            get { return _CanOpenValveForever; } 
            set 
            {
                if (Object.Equals(value, _CanOpenValveForever)) return;
                _CanOpenValveForever = value;
                NotifyPropertyChanged("CanOpenValveForever");
            }
        }

        private Nullable<Int32> _MaximumTimeForClosingLine;
        [DataMember]
        public Nullable<Int32> MaximumTimeForClosingLine 
        { 
            get { return _MaximumTimeForClosingLine; } 
            set 
            {
                if (Object.Equals(value, _MaximumTimeForClosingLine)) return;
                _MaximumTimeForClosingLine = value;
                NotifyPropertyChanged("MaximumTimeForClosingLine");
            }
        }

        private bool _CanStopLineForever;
        [DataMember]
        public bool CanStopLineForever 
        { 
            get { return _CanStopLineForever; } 
            set 
            {
                if (Object.Equals(value, _CanStopLineForever)) return;
                _CanStopLineForever = value;
                NotifyPropertyChanged("CanStopLineForever");
            }
        }

        private bool _CanDefinePasswordPolicy;
        [DataMember]
        public bool CanDefinePasswordPolicy 
        { 
            get { return _CanDefinePasswordPolicy; } 
            set 
            {
                if (Object.Equals(value, _CanDefinePasswordPolicy)) return;
                _CanDefinePasswordPolicy = value;
                NotifyPropertyChanged("CanDefinePasswordPolicy");
            }
        }

        private bool _CanEditSmsNotifications;
        [DataMember]
        public bool CanEditSmsNotifications 
        { 
            get { return _CanEditSmsNotifications; } 
            set 
            {
                if (Object.Equals(value, _CanEditSmsNotifications)) return;
                _CanEditSmsNotifications = value;
                NotifyPropertyChanged("CanEditSmsNotifications");
            }
        }

        private string _Code2FA;
        [DataMember]
        public string Code2FA 
        { 
            get { return _Code2FA; } 
            set 
            {
                if (Object.Equals(value, _Code2FA)) return;
                _Code2FA = value;
                NotifyPropertyChanged("Code2FA");
            }
        }

        private string _Code2FA_Next;
        [DataMember]
        public string Code2FA_Next 
        { 
            get { return _Code2FA_Next; } 
            set 
            {
                if (Object.Equals(value, _Code2FA_Next)) return;
                _Code2FA_Next = value;
                NotifyPropertyChanged("Code2FA_Next");
            }
        }

        /// <summary>
        /// Nullable DateTime values are compared with DateTime.Equals, which looks only at ticks
        /// and ignores Kind. Replacing a local time with a UTC time of the same ticks returns early
        /// and raises no notification.
        /// </summary>
        private Nullable<DateTime> _Code2FA_ReplaceDate;
        [DataMember]
        public Nullable<DateTime> Code2FA_ReplaceDate 
        { 
            get { return _Code2FA_ReplaceDate; } 
            set 
            {
                if (Object.Equals(value, _Code2FA_ReplaceDate)) return;
                _Code2FA_ReplaceDate = value;
                NotifyPropertyChanged("Code2FA_ReplaceDate");
            }
        }

        /// <summary>
        /// Unlike the nullable time limits above, this int always holds a value and starts at 0 on
        /// a new instance.
        /// </summary>
        private int _StopLineDefault;
        [DataMember]
        public int StopLineDefault 
        { 
            get { return _StopLineDefault; } 
            set 
            {
                if (Object.Equals(value, _StopLineDefault)) return;
                _StopLineDefault = value;
                NotifyPropertyChanged("StopLineDefault");
            }
        }

        /// <summary>
        /// Stored as a plain string, so any structure inside it is opaque to this class. Any change
        /// of text, even whitespace, counts as a change and notifies.
        /// </summary>
        private string _UserWebFilterViews;
        [DataMember]
        public string UserWebFilterViews 
        { 
            get { return _UserWebFilterViews; } 
            set 
            {
                if (Object.Equals(value, _UserWebFilterViews)) return;
                _UserWebFilterViews = value;
                NotifyPropertyChanged("UserWebFilterViews");
            }
        }

        private string _UserDesktopFilterViews;
        [DataMember]
        public string UserDesktopFilterViews 
        { 
            get { return _UserDesktopFilterViews; } 
            set 
            {
                if (Object.Equals(value, _UserDesktopFilterViews)) return;
                _UserDesktopFilterViews = value;
                NotifyPropertyChanged("UserDesktopFilterViews");
            }
        }

        /// <summary>
        /// The eight alarm-level bounds below are independent nullable doubles. The setters do not
        /// compare a minimum with its maximum, so they can be assigned in any order.
        /// </summary>
        private Nullable<Double> _MinYearAlarmLevel;
        [DataMember]
        public Nullable<Double> MinYearAlarmLevel 
        { 
            get { return _MinYearAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MinYearAlarmLevel)) return;
                _MinYearAlarmLevel = value;
                NotifyPropertyChanged("MinYearAlarmLevel");
            }
        }

        private Nullable<Double> _MaxYearAlarmLevel;
        [DataMember]
        public Nullable<Double> MaxYearAlarmLevel 
        { 
            get { return _MaxYearAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MaxYearAlarmLevel)) return;
                _MaxYearAlarmLevel = value;
                NotifyPropertyChanged("MaxYearAlarmLevel");
            }
        }

        private Nullable<Double> _MinMonthAlarmLevel;
        [DataMember]
        public Nullable<Double> MinMonthAlarmLevel 
        { 
            get { return _MinMonthAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MinMonthAlarmLevel)) return;
                _MinMonthAlarmLevel = value;
                NotifyPropertyChanged("MinMonthAlarmLevel");
            }
        }

        private Nullable<Double> _MaxMonthAlarmLevel;
        [DataMember]
        public Nullable<Double> MaxMonthAlarmLevel 
        { 
            get { return _MaxMonthAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MaxMonthAlarmLevel)) return;
                _MaxMonthAlarmLevel = value;
                NotifyPropertyChanged("MaxMonthAlarmLevel");
            }
        }

        private Nullable<Double> _MinWeekAlarmLevel;
        [DataMember]
        public Nullable<Double> MinWeekAlarmLevel 
        { 
            get { return _MinWeekAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MinWeekAlarmLevel)) return;
                _MinWeekAlarmLevel = value;
                NotifyPropertyChanged("MinWeekAlarmLevel");
            }
        }

        private Nullable<Double> _MaxWeekAlarmLevel;
        [DataMember]
        public Nullable<Double> MaxWeekAlarmLevel 
        { 
            get { return _MaxWeekAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MaxWeekAlarmLevel)) return;
                _MaxWeekAlarmLevel = value;
                NotifyPropertyChanged("MaxWeekAlarmLevel");
            }
        }

        private Nullable<Double> _MinDayAlarmLevel;
        [DataMember]
        public Nullable<Double> MinDayAlarmLevel 
        { 
            get { return _MinDayAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MinDayAlarmLevel)) return;
                _MinDayAlarmLevel = value;
                NotifyPropertyChanged("MinDayAlarmLevel");
            }
        }

        private Nullable<Double> _MaxDayAlarmLevel;
        [DataMember]
        public Nullable<Double> MaxDayAlarmLevel 
        { 
            get { return _MaxDayAlarmLevel; } 
            set 
            {
                if (Object.Equals(value, _MaxDayAlarmLevel)) return;
                _MaxDayAlarmLevel = value;
                NotifyPropertyChanged("MaxDayAlarmLevel");
            }
        }

        /// <summary>
        /// JsonProperty and DataMember opt this private field into serialization for both Json.NET
        /// and the data contract serializer, even though it has no public accessor.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// A private auto-property serialized by both serializers. IsRequired = false lets the data
        /// contract serializer accept input without it, leaving the empty Guid, which makes Equals
        /// below take its fallback path.
        /// </summary>
        [JsonProperty, DataMember(IsRequired = false)]
        Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This is an explicit interface implementation. It is reached only through an
        /// IEquatable&lt;User&gt; reference, as generic collections and default equality comparers
        /// use, and not through a plain call on a User variable.
        /// </summary>
        bool IEquatable<User>.Equals(User other)
        {
            // Only this instance's identifier is checked. If it is set, two users with the same
            // Guid are equal whatever their other fields hold. A user with the empty Guid falls
            // through even when other has an identifier.
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }
            // Binds to a non-interface Equals overload rather than this explicit implementation,
            // which cannot be called by name inside the class, so this line does not re-enter this
            // method.
            return this.Equals(other);
        }
        
    }
}
