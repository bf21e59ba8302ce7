using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.AccessControl;
using TrackableEntities.Client;

[assembly: SuppressMessage("Style", "IDE1006")]

namespace SYTAREX.Domain
{
    /// <summary>
    ///     A type representing a row from the 'IRRInetMSlave' table.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class IRRInetMSlave : ModelBase<IRRInetMSlave>, IEquatable<IRRInetMSlave>, TrackableEntities.ITrackable, IValidatedModel, IIOModule, IElement, IGISElement
    {

        /// <summary>
        /// Carried in both JSON and data-contract payloads, so a copy made by serialization keeps
        /// this value.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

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
        bool IEquatable<IRRInetMSlave>.Equals(IRRInetMSlave other)
        {
            // A non-empty identifier decides equality by value alone, so two separate instances
            // with the same identifier count as equal. Only when this instance's identifier is
            // empty does the comparison fall back to the base class.
            if (EntityIdentifier != Guid.Empty)
            {
                // If key properties are populated, compare on key values
                return EntityIdentifier == other.EntityIdentifier;
            }
            // Check reference equality
            return base.Equals(other);
        }

        /// <summary>
        /// Returns the same value as Id, so callers that work through the interface do not need the
        /// concrete type.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        private int _Link;
        /// <summary>
        /// Gets or sets the value for the Link property.
        /// </summary>
        [DataMember]
        public int Link
        {
            get => _Link;
            set
            {
                // An unchanged value returns early, so assigning the current value again raises no
                // change notification and does not mark the row as modified.
                if (Equals(value, _Link)) return;
                _Link = value;
                NotifyPropertyChanged();
            }
        }

        private int _SiteID;
        /// <summary>
        /// Gets or sets the value for the SiteID property.
        /// </summary>
        [DataMember]
        public int SiteID
        {
            get => _SiteID;
            set
            {
                // Equals on boxed ints compares by value. Setting the same site again does
                // nothing.
                if (Equals(value, _SiteID)) return;
                _SiteID = value;
                NotifyPropertyChanged();
            }
        }


        private bool _IsRouter;
        [DataMember]
        public bool IsRouter
        {
            get => _IsRouter;
            set
            {
                // The same no-op rule applies to flags: re-assigning false to a false flag reports
                // no change.
                if (Equals(value, _IsRouter)) return;
                _IsRouter = value;
                NotifyPropertyChanged();
            }
        }

        private int _MdlcInternalNumber;
        /// <summary>
        /// Gets or sets the value for the MdlcInternalNumber property.
        /// </summary>
        [DataMember]
        public int MdlcInternalNumber
        {
            get => _MdlcInternalNumber;
            set
            {
                // Compared by value through object.Equals, so there is no reference trap even
                // though the ints are boxed.
                if (Equals(value, _MdlcInternalNumber)) return;
                _MdlcInternalNumber = value;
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
                // Nullable comparison: null equals null, and null never equals 0, so moving from
                // null to 0 counts as a change and is reported.
                if (Equals(value, _Status)) return;
                _Status = value;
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
                // DateTime equality compares ticks and ignores Kind, so changing only the Kind of
                // an otherwise equal time is dropped and not reported.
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
                // A value that differs only in Kind returns here, so the stored Kind stays as it
                // was.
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
                // The field spells the suffix "ID" while the property spells it "Id". The data
                // contract and JSON use the property name.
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
                // String comparison is ordinal and case-sensitive. A change in letter case alone
                // is reported, while null to null is not.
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
                // An empty string and null are different values, so switching between them raises
                // a change notification.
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
                // Only a different numeric value gets past this check, so re-sending the same
                // address produces no change entry.
                if (Equals(value, _Address)) return;
                _Address = value;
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
                // TimeStamp is a plain int with no conversion in this class. Any new int,
                // including 0, is reported as a change.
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
                // GetId reads this value, so changing Id also changes what the interface sees as
                // the identifier.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged();
            }
        }

        //GIS bit
        private double? _latitude;
        [DataMember]
        public double? Latitude
        {
            get => _latitude;
            set
            {
                // Nullable double compared through Double.Equals: NaN equals NaN, so re-assigning
                // NaN is not reported. Null and 0.0 are different values.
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
                // Same rule as Latitude. A null coordinate stays distinct from 0.0, so the unset
                // state survives a round trip.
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
                // A zoom change is reported on its own, independent of the coordinates.
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged();

            }
        }


        ////END GIS Bit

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
                // As with the sample times, a change in DateTime Kind alone is not reported.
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


        private string _CellNetwork;
        [DataMember]
        public string CellNetwork
        {
            get => _CellNetwork;
            set
            {
                // Strings here follow the ordinal, case-sensitive rule described for Name.
                if (Equals(value, _CellNetwork)) return;
                _CellNetwork = value;
                NotifyPropertyChanged();
            }
        }



        private string _SimNumber;
        [DataMember]
        public string SimNumber
        {
            get => _SimNumber;
            set
            {
                // An empty string still counts as a different value from null.
                if (Equals(value, _SimNumber)) return;
                _SimNumber = value;
                NotifyPropertyChanged();
            }
        }

    }
}
