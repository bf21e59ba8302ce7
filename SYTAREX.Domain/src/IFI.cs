/*
 * Holds a change-tracked, serializable record with connection settings such as CommPort,
 * SystemAddress and BaudRate, together with credentials, error and status integers, and
 * configuration file contents as bytes or text. Each mapped property setter compares old and new
 * with static object.Equals, returns early on a match, and otherwise stores the value and raises
 * NotifyPropertyChanged with the property's name. A separate group of NotMapped properties carries
 * runtime data such as channel status, server time and the local site id. These are serialized but
 * have no database column, and their setters compare with != instead. No constructor is declared,
 * so both List properties start null and every other field starts at its type's default. Equality
 * through IEquatable uses the serialized EntityIdentifier when it is set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;
using TrackableEntities;
using System.Collections.Generic;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference = true on both serializer attributes writes each instance once and refers back
    /// to it by id, so shared references in a graph are not duplicated.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference = true)]
    public class IFI: ModelBase<IFI>, IEquatable<IFI>, ITrackable, IValidatedModel
    {
        /// <summary>
        /// Error below is a plain Int32, so comparing it with these members needs a cast: for
        /// example, (int)IFIError.DriverFailure is -3. An int outside the four members, such as -4,
        /// can still be stored in Error and can still be cast to IFIError.
        /// </summary>
        public enum IFIError { NoError = 0, PortInUse = -1, PortNotExists = -2, DriverFailure = -3 }
        private int localSiteId;        
        /// <summary>
        /// NotMapped gives this value no database column while DataMember still sends it with the
        /// object; the same holds for every NotMapped property in this group.
        /// </summary>
        [DataMember]
        [NotMapped]        
        public int LocalSiteId
        {
            get { return localSiteId; }
            set {
                // For an int, != behaves like the object.Equals check used by the mapped setters:
                // only a different value is stored and announced.
                if (localSiteId != value)
                {
                    localSiteId = value;
                    NotifyPropertyChanged("LocalSiteId");
                  }
            }
        }
        
        private int channelInUsed;        
        [DataMember]
        [NotMapped]        
        public int ChannelInUsed
        {
            get { return channelInUsed; }
            set {
                if (channelInUsed != value)
                {
                    channelInUsed = value;
                    NotifyPropertyChanged("ChannelInUsed");
                  }
            }
        }
        
        private bool hasFieldUnitWarning;        
        [DataMember]
        [NotMapped]        
        public bool HasFieldUnitWarning
        {
            get { return hasFieldUnitWarning; }
            set {
                if (hasFieldUnitWarning != value)
                {
                    hasFieldUnitWarning = value;
                    NotifyPropertyChanged("HasFieldUnitWarning");
                  }
            }
        }
        
        /// <summary>
        /// For List properties != compares references: assigning a new list with the same items
        /// still notifies, while adding to or removing from the current list bypasses this setter
        /// and raises nothing.
        /// </summary>
        private List<CommChannelStatus> channelsStatus;        
        [DataMember]
        [NotMapped]        
        public List<CommChannelStatus> ChannelsStatus
        {
            get { return channelsStatus; }
            set {
                if (channelsStatus != value)
                {
                    channelsStatus = value;
                    NotifyPropertyChanged("ChannelsStatus");
                  }
            }
        }
        
        /// <summary>
        /// DateTime equality compares ticks and ignores Kind, so a Utc and a Local value with the
        /// same ticks count as equal and the second assignment is dropped.
        /// </summary>
        private DateTime serverTime;        
        [DataMember]
        [NotMapped]        
        public DateTime ServerTime
        {
            get { return serverTime; }
            set {
                if (serverTime != value)
                {
                    serverTime = value;
                    NotifyPropertyChanged("ServerTime");
                  }
            }
        }
        
        /// <summary>
        /// Like ChannelsStatus, this list stays null until it is assigned or deserialized, so
        /// readers must check for null before iterating it.
        /// </summary>
        private List<IntBoolData> fieldUnitsInUploadOrDownloadChanges;        
        [DataMember]
        [NotMapped]        
        public List<IntBoolData> FieldUnitsInUploadOrDownloadChanges
        {
            get { return fieldUnitsInUploadOrDownloadChanges; }
            set {
                if (fieldUnitsInUploadOrDownloadChanges != value)
                {
                    fieldUnitsInUploadOrDownloadChanges = value;
                    NotifyPropertyChanged("FieldUnitsInUploadOrDownloadChanges");
                  }
            }
        }
/// <summary>
/// Returns the current Id, which is 0 until one is assigned because an Int32 field defaults to 0.
/// </summary>
public Int32 GetId()
{
    return this.Id;
}

        private Int32 _Id;
        [DataMember]
        public Int32 Id
        {
            get { return _Id; }
            set
            {
                // object.Equals boxes both ints and compares their values, so assigning the
                // current Id again raises no notification.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private String _Name;
        [DataMember]
        public String Name
        {
            get { return _Name; }
            set
            {
                // String comparison here is by content, so a different string instance with the
                // same text is ignored, while null and the empty string count as different values.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private String _Description;
        [DataMember]
        public String Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        private String _CommPort;
        [DataMember]
        public String CommPort
        {
            get { return _CommPort; }
            set
            {
                if (Equals(value, _CommPort)) return;
                _CommPort = value;
                NotifyPropertyChanged("CommPort");
            }
        }

        private Int32 _SystemAddress;
        [DataMember]
        public Int32 SystemAddress
        {
            get { return _SystemAddress; }
            set
            {
                if (Equals(value, _SystemAddress)) return;
                _SystemAddress = value;
                NotifyPropertyChanged("SystemAddress");
            }
        }

        /// <summary>
        /// Nullable, so null and 0 are separate states; object.Equals treats two nulls as equal, so
        /// clearing an already null value raises nothing.
        /// </summary>
        private Int32? _ScorpioSystemAddress;
        [DataMember]
        public Int32? ScorpioSystemAddress
        {
            get { return _ScorpioSystemAddress; }
            set
            {
                if (Equals(value, _ScorpioSystemAddress)) return;
                _ScorpioSystemAddress = value;
                NotifyPropertyChanged("ScorpioSystemAddress");
            }
        }

        private String _Password;
        [DataMember]
        public String Password
        {
            get { return _Password; }
            set
            {
                if (Equals(value, _Password)) return;
                _Password = value;
                NotifyPropertyChanged("Password");
            }
        }

        private Boolean _Active;
        [DataMember]
        public Boolean Active
        {
            get { return _Active; }
            set
            {
                if (Equals(value, _Active)) return;
                _Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        private String _Remark;
        [DataMember]
        public String Remark
        {
            get { return _Remark; }
            set
            {
                if (Equals(value, _Remark)) return;
                _Remark = value;
                NotifyPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// Byte arrays do not override Equals, so object.Equals compares references: a new array
        /// with identical bytes still raises NetConfigFile, while editing bytes inside the current
        /// array goes unnoticed by this setter.
        /// </summary>
        private Byte[] _NetConfigFile;
        [DataMember]
        public Byte[] NetConfigFile
        {
            get { return _NetConfigFile; }
            set
            {
                if (Equals(value, _NetConfigFile)) return;
                _NetConfigFile = value;
                NotifyPropertyChanged("NetConfigFile");
            }
        }

        private String _DriverIniFile;
        [DataMember]
        public String DriverIniFile
        {
            get { return _DriverIniFile; }
            set
            {
                if (Equals(value, _DriverIniFile)) return;
                _DriverIniFile = value;
                NotifyPropertyChanged("DriverIniFile");
            }
        }

        private Int32 _BaudRate;
        [DataMember]
        public Int32 BaudRate
        {
            get { return _BaudRate; }
            set
            {
                if (Equals(value, _BaudRate)) return;
                _BaudRate = value;
                NotifyPropertyChanged("BaudRate");
            }
        }

        /// <summary>
        /// Error, Status and ErrorDetail are stored independently; setting one never resets or
        /// updates the others, so each must be assigned on its own.
        /// </summary>
        private Int32 _Error;
        [DataMember]
        public Int32 Error
        {
            get { return _Error; }
            set
            {
                if (Equals(value, _Error)) return;
                _Error = value;
                NotifyPropertyChanged("Error");
            }
        }

        private Int32 _Status;
        [DataMember]
        public Int32 Status
        {
            get { return _Status; }
            set
            {
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }

        private String _ErrorDetail;
        [DataMember]
        public String ErrorDetail
        {
            get { return _ErrorDetail; }
            set
            {
                if (Equals(value, _ErrorDetail)) return;
                _ErrorDetail = value;
                NotifyPropertyChanged("ErrorDetail");
            }
        }

        private Boolean _SerialCommActive;
        [DataMember]
        public Boolean SerialCommActive
        {
            get { return _SerialCommActive; }
            set
            {
                if (Equals(value, _SerialCommActive)) return;
                _SerialCommActive = value;
                NotifyPropertyChanged("SerialCommActive");
            }
        }

        /// <summary>
        /// SerialCommActive and IPCommActive are separate booleans; nothing here prevents both from
        /// being true or both false.
        /// </summary>
        private Boolean _IPCommActive;
        [DataMember]
        public Boolean IPCommActive
        {
            get { return _IPCommActive; }
            set
            {
                if (Equals(value, _IPCommActive)) return;
                _IPCommActive = value;
                NotifyPropertyChanged("IPCommActive");
            }
        }

        /// <summary>
        /// Both sides box as Int16, so the comparison is by value; callers holding an int must
        /// cast, and values above 32767 do not fit.
        /// </summary>
        private Int16 _MiniSessionRetries;
        [DataMember]
        public Int16 MiniSessionRetries
        {
            get { return _MiniSessionRetries; }
            set
            {
                if (Equals(value, _MiniSessionRetries)) return;
                _MiniSessionRetries = value;
                NotifyPropertyChanged("MiniSessionRetries");
            }
        }

        private Int16 _MiniSessionTimeout;
        [DataMember]
        public Int16 MiniSessionTimeout
        {
            get { return _MiniSessionTimeout; }
            set
            {
                if (Equals(value, _MiniSessionTimeout)) return;
                _MiniSessionTimeout = value;
                NotifyPropertyChanged("MiniSessionTimeout");
            }
        }

        /// <summary>
        /// NetConfigFileName is a separate string, and assigning NetConfigFile does not change it,
        /// so the two are kept together only by whoever sets them.
        /// </summary>
        private String _NetConfigFileName;
        [DataMember]
        public String NetConfigFileName
        {
            get { return _NetConfigFileName; }
            set
            {
                if (Equals(value, _NetConfigFileName)) return;
                _NetConfigFileName = value;
                NotifyPropertyChanged("NetConfigFileName");
            }
        }

        private Boolean _IsSecured;
        [DataMember]
        public Boolean IsSecured
        {
            get { return _IsSecured; }
            set
            {
                if (Equals(value, _IsSecured)) return;
                _IsSecured = value;
                NotifyPropertyChanged("IsSecured");
            }
        }

        private String _StsProjectPath;
        [DataMember]
        public String StsProjectPath
        {
            get { return _StsProjectPath; }
            set
            {
                if (Equals(value, _StsProjectPath)) return;
                _StsProjectPath = value;
                NotifyPropertyChanged("StsProjectPath");
            }
        }

        private String _StsUserName;
        [DataMember]
        public String StsUserName
        {
            get { return _StsUserName; }
            set
            {
                if (Equals(value, _StsUserName)) return;
                _StsUserName = value;
                NotifyPropertyChanged("StsUserName");
            }
        }

        private String _StsUserPassword;
        [DataMember]
        public String StsUserPassword
        {
            get { return _StsUserPassword; }
            set
            {
                if (Equals(value, _StsUserPassword)) return;
                _StsUserPassword = value;
                NotifyPropertyChanged("StsUserPassword");
            }
        }

        private Int32 _PendingRequest;
        [DataMember]
        public Int32 PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }

        /// <summary>
        /// The same reference rule as for NetConfigFile applies here: only assigning a different
        /// array instance raises NetConfigExtraFile.
        /// </summary>
        private Byte[] _NetConfigExtraFile;
        [DataMember]
        public Byte[] NetConfigExtraFile
        {
            get { return _NetConfigExtraFile; }
            set
            {
                if (Equals(value, _NetConfigExtraFile)) return;
                _NetConfigExtraFile = value;
                NotifyPropertyChanged("NetConfigExtraFile");
            }
        }

        /// <summary>
        /// TimeStamp only stores what it is given; the setter does not increment or compare it with
        /// any previous value.
        /// </summary>
        private Int32 _TimeStamp;
        [DataMember]
        public Int32 TimeStamp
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
        /// Although private, this field is included by both the data-contract and the Json.NET
        /// serializers because of DataMember and JsonProperty.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid _entityIdentity;

        /// <summary>
        /// Nothing in this class assigns EntityIdentifier; the serializers can fill it because of
        /// these attributes, and otherwise it stays Guid.Empty.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid EntityIdentifier { get; set; }        
        /// <summary>
        /// An explicit implementation, reached only through IEquatable&lt;IFI&gt;. With a non-empty
        /// identifier two objects are equal exactly when their Guids match, even when they are
        /// different instances. In that case other must not be null, because its identifier is read
        /// directly.
        /// </summary>
        bool IEquatable<IFI>.Equals(IFI other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // With Guid.Empty it defers to the Equals overload reachable on this instance, which
            // cannot be this explicit method, so the call does not recurse.
            return this.Equals(other);
        }        
    }
}
