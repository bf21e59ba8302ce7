using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;
using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Style", "IDE1006")]

namespace SYTAREX.Domain
{
    /// <summary>
    ///     A type representing a row from the 'Piccolo' table.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class Piccolo : ModelBase<Piccolo>, IEquatable<Piccolo>, TrackableEntities.ITrackable, IValidatedModel, IIOModule, IElement, IGISElement
    {
        /// <summary>
        /// Carried in both JSON and data-contract payloads alongside the public identifier.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Lists the PIU navigation property and its tracker as parents. The base class can then
        /// treat them as the parent side of the relation rather than as children.
        /// </summary>
        public Piccolo()
        {
            // These strings must match the property names PIU and PIUChangeTracker exactly, or the
            // registration will not refer to them.
            ParentProperties.Add("PIU");
            ParentProperties.Add("PIUChangeTracker");
        }

        /// <summary>
        ///     A primary identifier to identify the entity
        /// </summary>
        [JsonProperty, DataMember]
        Guid EntityIdentifier { get; set; }

        /// <summary>
        ///     Gets an indication whether the value of the
        ///     given instance equals the value of this instance.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        bool IEquatable<Piccolo>.Equals(Piccolo other)
        {
            // A non-empty identifier decides equality by value alone. With an empty identifier,
            // the comparison falls back to the base class.
            if (EntityIdentifier != Guid.Empty)
            {
                // If key properties are populated, compare key values
                return EntityIdentifier == other.EntityIdentifier;
            }
            // Check reference equality
            return base.Equals(other);
        }

        /// <summary>
        /// Mirrors Id, so a caller using IIOModule gets the row key without needing the concrete
        /// type.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
        private int _PIUId;
        /// <summary>
        /// Gets or sets the value for the PIUId property.
        /// </summary>
        [DataMember]
        public int PIUId
        {
            get => _PIUId;
            set
            {
                // This is a foreign key. Setting the PIU property overwrites it, so a value
                // assigned here directly lasts only until PIU is next set.
                if (Equals(value, _PIUId)) return;
                _PIUId = value;
                NotifyPropertyChanged();
            }
        }

        private int _FieldUnitId;
        /// <summary>
        /// Gets or sets the value for the FieldUnitId property.
        /// </summary>
        [DataMember]
        public int FieldUnitId
        {
            get => _FieldUnitId;
            set
            {
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged();
            }
        }

        private int _InternalNumber;
        /// <summary>
        /// Gets or sets the value for the InternalNumber property.
        /// </summary>
        [DataMember]
        public int InternalNumber
        {
            get => _InternalNumber;
            set
            {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged();
            }
        }

        private int _SecondaryInternalNumber;
        /// <summary>
        /// Gets or sets the value for the SecondaryInternalNumber property.
        /// </summary>
        [DataMember]
        public int SecondaryInternalNumber
        {
            get => _SecondaryInternalNumber;
            set
            {
                // The secondary fields are tracked separately from the primary ones, so a change
                // to one side never marks the other.
                if (Equals(value, _SecondaryInternalNumber)) return;
                _SecondaryInternalNumber = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Bits of Status (and of SecondaryStatus, which the secondary unit reports the same way).
        /// </summary>
        public static class StatusBits
        {
            public const int CommFailureLocal = 0x1;
            public const int CommFailureSecondaryRemote = 0x1;
            public const int BatteryLow = 0x2;
            public const int FieldOvercurrent = 0x4;
            public const int DcFail = 0x8;
            public const int InvalidSolar = 0x10;
            public const int AcFail = 0x20;
            public const int PiuCommFailure = 0x800;
        }

        private int? _Status;
        /// <summary>
        /// Gets or sets the value for the Status property.
        /// </summary>
        [DataMember]
        public int? Status
        {
            get => _Status;
            set
            {
                // Null and 0 are different values, so moving from null to 0 is reported as a
                // change.
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged();
            }
        }

        private int? _SecondaryStatus;
        /// <summary>
        /// Gets or sets the value for the SecondaryStatus property.
        /// </summary>
        [DataMember]
        public int? SecondaryStatus
        {
            get => _SecondaryStatus;
            set
            {
                // Follows the same nullable rule as Status.
                if (Equals(value, _SecondaryStatus)) return;
                _SecondaryStatus = value;
                NotifyPropertyChanged();
            }
        }

        private System.DateTime? _LastSample;
        /// <summary>
        /// Gets or sets the value for the LastSample property.
        /// </summary>
        [DataMember]
        public System.DateTime? LastSample
        {
            get => _LastSample;
            set
            {
                // DateTime equality ignores Kind, so a change in Kind alone is not reported.
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged();
            }
        }

        private System.DateTime? _LastUpdate;
        /// <summary>
        /// Gets or sets the value for the LastUpdate property.
        /// </summary>
        [DataMember]
        public System.DateTime? LastUpdate
        {
            get => _LastUpdate;
            set
            {
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged();

            }

        }
        private int _IOModuleTypeID;
        /// <summary>
        /// Gets or sets the value for the IOModuleTypeId property.
        /// </summary>
        [DataMember]
        public int IOModuleTypeId
        {
            get => _IOModuleTypeID;
            set
            {
                // The field spells the suffix "ID" while the property and contract name spell it
                // "Id".
                if (Equals(value, _IOModuleTypeID)) return;
                _IOModuleTypeID = value;
                NotifyPropertyChanged();

            }
        }
        private int _ConcurrentlyOutputs;
        /// <summary>
        /// Gets or sets the value for the ConcurrentlyOutputs property.
        /// </summary>
        [DataMember]
        public int ConcurrentlyOutputs
        {
            get => _ConcurrentlyOutputs;
            set
            {
                if (Equals(value, _ConcurrentlyOutputs)) return;
                _ConcurrentlyOutputs = value;
                NotifyPropertyChanged();

            }
        }

        private string _Name;
        /// <summary>
        /// Gets or sets the value for the Name property.
        /// </summary>
        [DataMember]
        public string Name
        {
            get => _Name;
            set
            {
                // Ordinal, case-sensitive comparison: a change in letter case alone is reported.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged();
            }
        }

        private string _Description;
        /// <summary>
        /// Gets or sets the value for the Description property.
        /// </summary>
        [DataMember]
        public string Description
        {
            get => _Description;
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged();
            }
        }

        private int _Address;
        /// <summary>
        /// Gets or sets the value for the Address property.
        /// </summary>
        [DataMember]
        public int Address
        {
            get => _Address;
            set
            {
                // A repeated address is a no-op.
                if (Equals(value, _Address)) return;
                _Address = value;
                NotifyPropertyChanged();
            }
        }

        private int _SecondaryAddress;
        /// <summary>
        /// Gets or sets the value for the SecondaryAddress property.
        /// </summary>
        [DataMember]
        public int SecondaryAddress
        {
            get => _SecondaryAddress;
            set
            {
                // Compared independently of Address, and has no link to it in this class.
                if (Equals(value, _SecondaryAddress)) return;
                _SecondaryAddress = value;
                NotifyPropertyChanged();
            }
        }

        private int _PendingRequest;
        /// <summary>
        /// Gets or sets the value for the PendingRequest property.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get => _PendingRequest;
            set
            {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged();
            }
        }
        private int _TimeStamp;
        /// <summary>
        /// Gets or sets the value for the TimeStamp property.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // Any differing int, including 0, is reported as a change.
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged();

            }
        }

        private int _Id;
        /// <summary>
        /// Gets or sets the value for the Id property.
        /// </summary>
        [DataMember]
        public int Id
        {
            get => _Id;
            set
            {
                // GetId returns this value.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged();
            }
        }

        private PIU _PIU;
        /// <summary>
        /// Gets or sets the related PIU object.
        /// </summary>
        [DataMember]
        public PIU PIU
        {
            get => _PIU;
            set
            {
                // Equality here uses the PIU type's own Equals, so assigning a different instance
                // that compares equal is skipped. In that case the tracker and PIUId keep pointing
                // at the old state.
                if (Equals(value, _PIU)) return;
                _PIU = value;
                // The tracker is rebuilt as a one-element collection so related-entity tracking
                // can follow the parent. Clearing PIU also drops the tracker to null.
                PIUChangeTracker = _PIU != null ? new ChangeTrackingCollection<PIU> { _PIU } : null;
                // The notification fires before PIUId is synced, so a listener that reads PIUId at
                // this point still sees the old key.
                NotifyPropertyChanged();
                // Keeps the foreign key consistent with the object. Clearing PIU sets PIUId to 0,
                // and that change is reported as well.
                if (_PIU != null)
                    PIUId = _PIU.Id;
                else
                    PIUId = default(int);
            }
        }

        // The tracking collection for related objects.
        private ChangeTrackingCollection<PIU> PIUChangeTracker { get; set; }

        private double? _latitude;
        [DataMember]
        public double? Latitude
        {
            get => _latitude;
            set
            {
                // NaN equals NaN, and null differs from 0.0, so an unset coordinate is not
                // confused with the origin.
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged();

            }
        }
        private double? _longitude;
        [DataMember]
        public double? Longitude
        {
            get => _longitude;
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged();

            }
        }
        private double? _zoom;
        [DataMember]
        public double? Zoom
        {
            get => _zoom;
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged();

            }
        }
        private int _version;
        [DataMember]
        public int Version
        {
            get => _version;
            set
            {
                // Version is an ordinary tracked int in this class, with no concurrency handling
                // attached to it here.
                if (Equals(value, _version)) return;
                _version = value;
                NotifyPropertyChanged();
            }
        }
        private bool _isRouter;
        [DataMember]
        public bool IsRouter
        {
            get => _isRouter;
            set
            {
                if (Equals(value, _isRouter)) return;
                _isRouter = value;
                NotifyPropertyChanged();
            }
        }
        private int _linkBy;
        [DataMember]
        public int LinkBy
        {
            get => _linkBy;
            set
            {
                // Any new value is reported as a change. The class places no range check on it.
                if (Equals(value, _linkBy)) return;
                _linkBy = value;
                NotifyPropertyChanged();
            }
        }
        private int _EnergySource;
        /// <summary>
        /// Gets or sets the value for the EnergySource property.
        /// </summary>
        [DataMember]
        public int EnergySource
        {
            get => _EnergySource;
            set
            {
                if (Equals(value, _EnergySource)) return;
                _EnergySource = value;
                NotifyPropertyChanged();
            }
        }

        private bool _ForceEnterInstallationData;
        /// <summary>
        /// Gets or sets the value for the ForceEnterInstallationData property.
        /// </summary>
        [DataMember]
        public bool ForceEnterInstallationData
        {
            get => _ForceEnterInstallationData;
            set
            {
                // Re-asserting the current flag value does not dirty the record.
                if (Equals(value, _ForceEnterInstallationData)) return;
                _ForceEnterInstallationData = value;
                NotifyPropertyChanged();
            }
        }

        private System.DateTime? _InstallDate;
        /// <summary>
        /// Gets or sets the value for the InstallDate property.
        /// </summary>
        [DataMember]
        public System.DateTime? InstallDate
        {
            get => _InstallDate;
            set
            {
                // A change in DateTime Kind alone is not reported.
                if (Equals(value, _InstallDate)) return;
                _InstallDate = value;
                NotifyPropertyChanged();
            }
        }

        private string _InstallBy;
        /// <summary>
        /// Gets or sets the value for the InstallBy property.
        /// </summary>
        [DataMember]
        public string InstallBy
        {
            get => _InstallBy;
            set
            {
                // An empty string and null are treated as different values.
                if (Equals(value, _InstallBy)) return;
                _InstallBy = value;
                NotifyPropertyChanged();
            }
        }
        private string _Note;
        /// <summary>
        /// Gets or sets the value for the Note property.
        /// </summary>
        [DataMember]
        public string Note
        {
            get => _Note;
            set
            {
                if (Equals(value, _Note)) return;
                _Note = value;
                NotifyPropertyChanged();
            }
        }


    }
}
