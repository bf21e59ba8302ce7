/*
 * Holds one PIU record as a change-tracked, serializable entity whose primitive, GIS and
 * navigation setters raise a change notification only when the value actually changes, and whose
 * Piccoloes collection is bound to this instance as its owner. The integer Status is read as a bit
 * field: ModuleStatus, GetAlarmStatusText and GetStatusType each test only its CommFailure bit,
 * and ModuleStatus is rebuilt on every read. The Status setter notifies only "Status";
 * StatusChanged is what raises the ModuleStatus notification when passed that name. Equality
 * prefers the client-side EntityIdentifier and falls back to object equality when it is unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference on both the Json.NET and data-contract attributes makes an instance reached
    /// through several paths serialize once and be referenced afterwards, and the fixed contract
    /// namespace must be the same on both ends for data-contract deserialization to match.
    /// </summary>
    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), Serializable]
    public class PIU : ModelBase<PIU>, IEquatable<PIU>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        public enum PIUEvents
        {
            CommunicationStatusEvent
        }

        /// <summary>
        /// Masks over the Status integer: CommFailure is bit 0 and the three element flags are bits
        /// 28, 29 and 30; only CommFailure is tested anywhere in this class.
        /// </summary>
        public enum StatusBits : uint
        {
            CommFailure = 0x01,
            HasElementHardwareFailure = 0x10000000,
            HasElementCommFailure = 0x20000000,
            HasDOOpen = 0x40000000
        }

        /// <summary>
        /// Piccoloes is assigned through its setter, not the field, so the new empty collection
        /// passes the equality guard (the field is still null) and gets this PIU set as its owner.
        /// The two names added to ExcludedProperties are literal property names, so renaming either
        /// property means updating these strings.
        /// </summary>
        public PIU()
        {
            this.Piccoloes = new ChangeTrackingCollection<Piccolo>();
            this.ExcludedProperties.Add("Piccoloes");
            this.ExcludedProperties.Add("IOModuleTypeId");
        }

        #region Primitive Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // An equal assignment returns before NotifyPropertyChanged, so listeners see no
                // event when nothing changed; the other notifying setters below repeat this guard.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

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
        private string _Name;

        [DataMember]
        public int Address
        {
            get { return _Address; }
            set
            {
                if (Equals(value, _Address)) return;
                _Address = value;
                NotifyPropertyChanged("Address");
            }
        }
        private int _Address;

        [DataMember]
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
            }
        }
        private int _FieldUnitId;

        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }
        private int _InternalNumber;

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }
        private DateTime? _LastUpdate;

        /// <summary>
        /// Nullable bit field; ModuleStatus reads a null Status as 0, meaning no flags set.
        /// </summary>
        [DataMember]
        public int? Status
        {
            get { return _Status; }
            set
            {
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }
        private int? _Status;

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
        private string _Description;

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
        public ChangeTrackingCollection<Piccolo> Piccoloes
        {
            get { return _Piccolo; }
            set
            {
                if (Equals(value, _Piccolo)) return;
                _Piccolo = value;
                NotifyPropertyChanged("Piccoloes");
                // Assigning null still stores and notifies but skips SetOwner, so only a non-null
                // collection is bound to this PIU.
                if (_Piccolo != null) _Piccolo.SetOwner(this, "Piccoloes");
            }
        }
        private ChangeTrackingCollection<Piccolo> _Piccolo;

        #endregion

        #region GIS Properties
        /// <summary>
        /// Nullable so a PIU with no map position keeps null rather than a real-looking 0
        /// coordinate.
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }
        private double? _latitude;

        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }
        private double? _longitude;

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
        private double? _zoom;

        #endregion

        #region Foreign Keys

        /// <summary>
        /// Unlike the other properties this one has no change guard, raises no notification and
        /// lacks DataMember, so setting it is invisible to property-change listeners and
        /// DataContractSerializer leaves it out.
        /// </summary>
        public int IOModuleTypeId
        {
            get
            {
                return _IOModuleTypeID;
            }

            set
            {
                _IOModuleTypeID = value;
            }
        }
        private int _IOModuleTypeID;

        #endregion

        #region Entity Identity

        /// <summary>
        /// Primary key in the client.
        /// </summary>
        /// <remarks>
        /// This is used instead of EF primary key because
        /// on the client side multiple entities of same type with
        /// same primary key can exist.
        /// </remarks>
        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        #endregion

        #region ModuleStatus

        /// <summary>
        /// NotMapped keeps Entity Framework from mapping this to a column; the value is derived
        /// from Status on each read.
        /// </summary>
        [NotMapped]
        public PiuStatusData ModuleStatus
        { 
            get {
                // A fresh PiuStatusData is built per read, so changing the returned object never
                // changes this PIU. Example: Status 0x21 has bit 0x01 set, giving ShowCommFailure
                // true and the comm-failure text as tooltip; Status 0x10000000 or null gives a
                // default object with an empty tooltip, since the element bits are not inspected.
                PiuStatusData pds = new PiuStatusData();
                int status = this.Status.GetValueOrDefault();
                string tooltip = string.Empty;
                // int & uint promotes both sides to long, so the test is bit 0 whatever the sign
                // of status; a Status of -1 still reports comm failure.
                if ((status & (uint)StatusBits.CommFailure) > 0)
                {
                    pds.ShowCommFailure = true;
                    // A newline goes before the text only when the tooltip already holds
                    // something, so entries never start with a blank line; with this single check
                    // the tooltip is still empty at this point.
                    tooltip += !string.IsNullOrWhiteSpace(tooltip) ? "\n" : string.Empty;
                    tooltip += SytarexDictionary.PiuDef_Failure_CommFailure;
                }
                pds.ToolTip = tooltip;
                return pds;
            }
        }
        /// <summary>
        /// Exact, case-sensitive match; any other property name is ignored and raises nothing.
        /// </summary>
        public void StatusChanged(string property)
        {
            if (property == "Status")
                NotifyPropertyChanged("ModuleStatus");
        }
        #endregion

        /// <summary>
        /// Starts from the OK text and hands Utilities.SetStatusText only the CommFailure mask with
        /// its two failure strings, so only bit 0 of status can influence the result here.
        /// </summary>
        public static String GetAlarmStatusText(int status)
        {
            string text = SytarexDictionary.StatusOK;
            text = Utilities.SetStatusText(status, (uint)StatusBits.CommFailure, text, SytarexDictionary.PiuDef_Failure_CommFailure, SytarexDictionary.CommFail);
            return text;
        }
        public static String GetAlarmStatusTooltip(int status)
        {
            string text = string.Empty;

            return text;
        }

        /// <summary>
        /// Same shape as GetAlarmStatusText: NORMAL is the starting type and HWFAILURE the type
        /// passed for the CommFailure mask, so the other status bits play no part.
        /// </summary>
        public static Utilities.StatusType GetStatusType(int status)
        {
            Utilities.StatusType statusType = Utilities.StatusType.NORMAL;

            statusType = Utilities.SetStatusType(status, (uint)StatusBits.CommFailure, statusType, Utilities.StatusType.HWFAILURE);
            return statusType;
        }

        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// A set EntityIdentifier decides equality alone, even when Ids differ; with the default
        /// Guid it falls back to Equals(object). On the identifier path other must be non-null,
        /// because its identifier is read directly.
        /// </summary>
        bool IEquatable<PIU>.Equals(PIU other)
        {
            if(EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                return this.Equals((object)other);
            }
        }
    }
}
