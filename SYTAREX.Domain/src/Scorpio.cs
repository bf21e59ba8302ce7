/*
 * Scorpio is a serializable entity whose mapped properties store values in private fields and
 * raise NotifyPropertyChanged with their own name, but only when the value actually changes. Two
 * static masks combine StatusBits flags: a narrower set counted as hardware failure and a wider
 * set counted as alarms. Equality through IEquatable prefers the serialized EntityIdentifier and
 * falls back to the ordinary Equals. Nested enums give the numeric codes for the module's events,
 * commands, status flags and rejection reasons.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel;
using Newtonsoft.Json;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference on both the data contract and the Json.NET attribute makes each serializer write
    /// an object once and refer back to it afterwards, so shared references and cycles survive a
    /// round trip.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Serializable]
    public class Scorpio : ModelBase<Scorpio>, IEquatable<Scorpio>, ITrackable, IValidatedModel, IIOModule, IElement, IGISElement
    {
        /// <summary>
        /// Cache for the hardware-failure mask; 0 means not yet computed, which works because the
        /// combined mask is never 0.
        /// </summary>
        private static int statusHardwareFailure;
        [NotMapped]
        public static int StatusHardwareFailure
        {
            get
            {
                // Filled on first read: 0x02 | 0x04 | 0x08 | 0x10 | 0x20 = 0x3E (62); CommFailure
                // and ACOverCurrent are not part of it, so a lost connection alone is not a
                // hardware failure.
                if (statusHardwareFailure == 0)
                {
                    statusHardwareFailure = (
                        (int)StatusBits.BatteryLow |
                        (int)StatusBits.OverCurrent |
                        (int)StatusBits.DCFailure |
                        (int)StatusBits.VSOLNotValid |
                        (int)StatusBits.ACFailure
                        );
                }
                return statusHardwareFailure;
            }
        }

        /// <summary>
        /// Rebuilt on every read and wider than the hardware mask: all bits 0x01 through 0x40
        /// combined give 0x7F (127). NotMapped keeps Entity Framework from mapping it.
        /// </summary>
        [NotMapped]
        public static int StatusAlarmBits
        {
            get
            {
                return (
                    (int)StatusBits.CommFailure |
                    (int)StatusBits.BatteryLow |
                    (int)StatusBits.OverCurrent |
                    (int)StatusBits.VSOLNotValid |
                    (int)StatusBits.DCFailure |
                    (int)StatusBits.ACFailure |
                    (int)StatusBits.ACOverCurrent
                    );
            }
        }

        public int GetId()
        {
            return Id;
        }

        #region Properties

        private int? _Router;
        /// <summary>
        /// Every property setter follows this pattern: object.Equals compares boxed values, so an
        /// unchanged value (null to null included) returns early with no notification; otherwise
        /// the field is written first and then NotifyPropertyChanged is raised with the property
        /// name.
        /// </summary>
        [DataMember]
        public int? Router { get { return _Router; } set { if (object.Equals(value, _Router)) return; _Router = value; NotifyPropertyChanged("Router"); } }

        private int _FieldUnitId;
        [DataMember]
        public int FieldUnitId { get { return _FieldUnitId; } set { if (object.Equals(value, _FieldUnitId)) return; _FieldUnitId = value; NotifyPropertyChanged("FieldUnitId"); } }

        private int _InternalNumber;
        [DataMember]
        public int InternalNumber { get { return _InternalNumber; } set { if (object.Equals(value, _InternalNumber)) return; _InternalNumber = value; NotifyPropertyChanged("InternalNumber"); } }

        private int? _Status;
        [DataMember]
        public int? Status { get { return _Status; } set { if (object.Equals(value, _Status)) return; _Status = value; NotifyPropertyChanged("Status"); } }

        private DateTime? _LastSample;
        [DataMember]
        public DateTime? LastSample { get { return _LastSample; } set { if (object.Equals(value, _LastSample)) return; _LastSample = value; NotifyPropertyChanged("LastSample"); } }

        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastUpdate { get { return _LastUpdate; } set { if (object.Equals(value, _LastUpdate)) return; _LastUpdate = value; NotifyPropertyChanged("LastUpdate"); } }

        private int _IOModuleTypeID;
        /// <summary>
        /// The backing field is spelled _IOModuleTypeID, but listeners receive the property name
        /// IOModuleTypeId.
        /// </summary>
        [DataMember]
        public int IOModuleTypeId { get { return _IOModuleTypeID; } set { if (object.Equals(value, _IOModuleTypeID)) return; _IOModuleTypeID = value; NotifyPropertyChanged("IOModuleTypeId"); } }

        private int _ConcurrentlyOutputs;
        [DataMember]
        public int ConcurrentlyOutputs { get { return _ConcurrentlyOutputs; } set { if (object.Equals(value, _ConcurrentlyOutputs)) return; _ConcurrentlyOutputs = value; NotifyPropertyChanged("ConcurrentlyOutputs"); } }

        private string _Name;
        [DataMember]
        public string Name { get { return _Name; } set { if (object.Equals(value, _Name)) return; _Name = value; NotifyPropertyChanged("Name"); } }

        private string _Description;
        [DataMember]
        public string Description { get { return _Description; } set { if (object.Equals(value, _Description)) return; _Description = value; NotifyPropertyChanged("Description"); } }

        private int _Address;
        [DataMember]
        public int Address { get { return _Address; } set { if (object.Equals(value, _Address)) return; _Address = value; NotifyPropertyChanged("Address"); } }

        private int _PendingRequest;
        [DataMember]
        public int PendingRequest { get { return _PendingRequest; } set { if (object.Equals(value, _PendingRequest)) return; _PendingRequest = value; NotifyPropertyChanged("PendingRequest"); } }

        private int _TimeStamp;
        [DataMember]
        public int TimeStamp { get { return _TimeStamp; } set { if (object.Equals(value, _TimeStamp)) return; _TimeStamp = value; NotifyPropertyChanged("TimeStamp"); } }

        private int _Id;
        [DataMember]
        public int Id { get { return _Id; } set { if (object.Equals(value, _Id)) return; _Id = value; NotifyPropertyChanged("Id"); } }

        private double? _latitude;
        [DataMember]
        public double? Latitude { get { return _latitude; } set { if (object.Equals(value, _latitude)) return; _latitude = value; NotifyPropertyChanged("Latitude"); } }

        private double? _longitude;
        [DataMember]
        public double? Longitude { get { return _longitude; } set { if (object.Equals(value, _longitude)) return; _longitude = value; NotifyPropertyChanged("Longitude"); } }

        private double? _zoom;
        [DataMember]
        public double? Zoom { get { return _zoom; } set { if (object.Equals(value, _zoom)) return; _zoom = value; NotifyPropertyChanged("Zoom"); } }

        private int _EnergySource;
        [DataMember]
        public int EnergySource { get { return _EnergySource; } set { if (object.Equals(value, _EnergySource)) return; _EnergySource = value; NotifyPropertyChanged("EnergySource"); } }

        private bool _ForceEnterInstallationData;
        [DataMember]
        public bool ForceEnterInstallationData { get { return _ForceEnterInstallationData; } set { if (object.Equals(value, _ForceEnterInstallationData)) return; _ForceEnterInstallationData = value; NotifyPropertyChanged("ForceEnterInstallationData"); } }
        
        private DateTime? _InstallDate;
        [DataMember]
        public DateTime? InstallDate { get { return _InstallDate; } set { if (object.Equals(value, _InstallDate)) return; _InstallDate = value; NotifyPropertyChanged("InstallDate"); } }
        
        private string _InstallBy;
        [DataMember]
        public string InstallBy { get { return _InstallBy; } set { if (object.Equals(value, _InstallBy)) return; _InstallBy = value; NotifyPropertyChanged("InstallBy"); } }
        
        private string _Note;
        [DataMember]
        public string Note { get { return _Note; } set { if (object.Equals(value, _Note)) return; _Note = value; NotifyPropertyChanged("Note"); } }
        
        /// <summary>
        /// Private, yet included by both Json.NET and the data contract serializer because of
        /// JsonProperty and DataMember.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = new Guid();

        /// <summary>
        /// Also private but serialized, so the identity used by Equals travels with the object.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable

        /// <summary>
        /// Only this instance's identifier is checked: if it is a non-default Guid, equality means
        /// identical identifiers regardless of other properties, so this with identifier A against
        /// other with a default Guid gives false; otherwise the decision is handed to
        /// this.Equals(other).
        /// </summary>
        bool IEquatable<Scorpio>.Equals(Scorpio other)
        {
            if (EntityIdentifier != new Guid())
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }

        #endregion

        #region Change Tracking

        #endregion

        /// <summary>
        /// Codes start at 1 and count up, so ResetEvent is 2 and PiccoloStatus is 8; inserting a
        /// member renumbers every member after it.
        /// </summary>
        public enum ScorpioEvent
        {
            CommStatusEvent = 1,
            ResetEvent,
            FinishPowerFailureEvent,
            AddressChangedEvent,
            EndCommFailureEvent,
            DCStatusEvent,
            ACStatusEvent,
            PiccoloStatus
        }

        /// <summary>
        /// With no explicit value, ApplyDatabaseChange is 0.
        /// </summary>
        public enum ScorpioCommand
        {
            ApplyDatabaseChange
        }

        /// <summary>
        /// Each member is a single bit so flags can be combined and tested bitwise; even the three
        /// high flags at bits 28 to 30 stay positive when cast to int.
        /// </summary>
        public enum StatusBits : uint
        {
            CommFailure = 0x0001,
            BatteryLow = 0x0002,
            OverCurrent = 0x0004,
            DCFailure = 0x0008,
            VSOLNotValid = 0x0010,
            ACFailure = 0x0020,
            ACOverCurrent = 0x0040,
            OwnerCommFail = 0x0800,                    //owner comm loss
            HasElementHardwareFailure = 0x10000000,     //has element HW failure
            HasElementCommFailure = 0x20000000,         //has element comm loss
            HasDOOpen = 0x40000000                      //has element DO control open
        }

        public enum ScorpioReject
        {
            Address = 1,
            SiteId = 2
        }
    }
}
