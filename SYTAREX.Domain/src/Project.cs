/*
 * Holds one project's settings as change-notifying properties: naming, map position, mail and SMS
 * delivery, time zone, display units and decimal places, scheduling and login options. Every
 * public property uses the same setter path. The setter compares the incoming value with its
 * private backing field and returns early when they are equal. Otherwise it stores the value and
 * then calls NotifyPropertyChanged with the property's own name, so listeners get one event per
 * real change. Equality through IEquatable<Project> prefers the private EntityIdentifier and falls
 * back to Equals(object) only while that identifier still has its default value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using TrackableEntities.Client;
using System.Runtime.Serialization;
using TrackableEntities;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// The two SuppressMessage entries switch off StyleCop rules SA1402 and SA1649 for this type.
    /// Serializable lets the binary formatter write every instance field directly, bypassing the
    /// setters. IsReference on both JsonObject and DataContract makes Json.NET and
    /// DataContractSerializer write a shared or cyclic Project once and refer to it by id
    /// afterwards. The explicit contract namespace keeps serialized names independent of the CLR
    /// namespace SYTAREX.Domain.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here."), SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Reviewed. Suppression is OK here.")]
    [System.Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class Project : ModelBase<Project>, IEquatable<Project>, ITrackable, IValidatedModel
    {
        #region Member Variables

        /// <summary>
        /// Backing fields for the public properties, from _Id down to _WebSite; in this class each
        /// is read and written only through its own property. None of them carries DataMember, so
        /// data-contract serialization reads and writes the properties and runs their setters. The
        /// binary formatter copies these fields as they are.
        /// </summary>
        private int _Id;
        private string _Name;
        private string _Description;
        private System.DateTime _WeekNumberDate;
        /// <summary>
        /// A byte, so the week number is confined to 0 through 255 by its type; a wider value must
        /// be converted by the caller before it can be assigned.
        /// </summary>
        private System.Byte _WeekNumber;
        private string _DatabaseVersion;
        private int _GISProvider;
        private string _GISProviderKey;
        private int _GISWebProvider;
        private string _GISWebProviderKey;
        private double _Longitude;
        private double _Latitude;
        private double _Zoom;
        private double _LabelZoom;
        private string _SMTPServer_ServerAddress;
        private bool _SMTPServer_RequireAuthentication;
        private string _SMTPServer_Login;
        private string _SMTPServer_Password;
        private int _SMTPServer_ServerPort;
        private bool _SMTPServer_SSL;
        private string _SMTPServer_FromMailAddress;
        private string _SMTPServer_FromDisplayName;
        private string _SMSModemPort;
        private int _DelayBetweenSMS;
        private bool _UseMailSMS;
        private bool _UseModemSMS;
        private int _SystemType;
        private double _GMTOffset;
        private bool _AutoDaylightSaving;
        private bool _IsDayLightSaving;
        private string _EmailClient_ServerAddress;
        private bool _EmailClient_RequireAuthentication;
        private string _EmailClient_Login;
        private string _EmailClient_Password;
        private int _EmailClient_ServerPort;
        private bool _EmailClient_SSL;
        private string _EmailClient_FromMailAddress;
        private string _EmailClient_FromDisplayName;
        private string _SMS_SMSC;
        private int _WaterFlowUnit;
        private int _WaterQuantityUnit;
        private int _FertFlowUnit;
        private int _FertQuantityUnit;
        private int _DepthUnit;
        /// <summary>
        /// These two are nullable, so "not set" (null) is kept apart from 0 and the setters report
        /// a change between them.
        /// </summary>
        private int? _ProgramUpdateTime;
        private int? _LastTimeForTodayUpdate;
        private int _GroundAreaUnit;
        private int _WaterFlowDecimalPlaces;
        private int _WaterVolumeDecimalPlaces;
        private int _FertFlowDecimalPlaces;
        private int _FertVolumeDecimalPlaces;
        private int _GroundAreaDecimalPlaces;
        private int _UpdateClockDOW;
        private int _UpdateClockHour;
        private int _NamingConvention;
        private int _TimeStamp;
        private int _DepthDecimalPlaces;
        private int _DefaultTimeForManualOpen;
        private int _StopLineDefault;
        /// <summary>
        /// Read and written only by the OneWeekIrrigation property, whose notification carries the
        /// property name rather than this field's name.
        /// </summary>
        private bool _OneWeenIrrigation;
        private string _PasswordPolicy;
        private bool _DoubleAuth;
        private System.Byte _DoubleAuthReplace;
        private bool _ForceEnterInstallationData;
        private string _WebSite;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        #endregion
        #region Primitive Properties

        [DataMember]
        public int Id
        {
            get
            { return _Id; }
            // Every property below repeats this setter. The early return means assigning the
            // current value raises no notification. The field is written before
            // NotifyPropertyChanged, so a handler that reads Id back sees the new value. Example:
            // with Id at 5, assigning 5 returns at once, while assigning 7 stores 7 and then
            // notifies "Id".
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                // The string must match the property name exactly, because it is the only thing
                // that tells listeners which property changed; a listener keyed on "Id" would not
                // hear a change reported under any other name.
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public string Name
        {
            get
            { return _Name; }
            set
            {
                // For strings the comparison is ordinal and case-sensitive, and two nulls count as
                // equal: replacing "Field" with "field" stores and notifies, while replacing null
                // with null returns early.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [DataMember]
        public string Description
        {
            get
            { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [DataMember]
        public System.DateTime WeekNumberDate
        {
            get
            { return _WeekNumberDate; }
            set
            {
                // DateTime equality looks only at the tick count, not at Kind. Assigning a value
                // with the same ticks but a different Kind returns early, so the stored value
                // keeps its old Kind and no notification is raised.
                if (Equals(value, _WeekNumberDate)) return;
                _WeekNumberDate = value;
                NotifyPropertyChanged("WeekNumberDate");
            }
        }

        [DataMember]
        public System.Byte WeekNumber
        {
            get
            { return _WeekNumber; }
            set
            {
                if (Equals(value, _WeekNumber)) return;
                _WeekNumber = value;
                NotifyPropertyChanged("WeekNumber");
            }
        }

        [DataMember]
        public string DatabaseVersion
        {
            get
            { return _DatabaseVersion; }
            set
            {
                // Kept as a string, so versions compare as text: "1.10" replacing "1.1" counts as
                // a change and notifies, even if both would mean the same version numerically.
                if (Equals(value, _DatabaseVersion)) return;
                _DatabaseVersion = value;
                NotifyPropertyChanged("DatabaseVersion");
            }
        }

        [DataMember]
        public int GISProvider
        {
            get
            { return _GISProvider; }
            set
            {
                // GISProvider and GISWebProvider are plain ints, each paired with its own key
                // string. These setters accept any int and do not check a provider number against
                // its key, so the pair can be changed in either order.
                if (Equals(value, _GISProvider)) return;
                _GISProvider = value;
                NotifyPropertyChanged("GISProvider");
            }
        }

        [DataMember]
        public string GISProviderKey
        {
            get
            { return _GISProviderKey; }
            set
            {
                if (Equals(value, _GISProviderKey)) return;
                _GISProviderKey = value;
                NotifyPropertyChanged("GISProviderKey");
            }
        }

        [DataMember]
        public int GISWebProvider
        {
            get
            { return _GISWebProvider; }
            set
            {
                if (Equals(value, _GISWebProvider)) return;
                _GISWebProvider = value;
                NotifyPropertyChanged("GISWebProvider");
            }
        }

        [DataMember]
        public string GISWebProviderKey
        {
            get
            { return _GISWebProviderKey; }
            set
            {
                if (Equals(value, _GISWebProviderKey)) return;
                _GISWebProviderKey = value;
                NotifyPropertyChanged("GISWebProviderKey");
            }
        }

        [DataMember]
        public double Longitude
        {
            get
            { return _Longitude; }
            set
            {
                // For doubles, Equals returns true for NaN against NaN and for 0.0 against -0.0.
                // Assigning NaN again, or flipping the sign of zero, therefore raises no
                // notification.
                if (Equals(value, _Longitude)) return;
                _Longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }

        [DataMember]
        public double Latitude
        {
            get
            { return _Latitude; }
            set
            {
                // Any double is stored as given; the setter does not limit latitude to -90..90 or
                // longitude to -180..180, so range checks belong to whoever assigns it.
                if (Equals(value, _Latitude)) return;
                _Latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        [DataMember]
        public double Zoom
        {
            get
            { return _Zoom; }
            set
            {
                // Zoom and LabelZoom are separate values with separate notifications; changing one
                // leaves the other as it was.
                if (Equals(value, _Zoom)) return;
                _Zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        [DataMember]
        public double LabelZoom
        {
            get
            { return _LabelZoom; }
            set
            {
                if (Equals(value, _LabelZoom)) return;
                _LabelZoom = value;
                NotifyPropertyChanged("LabelZoom");
            }
        }

        [DataMember]
        public string SMTPServer_ServerAddress
        {
            get
            { return _SMTPServer_ServerAddress; }
            set
            {
                // The SMTPServer_ properties form a group of eight settings, and the EmailClient_
                // properties a parallel group of eight with the same shapes. Each setting notifies
                // on its own, so replacing a whole group can raise up to eight separate events.
                if (Equals(value, _SMTPServer_ServerAddress)) return;
                _SMTPServer_ServerAddress = value;
                NotifyPropertyChanged("SMTPServer_ServerAddress");
            }
        }

        [DataMember]
        public bool SMTPServer_RequireAuthentication
        {
            get
            { return _SMTPServer_RequireAuthentication; }
            set
            {
                // Independent of the login and password setters: setting this to false does not
                // clear SMTPServer_Login or SMTPServer_Password, which keep their values.
                if (Equals(value, _SMTPServer_RequireAuthentication)) return;
                _SMTPServer_RequireAuthentication = value;
                NotifyPropertyChanged("SMTPServer_RequireAuthentication");
            }
        }

        [DataMember]
        public string SMTPServer_Login
        {
            get
            { return _SMTPServer_Login; }
            set
            {
                if (Equals(value, _SMTPServer_Login)) return;
                _SMTPServer_Login = value;
                NotifyPropertyChanged("SMTPServer_Login");
            }
        }

        [DataMember]
        public string SMTPServer_Password
        {
            get
            { return _SMTPServer_Password; }
            set
            {
                if (Equals(value, _SMTPServer_Password)) return;
                _SMTPServer_Password = value;
                NotifyPropertyChanged("SMTPServer_Password");
            }
        }

        [DataMember]
        public int SMTPServer_ServerPort
        {
            get
            { return _SMTPServer_ServerPort; }
            set
            {
                // Any int is accepted; no 0..65535 port range is enforced here, so a negative or
                // oversized value is stored and notified like any other.
                if (Equals(value, _SMTPServer_ServerPort)) return;
                _SMTPServer_ServerPort = value;
                NotifyPropertyChanged("SMTPServer_ServerPort");
            }
        }

        [DataMember]
        public bool SMTPServer_SSL
        {
            get
            { return _SMTPServer_SSL; }
            set
            {
                if (Equals(value, _SMTPServer_SSL)) return;
                _SMTPServer_SSL = value;
                NotifyPropertyChanged("SMTPServer_SSL");
            }
        }

        [DataMember]
        public string SMTPServer_FromMailAddress
        {
            get
            { return _SMTPServer_FromMailAddress; }
            set
            {
                if (Equals(value, _SMTPServer_FromMailAddress)) return;
                _SMTPServer_FromMailAddress = value;
                NotifyPropertyChanged("SMTPServer_FromMailAddress");
            }
        }

        [DataMember]
        public string SMTPServer_FromDisplayName
        {
            get
            { return _SMTPServer_FromDisplayName; }
            set
            {
                if (Equals(value, _SMTPServer_FromDisplayName)) return;
                _SMTPServer_FromDisplayName = value;
                NotifyPropertyChanged("SMTPServer_FromDisplayName");
            }
        }

        [DataMember]
        public string SMSModemPort
        {
            get
            { return _SMSModemPort; }
            set
            {
                // Stored as a string, so the modem port name is compared case-sensitively; "COM1"
                // replacing "com1" counts as a change and notifies.
                if (Equals(value, _SMSModemPort)) return;
                _SMSModemPort = value;
                NotifyPropertyChanged("SMSModemPort");
            }
        }

        [DataMember]
        public int DelayBetweenSMS
        {
            get
            { return _DelayBetweenSMS; }
            set
            {
                if (Equals(value, _DelayBetweenSMS)) return;
                _DelayBetweenSMS = value;
                NotifyPropertyChanged("DelayBetweenSMS");
            }
        }

        [DataMember]
        public bool UseMailSMS
        {
            get
            { return _UseMailSMS; }
            set
            {
                // UseMailSMS and UseModemSMS are independent flags with no coupling in their
                // setters, so both can be true, or both false, at the same time.
                if (Equals(value, _UseMailSMS)) return;
                _UseMailSMS = value;
                NotifyPropertyChanged("UseMailSMS");
            }
        }

        [DataMember]
        public bool UseModemSMS
        {
            get
            { return _UseModemSMS; }
            set
            {
                if (Equals(value, _UseModemSMS)) return;
                _UseModemSMS = value;
                NotifyPropertyChanged("UseModemSMS");
            }
        }

        [DataMember]
        public int SystemType
        {
            get
            { return _SystemType; }
            set
            {
                if (Equals(value, _SystemType)) return;
                _SystemType = value;
                NotifyPropertyChanged("SystemType");
            }
        }

        [DataMember]
        public double GMTOffset
        {
            get
            { return _GMTOffset; }
            set
            {
                // A double, so fractional offsets such as 5.5 or -3.5 are stored exactly as given;
                // the comparison before storing uses the double rules noted for Longitude.
                if (Equals(value, _GMTOffset)) return;
                _GMTOffset = value;
                NotifyPropertyChanged("GMTOffset");
            }
        }

        [DataMember]
        public bool AutoDaylightSaving
        {
            get
            { return _AutoDaylightSaving; }
            set
            {
                // AutoDaylightSaving and IsDayLightSaving are set separately; changing one never
                // updates the other, and each raises its own notification.
                if (Equals(value, _AutoDaylightSaving)) return;
                _AutoDaylightSaving = value;
                NotifyPropertyChanged("AutoDaylightSaving");
            }
        }

        [DataMember]
        public bool IsDayLightSaving
        {
            get
            { return _IsDayLightSaving; }
            set
            {
                if (Equals(value, _IsDayLightSaving)) return;
                _IsDayLightSaving = value;
                NotifyPropertyChanged("IsDayLightSaving");
            }
        }

        [DataMember]
        public string EmailClient_ServerAddress
        {
            get
            { return _EmailClient_ServerAddress; }
            set
            {
                // First of the EmailClient_ group, which mirrors the SMTPServer_ group setting for
                // setting, with its own backing fields and notification names.
                if (Equals(value, _EmailClient_ServerAddress)) return;
                _EmailClient_ServerAddress = value;
                NotifyPropertyChanged("EmailClient_ServerAddress");
            }
        }

        [DataMember]
        public bool EmailClient_RequireAuthentication
        {
            get
            { return _EmailClient_RequireAuthentication; }
            set
            {
                if (Equals(value, _EmailClient_RequireAuthentication)) return;
                _EmailClient_RequireAuthentication = value;
                NotifyPropertyChanged("EmailClient_RequireAuthentication");
            }
        }

        [DataMember]
        public string EmailClient_Login
        {
            get
            { return _EmailClient_Login; }
            set
            {
                if (Equals(value, _EmailClient_Login)) return;
                _EmailClient_Login = value;
                NotifyPropertyChanged("EmailClient_Login");
            }
        }

        [DataMember]
        public string EmailClient_Password
        {
            get
            { return _EmailClient_Password; }
            set
            {
                // Compared case-sensitively like the other strings; only a real difference in text
                // stores the new value and raises "EmailClient_Password".
                if (Equals(value, _EmailClient_Password)) return;
                _EmailClient_Password = value;
                NotifyPropertyChanged("EmailClient_Password");
            }
        }

        [DataMember]
        public int EmailClient_ServerPort
        {
            get
            { return _EmailClient_ServerPort; }
            set
            {
                if (Equals(value, _EmailClient_ServerPort)) return;
                _EmailClient_ServerPort = value;
                NotifyPropertyChanged("EmailClient_ServerPort");
            }
        }

        [DataMember]
        public bool EmailClient_SSL
        {
            get
            { return _EmailClient_SSL; }
            set
            {
                if (Equals(value, _EmailClient_SSL)) return;
                _EmailClient_SSL = value;
                NotifyPropertyChanged("EmailClient_SSL");
            }
        }

        [DataMember]
        public string EmailClient_FromMailAddress
        {
            get
            { return _EmailClient_FromMailAddress; }
            set
            {
                if (Equals(value, _EmailClient_FromMailAddress)) return;
                _EmailClient_FromMailAddress = value;
                NotifyPropertyChanged("EmailClient_FromMailAddress");
            }
        }

        [DataMember]
        public string EmailClient_FromDisplayName
        {
            get
            { return _EmailClient_FromDisplayName; }
            set
            {
                if (Equals(value, _EmailClient_FromDisplayName)) return;
                _EmailClient_FromDisplayName = value;
                NotifyPropertyChanged("EmailClient_FromDisplayName");
            }
        }

        [DataMember]
        public string SMS_SMSC
        {
            get
            { return _SMS_SMSC; }
            set
            {
                if (Equals(value, _SMS_SMSC)) return;
                _SMS_SMSC = value;
                NotifyPropertyChanged("SMS_SMSC");
            }
        }

        [DataMember]
        public int WaterFlowUnit
        {
            get
            { return _WaterFlowUnit; }
            set
            {
                // The unit selectors are plain ints; the setter neither maps nor validates them,
                // and only a different number raises a notification.
                if (Equals(value, _WaterFlowUnit)) return;
                _WaterFlowUnit = value;
                NotifyPropertyChanged("WaterFlowUnit");
            }
        }

        [DataMember]
        public int WaterQuantityUnit
        {
            get
            { return _WaterQuantityUnit; }
            set
            {
                if (Equals(value, _WaterQuantityUnit)) return;
                _WaterQuantityUnit = value;
                NotifyPropertyChanged("WaterQuantityUnit");
            }
        }

        [DataMember]
        public int FertFlowUnit
        {
            get
            { return _FertFlowUnit; }
            set
            {
                if (Equals(value, _FertFlowUnit)) return;
                _FertFlowUnit = value;
                NotifyPropertyChanged("FertFlowUnit");
            }
        }

        [DataMember]
        public int FertQuantityUnit
        {
            get
            { return _FertQuantityUnit; }
            set
            {
                if (Equals(value, _FertQuantityUnit)) return;
                _FertQuantityUnit = value;
                NotifyPropertyChanged("FertQuantityUnit");
            }
        }

        [DataMember]
        public int DepthUnit
        {
            get
            { return _DepthUnit; }
            set
            {
                if (Equals(value, _DepthUnit)) return;
                _DepthUnit = value;
                NotifyPropertyChanged("DepthUnit");
            }
        }

        [DataMember]
        public int? ProgramUpdateTime
        {
            get
            { return _ProgramUpdateTime; }
            set
            {
                // Nullable comparison: null over null returns early, 0 over null stores 0 and
                // notifies, and null over 0 stores null and notifies, so clearing the value is
                // reported too.
                if (Equals(value, _ProgramUpdateTime)) return;
                _ProgramUpdateTime = value;
                NotifyPropertyChanged("ProgramUpdateTime");
            }
        }

        [DataMember]
        public int? LastTimeForTodayUpdate
        {
            get
            { return _LastTimeForTodayUpdate; }
            set
            {
                // Follows the same nullable rules as ProgramUpdateTime, with its own backing field
                // and notification name.
                if (Equals(value, _LastTimeForTodayUpdate)) return;
                _LastTimeForTodayUpdate = value;
                NotifyPropertyChanged("LastTimeForTodayUpdate");
            }
        }

        [DataMember]
        public int GroundAreaUnit
        {
            get
            { return _GroundAreaUnit; }
            set
            {
                if (Equals(value, _GroundAreaUnit)) return;
                _GroundAreaUnit = value;
                NotifyPropertyChanged("GroundAreaUnit");
            }
        }

        [DataMember]
        public int WaterFlowDecimalPlaces
        {
            get
            { return _WaterFlowDecimalPlaces; }
            set
            {
                // Any int, including a negative one, is stored. For example, replacing 2 with 3
                // stores 3 and notifies "WaterFlowDecimalPlaces" once; assigning 3 again does
                // nothing.
                if (Equals(value, _WaterFlowDecimalPlaces)) return;
                _WaterFlowDecimalPlaces = value;
                NotifyPropertyChanged("WaterFlowDecimalPlaces");
            }
        }

        [DataMember]
        public int WaterVolumeDecimalPlaces
        {
            get
            { return _WaterVolumeDecimalPlaces; }
            set
            {
                if (Equals(value, _WaterVolumeDecimalPlaces)) return;
                _WaterVolumeDecimalPlaces = value;
                NotifyPropertyChanged("WaterVolumeDecimalPlaces");
            }
        }

        [DataMember]
        public int FertFlowDecimalPlaces
        {
            get
            { return _FertFlowDecimalPlaces; }
            set
            {
                if (Equals(value, _FertFlowDecimalPlaces)) return;
                _FertFlowDecimalPlaces = value;
                NotifyPropertyChanged("FertFlowDecimalPlaces");
            }
        }

        [DataMember]
        public int FertVolumeDecimalPlaces
        {
            get
            { return _FertVolumeDecimalPlaces; }
            set
            {
                if (Equals(value, _FertVolumeDecimalPlaces)) return;
                _FertVolumeDecimalPlaces = value;
                NotifyPropertyChanged("FertVolumeDecimalPlaces");
            }
        }

        [DataMember]
        public int GroundAreaDecimalPlaces
        {
            get
            { return _GroundAreaDecimalPlaces; }
            set
            {
                if (Equals(value, _GroundAreaDecimalPlaces)) return;
                _GroundAreaDecimalPlaces = value;
                NotifyPropertyChanged("GroundAreaDecimalPlaces");
            }
        }

        [DataMember]
        public int UpdateClockDOW
        {
            get
            { return _UpdateClockDOW; }
            set
            {
                // UpdateClockDOW and UpdateClockHour are two separate ints with separate
                // notifications, so changing both raises two events in the order they are
                // assigned.
                if (Equals(value, _UpdateClockDOW)) return;
                _UpdateClockDOW = value;
                NotifyPropertyChanged("UpdateClockDOW");
            }
        }

        [DataMember]
        public int UpdateClockHour
        {
            get
            { return _UpdateClockHour; }
            set
            {
                if (Equals(value, _UpdateClockHour)) return;
                _UpdateClockHour = value;
                NotifyPropertyChanged("UpdateClockHour");
            }
        }

        [DataMember]
        public int NamingConvention
        {
            get
            { return _NamingConvention; }
            set
            {
                if (Equals(value, _NamingConvention)) return;
                _NamingConvention = value;
                NotifyPropertyChanged("NamingConvention");
            }
        }

        [DataMember]
        public int TimeStamp
        {
            get
            { return _TimeStamp; }
            set
            {
                // Handled like any other setting: a new number is stored and raises "TimeStamp",
                // and an equal one is ignored.
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        [DataMember]
        public int DepthDecimalPlaces
        {
            get
            { return _DepthDecimalPlaces; }
            set
            {
                if (Equals(value, _DepthDecimalPlaces)) return;
                _DepthDecimalPlaces = value;
                NotifyPropertyChanged("DepthDecimalPlaces");
            }
        }

        [DataMember]
        public int DefaultTimeForManualOpen
        {
            get
            { return _DefaultTimeForManualOpen; }
            set
            {
                // Stored as any int without bounds; zero and negatives pass the setter unchanged.
                if (Equals(value, _DefaultTimeForManualOpen)) return;
                _DefaultTimeForManualOpen = value;
                NotifyPropertyChanged("DefaultTimeForManualOpen");
            }
        }

        [DataMember]
        public int StopLineDefault
        {
            get
            { return _StopLineDefault; }
            set
            {
                if (Equals(value, _StopLineDefault)) return;
                _StopLineDefault = value;
                NotifyPropertyChanged("StopLineDefault");
            }
        }

        [DataMember]
        public bool OneWeekIrrigation
        {
            get
            { return _OneWeenIrrigation; }
            set
            {
                // Reads and writes _OneWeenIrrigation, but announces the change as
                // "OneWeekIrrigation", matching the public property that listeners bind to.
                if (Equals(value, _OneWeenIrrigation)) return;
                _OneWeenIrrigation = value;
                NotifyPropertyChanged("OneWeekIrrigation");
            }
        }

        [DataMember]
        public string PasswordPolicy
        {
            get
            { return _PasswordPolicy; }
            set
            {
                // A string compared ordinally and case-sensitively, so a policy text differing
                // only in letter case is stored and notified as a change.
                if (Equals(value, _PasswordPolicy)) return;
                _PasswordPolicy = value;
                NotifyPropertyChanged("PasswordPolicy");
            }
        }

        [DataMember]
        public bool DoubleAuth
        {
            get
            { return _DoubleAuth; }
            set
            {
                // DoubleAuth is a bool and DoubleAuthReplace a byte (0 through 255). Their setters
                // are independent, so switching DoubleAuth off leaves DoubleAuthReplace as it was.
                if (Equals(value, _DoubleAuth)) return;
                _DoubleAuth = value;
                NotifyPropertyChanged("DoubleAuth");
            }
        }

        [DataMember]
        public System.Byte DoubleAuthReplace
        {
            get
            { return _DoubleAuthReplace; }
            set
            {
                if (Equals(value, _DoubleAuthReplace)) return;
                _DoubleAuthReplace = value;
                NotifyPropertyChanged("DoubleAuthReplace");
            }
        }

        [DataMember]
        public bool ForceEnterInstallationData
        {
            get
            { return _ForceEnterInstallationData; }
            set
            {
                // A plain flag with the usual compare-store-notify setter; nothing else in the
                // class reads it.
                if (Equals(value, _ForceEnterInstallationData)) return;
                _ForceEnterInstallationData = value;
                NotifyPropertyChanged("ForceEnterInstallationData");
            }
        }

        [DataMember]
        public string WebSite
        {
            get
            { return _WebSite; }
            set
            {
                // The last of the settings properties; same compare-store-notify path, with the
                // case-sensitive string comparison.
                if (Equals(value, _WebSite)) return;
                _WebSite = value;
                NotifyPropertyChanged("WebSite");
            }
        }

        #endregion

        #region ITrackable Properties

        /// <summary>
        /// A private auto-property. JsonProperty makes Json.NET include it despite its visibility,
        /// and DataMember does the same for DataContractSerializer, so the identifier survives a
        /// round trip through either one. Within this class it is only read, by the equality method
        /// below, and it raises no change notification.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// When EntityIdentifier is not default, two Projects are equal exactly when their
        /// identifiers match, whatever their other properties hold. For example, two instances
        /// sharing an identifier but with different Name values compare equal. When it is default,
        /// this.Equals(other) binds to the Equals(object) overload, because an explicit interface
        /// member cannot be reached through this, so the fallback does not recurse into this
        /// method.
        /// </summary>
        bool IEquatable<Project>.Equals(Project other)
        {
            return (this.EntityIdentifier != default(Guid)) ?
                this.EntityIdentifier == other.EntityIdentifier :
                this.Equals(other);
        }

        #endregion
        /// <summary>
        /// Returns the value through the Id getter, so it always agrees with what Id reports.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
    }
}
