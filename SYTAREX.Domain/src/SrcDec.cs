/*
 * Holds one I/O module record as a change-tracked entity: adapter and field-unit keys, addressing,
 * type, status, timestamps, installation details, version numbers and an optional map position.
 * Two static masks combine bits of the StatusBits enum. Each setter skips a value equal to the
 * current one and otherwise stores it and raises a notification by property name. The Adapter
 * setter keeps AdapterId and a private one-item tracker in step with the assigned adapter. The
 * constructor lists those two properties in ParentProperties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference on both serializers preserves shared references, so an instance reached twice in
    /// one graph is written once and referenced after that.
    /// </summary>
    [Serializable()]
    [System.Runtime.Serialization.DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    public class SrcDec : TrackableEntities.Client.ModelBase<SrcDec>, System.IEquatable<SrcDec>, TrackableEntities.ITrackable, IValidatedModel, IIOModule, IElement, IGISElement
    {
        /// <summary>
        /// Cache for StatusHardwareFailure. Zero means it has not been computed yet.
        /// </summary>
        private static int statusHardwareFailure;
        /// <summary>
        /// Computed on first read and then cached. The mask is 4|8|16|32 = 60, which covers
        /// OverCurrent, DCFailure, VSOLNotValid and ACFailure. Because 60 is nonzero, later reads
        /// skip the computation. Two concurrent first reads would both store the same 60. For
        /// example, a Status of 12 (OverCurrent plus DCFailure) shares bits with 60, while a Status
        /// of 1 (CommFailure alone) does not.
        /// </summary>
        [NotMapped()]
        public static int StatusHardwareFailure
        {
            get
            {
                if (statusHardwareFailure == 0)
                {
                    statusHardwareFailure = 4 | 8 | 16 | 32;
                }
                return statusHardwareFailure;
            }
        }

        /// <summary>
        /// Recomputed on every read, with no cache. A bit listed twice in the expression is still
        /// set only once, so the result is 1|4|8|16|32|64 = 125: CommFailure, OverCurrent,
        /// DCFailure, VSOLNotValid, ACFailure and ACOverCurrent. This covers every bit of
        /// StatusHardwareFailure plus CommFailure and ACOverCurrent.
        /// </summary>
        [NotMapped()]
        public static int StatusAlarmBits
        {
            get
            {
                return 1 | 4 | 8 | 32
                    | 32 | 64 | 4 | 16;
            }
        }

        /// <summary>
        /// Registers the Adapter reference and its private tracker, the two properties that the
        /// Adapter setter updates together.
        /// </summary>
        public SrcDec() : base()
        {
            this.ParentProperties.Add("Adapter");
            this.ParentProperties.Add("AdapterChangeTracker");
        }

        #region enum

        /// <summary>
        /// Each member is a single power of two, from 1 up to HasDOOpen = 2^30. All of them fit in
        /// the positive range of the int Status, so members cast to int can be combined with OR and
        /// stored without sign problems.
        /// </summary>
        public enum StatusBits : uint
        {
            CommFailure = 1u,
            OverCurrent = 4u,
            DCFailure = 8u,
            VSOLNotValid = 16u,
            ACFailure = 32u,

            ACOverCurrent = 64u,
            OwnerCommFail = 2048u,
            HasElementHardwareFailure = 268435456u,
            HasElementCommFailure = 536870912u,
            HasDOOpen = 1073741824u
        }

        /// <summary>
        /// Uses the explicit codes 1, 3 and 5 on an int base. The default value 0 of this type
        /// matches no member.
        /// </summary>
        public enum SrcDecEvent
        {
            DecoderCommStatusEvent = 1,
            DecoderDiagEvent = 3,
            OutputDiagEvent = 5
        }

        /// <summary>
        /// The only member, Address, is 0, which is also the default value of this enum type.
        /// </summary>
        public enum SrcDecReject
        {
            Address = 0
        }
        #endregion


        /// <summary>
        /// Gives callers the Id value through a method instead of the property.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }

        #region " ENTITY PROPERTIES "

        [Newtonsoft.Json.JsonProperty(), DataMember()]
        private Guid _entityIdentity;

        /// <summary>
        /// Private, but JsonProperty and DataMember make both serializers include it, so the
        /// identifier survives a round trip for the equality check below.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(), DataMember()]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Explicit interface implementation, reached only through IEquatable&lt;SrcDec&gt;. When
        /// this object's identifier differs from the default Guid, instances with the same
        /// identifier are equal even if they are different objects. Otherwise the check falls back
        /// to Equals(object). On the identifier path other must be non-null, because its
        /// EntityIdentifier is read directly.
        /// </summary>
        bool IEquatable<SrcDec>.Equals(SrcDec other)
        {
            if (this.EntityIdentifier != Guid.Empty)
            {
                return this.EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                return this.Equals((object)other);
            }
        }

        /// <summary>
        /// Set either directly or by the Adapter setter. A direct change does not touch Adapter, so
        /// the key and the reference can disagree until Adapter is reassigned.
        /// </summary>
        [DataMember()]
        public int AdapterId
        {
            get
            {
                return _AdapterId;
            }
            set
            {
                if (object.Equals(value, _AdapterId)) return;
                _AdapterId = value;
                this.NotifyPropertyChanged("AdapterId");

            }
        }
        private int _AdapterId;

        [DataMember()]
        public int FieldUnitId
        {
            get
            {
                return _FieldUnitId;
            }
            set
            {
                if (object.Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                this.NotifyPropertyChanged("FieldUnitId");

            }
        }
        private int _FieldUnitId;

        [DataMember()]
        public int InternalNumber
        {
            get
            {
                return _InternalNumber;
            }
            set
            {
                if (object.Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                this.NotifyPropertyChanged("InternalNumber");

            }
        }
        private int _InternalNumber;

        /// <summary>
        /// Nullable, so a module with no recorded status is distinct from one whose status is 0,
        /// meaning no bits set. It holds StatusBits combinations as an int. For example,
        /// OverCurrent plus ACFailure is 4|32 = 36, and 36 &amp; StatusHardwareFailure is nonzero.
        /// </summary>
        [DataMember()]
        public int? Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // For nullable values, object.Equals treats two nulls as equal and otherwise
                // compares the numbers. Going from null to null, or from 36 to 36, raises nothing,
                // while going from null to 0 does notify.
                if (object.Equals(value, _Status)) return;
                _Status = value;
                this.NotifyPropertyChanged("Status");

            }
        }
        private int? _Status;

        /// <summary>
        /// Stays null until a time is assigned. DateTime comparison ignores Kind, so a value with
        /// the same ticks but a different Kind counts as unchanged.
        /// </summary>
        [DataMember()]
        public DateTime? LastSample
        {
            get
            {
                return _LastSample;
            }
            set
            {
                if (object.Equals(value, _LastSample)) return;
                _LastSample = value;
                this.NotifyPropertyChanged("LastSample");

            }
        }
        private DateTime? _LastSample;

        /// <summary>
        /// Independent of LastSample: setting one leaves the other as it was.
        /// </summary>
        [DataMember()]
        public DateTime? LastUpdate
        {
            get
            {
                return _LastUpdate;
            }
            set
            {
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                this.NotifyPropertyChanged("LastUpdate");

            }
        }
        private DateTime? _LastUpdate;

        /// <summary>
        /// The backing field is spelled _IOModuleTypeID, but the notification name matches the
        /// property, IOModuleTypeId. Listeners must use the property spelling.
        /// </summary>
        [DataMember()]
        public int IOModuleTypeId
        {
            get
            {
                return _IOModuleTypeID;
            }
            set
            {
                if (object.Equals(value, _IOModuleTypeID)) return;
                _IOModuleTypeID = value;
                this.NotifyPropertyChanged("IOModuleTypeId");

            }
        }
        private int _IOModuleTypeID;

        [DataMember()]
        public int ConcurrentlyOutputs
        {
            get
            {
                return _ConcurrentlyOutputs;
            }
            set
            {
                if (object.Equals(value, _ConcurrentlyOutputs)) return;
                _ConcurrentlyOutputs = value;
                this.NotifyPropertyChanged("ConcurrentlyOutputs");

            }
        }
        private int _ConcurrentlyOutputs;

        [DataMember()]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (object.Equals(value, _Name)) return;
                _Name = value;
                this.NotifyPropertyChanged("Name");

            }
        }
        private string _Name;

        [DataMember()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (object.Equals(value, _Description)) return;
                _Description = value;
                this.NotifyPropertyChanged("Description");

            }
        }
        private string _Description;

        /// <summary>
        /// A 64-bit value, unlike the int keys of this class, so values beyond the int range fit
        /// without truncation.
        /// </summary>
        [DataMember()]
        public long Address
        {
            get
            {
                return _Address;
            }
            set
            {
                if (object.Equals(value, _Address)) return;
                _Address = value;
                this.NotifyPropertyChanged("Address");

            }
        }
        private long _Address;

        [DataMember()]
        public int PendingRequest
        {
            get
            {
                return _PendingRequest;
            }
            set
            {
                if (object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                this.NotifyPropertyChanged("PendingRequest");

            }
        }
        private int _PendingRequest;

        [DataMember()]
        public int TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                if (object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                this.NotifyPropertyChanged("TimeStamp");

            }
        }
        private int _TimeStamp;

        [DataMember()]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (object.Equals(value, _Id)) return;
                _Id = value;
                this.NotifyPropertyChanged("Id");

            }
        }
        private int _Id;

        #endregion

        #region " NAVIGATION PROPERTIES "

        /// <summary>
        /// Any non-null adapter copies its Id into AdapterId, including an Id of 0 or a negative
        /// Id; only null resets AdapterId to 0. This differs from Condition's group setter, which
        /// keeps only positive Ids. For example, an adapter with Id 3 gives AdapterId 3, and
        /// clearing the adapter gives 0. A new one-item tracker is built for each adapter, or set
        /// to null when the adapter is cleared. The Adapter notification is raised before AdapterId
        /// changes.
        /// </summary>
        [DataMember()]
        public SrcDecAdapter Adapter
        {
            get
            {
                return _Adapter;
            }
            set
            {
                if (object.Equals(value, _Adapter)) return;
                _Adapter = value;
                this.AdapterChangeTracker = _Adapter != null ? new ChangeTrackingCollection<SrcDecAdapter> { _Adapter } : null;
                this.NotifyPropertyChanged("Adapter");
                if (_Adapter != null)
                {
                    this.AdapterId = _Adapter.Id;
                }
                else
                {
                    AdapterId = 0;
                }
            }
        }
        private SrcDecAdapter _Adapter;
        /// <summary>
        /// Private and without DataMember, so the data-contract serializer skips it. Only the
        /// Adapter setter assigns it, so it always matches the current adapter.
        /// </summary>
        private ChangeTrackingCollection<SrcDecAdapter> AdapterChangeTracker { get; set; }

        #endregion

        #region " IGISELEMENT "
        /// <summary>
        /// Latitude, Longitude and Zoom are nullable, so a module can exist without a map position.
        /// Each one is set and notified separately, so a position may be only partly filled.
        /// </summary>
        [DataMember()]
        public double? Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                if (object.Equals(value, _latitude)) return;
                _latitude = value;
                this.NotifyPropertyChanged("Latitude");

            }
        }
        private double? _latitude;

        [DataMember()]
        public double? Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                if (object.Equals(value, _longitude)) return;
                _longitude = value;
                this.NotifyPropertyChanged("Longitude");
            }
        }
        private double? _longitude;

        [DataMember()]
        public double? Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                if (object.Equals(value, _zoom)) return;
                _zoom = value;
                this.NotifyPropertyChanged("Zoom");

            }
        }
        private double? _zoom;
        #endregion


        /// <summary>
        /// The hardware and software version numbers are plain ints that the setters accept without
        /// any range check.
        /// </summary>
        [DataMember()]
        public int HWVersion
        {
            get
            {
                return _hwVersion;
            }
            set
            {
                if (object.Equals(value, _hwVersion)) return;
                _hwVersion = value;
                this.NotifyPropertyChanged("HWVersion");

            }
        }
        private int _hwVersion;

        [DataMember()]
        public int SWVersion
        {
            get
            {
                return _swVersion;
            }
            set
            {
                if (object.Equals(value, _swVersion)) return;
                _swVersion = value;
                this.NotifyPropertyChanged("SWVersion");

            }
        }
        private int _swVersion;

        [DataMember()]
        public int EnergySource
        {
            get
            {
                return _EnergySource;
            }
            set
            {
                if (object.Equals(value, _EnergySource)) return;
                _EnergySource = value;
                this.NotifyPropertyChanged("EnergySource");

            }
        }
        private int _EnergySource;

        [DataMember()]
        public bool ForceEnterInstallationData
        {
            get
            {
                return _ForceEnterInstallationData;
            }
            set
            {
                if (object.Equals(value, _ForceEnterInstallationData)) return;
                _ForceEnterInstallationData = value;
                this.NotifyPropertyChanged("ForceEnterInstallationData");

            }
        }
        private bool _ForceEnterInstallationData;


        /// <summary>
        /// Nullable, unlike Condition's DateTime fields, so a missing install date is stored as
        /// null rather than as a default DateTime.
        /// </summary>
        [DataMember()]
        public DateTime? InstallDate
        {
            get
            {
                return _InstallDate;
            }
            set
            {
                if (object.Equals(value, _InstallDate)) return;
                _InstallDate = value;
                this.NotifyPropertyChanged("InstallDate");

            }
        }
        private DateTime? _InstallDate;

        /// <summary>
        /// As with the other string setters, equal contents raise no notification, while null and
        /// the empty string count as different values.
        /// </summary>
        [DataMember()]
        public string InstallBy
        {
            get
            {
                return _InstallBy;
            }
            set
            {
                if (object.Equals(value, _InstallBy)) return;
                _InstallBy = value;
                this.NotifyPropertyChanged("InstallBy");

            }
        }
        private string _InstallBy;

        [DataMember()]
        public string Note
        {
            get
            {
                return _Note;
            }
            set
            {
                if (object.Equals(value, _Note)) return;
                _Note = value;
                this.NotifyPropertyChanged("Note");

            }
        }
        private string _Note;


        /// <summary>
        /// The last string field. Assigning an equal string does nothing, and assigning null after
        /// text, or text after null, raises a DiagInfo notification.
        /// </summary>
        [DataMember()]
        public string DiagInfo
        {
            get
            {
                return _DiagInfo;
            }
            set
            {
                if (object.Equals(value, _DiagInfo)) return;
                _DiagInfo = value;
                this.NotifyPropertyChanged("DiagInfo");

            }
        }
        private string _DiagInfo;

    }

}
