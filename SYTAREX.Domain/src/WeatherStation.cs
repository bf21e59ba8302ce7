/*
 * Holds a weather station's configuration and links as a change-notifying model. The values
 * include name, activity flag, a Guid driver plus details text, ET limits, finalize time and day,
 * rain settings and map position. Five child collections are ChangeTrackingCollection instances
 * created in the constructor. Scalar setters compare with object.Equals, return early on a match,
 * and otherwise store and call NotifyPropertyChanged with the literal property name. Collection
 * setters also call SetOwner with this station and the property name after storing a non-null
 * collection. Typed equality compares the private EntityIdentifier when it is set and otherwise
 * falls back to the class's Equals. The enums inside the class are declared here but not
 * referenced by the shown members.
 */
namespace SYTAREX.Domain
{
    #region Using Directives

    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Common;
    using TrackableEntities.Client;
    using Newtonsoft.Json;
    
    #endregion

    /// <summary>
    /// Weather Station
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class WeatherStation: ModelBase<WeatherStation>, IEquatable<WeatherStation>, ITrackable, IValidatedModel, IElement
    {
        #region Fields

        
        /// <summary>
        /// Returns Primary Key on the Database.
        /// </summary>
        public int GetId()
        {
            // Returns Id unchanged, 0 until a key is assigned.
            return Id;
        }
        
        private int _Id;
        private string _Name;
        private string _Description;
        private bool _Active;
        private Guid _Driver;
        private string _DriverDetails;
        private int _ConnectionTime;
        private double _BaseET;
        private int _AccessId;
        private int _DepthUnit;
        private int _ETMaxUpDev;
        private int _ETMaxDownDev;
        private int? _Status;
        private DateTime? _LastSample;
        private int _OperationMode;
        private int _ETFinalizeTime;
        private int _ETFinalizeDay;
        private int _MaxMisETDays;
        private int _TimeStamp;
        private double _ETrFactor;
        private ChangeTrackingCollection<WeatherStationET> _WeatherStationETs;
        private ChangeTrackingCollection<WeatherStationForceET> _WeatherStationForceETs;
        private ChangeTrackingCollection<WeatherStationProposalET> _WeatherStationProposalETs;
        private ChangeTrackingCollection<WeatherStationUsedET> _WeatherStationUsedETs;
        private ChangeTrackingCollection<WeatherStationUser> _WeatherStationUsers;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        private bool _UseRainForEtCalc;
        private int _RainFactorForEtCalc;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        #endregion
        #region Constructor

        /// <summary>
        /// Every instance starts with five empty collections rather than nulls, so callers can add
        /// children immediately after construction.
        /// </summary>
        public WeatherStation()
        {
            // Assigning through the properties rather than the fields makes each setter run: the
            // new collection differs from the null field, so it is stored, announced and given
            // this station as owner through SetOwner.
            this.WeatherStationETs = new ChangeTrackingCollection<WeatherStationET>();
            this.WeatherStationForceETs = new ChangeTrackingCollection<WeatherStationForceET>();
            this.WeatherStationProposalETs = new ChangeTrackingCollection<WeatherStationProposalET>();
            this.WeatherStationUsedETs = new ChangeTrackingCollection<WeatherStationUsedET>();
            this.WeatherStationUsers = new ChangeTrackingCollection<WeatherStationUser>();
            // The five names are plain strings added to the base's ExcludedProperties, so renaming
            // a collection property also requires changing its entry here.
            base.ExcludedProperties.Add("WeatherStationETs");
            base.ExcludedProperties.Add("WeatherStationForceETs");
            base.ExcludedProperties.Add("WeatherStationProposalETs");
            base.ExcludedProperties.Add("WeatherStationUsedETs");
            base.ExcludedProperties.Add("WeatherStationUsers");
        }

        #endregion
        #region Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Weather station name.
        /// </summary>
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

        /// <summary>
        /// Weather station description.
        /// </summary>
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

        /// <summary>
        /// Weather station status.
        /// </summary>
        [DataMember]
        public bool Active
        {
            get { return _Active; }
            set
            {
                if (Equals(value, _Active)) return;
                _Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        [DataMember]
        public Guid Driver
        {
            get { return _Driver; }
            set
            {
                // Guids compare by value, so assigning an equal Guid built separately is still
                // skipped.
                if (Equals(value, _Driver)) return;
                _Driver = value;
                NotifyPropertyChanged("Driver");
            }
        }

        [DataMember]
        public string DriverDetails
        {
            get { return _DriverDetails; }
            set
            {
                // DriverDetails is free text compared ordinally; null and empty string count as
                // different values.
                if (Equals(value, _DriverDetails)) return;
                _DriverDetails = value;
                NotifyPropertyChanged("DriverDetails");
            }
        }

        [DataMember]
        public int ConnectionTime
        {
            get { return _ConnectionTime; }
            set
            {
                // ConnectionTime is an int with no range check; zero and negatives are accepted.
                if (Equals(value, _ConnectionTime)) return;
                _ConnectionTime = value;
                NotifyPropertyChanged("ConnectionTime");
            }
        }

        [DataMember]
        public double BaseET
        {
            get { return _BaseET; }
            set
            {
                // Boxed doubles compare with Double.Equals, so 0.0 and -0.0 count as the same
                // value and NaN over NaN is skipped.
                if (Equals(value, _BaseET)) return;
                _BaseET = value;
                NotifyPropertyChanged("BaseET");
            }
        }

        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }

        [DataMember]
        public int DepthUnit
        {
            get { return _DepthUnit; }
            set
            {
                if (Equals(value, _DepthUnit)) return;
                _DepthUnit = value;
                NotifyPropertyChanged("DepthUnit");
            }
        }

        [DataMember]
        public int ETMaxUpDev
        {
            get { return _ETMaxUpDev; }
            set
            {
                // ETMaxUpDev and ETMaxDownDev are independent ints; neither setter checks sign or
                // relation to the other.
                if (Equals(value, _ETMaxUpDev)) return;
                _ETMaxUpDev = value;
                NotifyPropertyChanged("ETMaxUpDev");
            }
        }

        [DataMember]
        public int ETMaxDownDev
        {
            get { return _ETMaxDownDev; }
            set
            {
                if (Equals(value, _ETMaxDownDev)) return;
                _ETMaxDownDev = value;
                NotifyPropertyChanged("ETMaxDownDev");
            }
        }

        [DataMember]
        public int? Status
        {
            get { return _Status; }
            set
            {
                // Status is nullable: null over null is skipped, while 1 replacing null, or null
                // replacing 1, stores and notifies.
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }

        [DataMember]
        public DateTime? LastSample
        {
            get { return _LastSample; }
            set
            {
                // DateTime equality looks at ticks only, so re-setting the same instant with a
                // different Kind is treated as no change.
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged("LastSample");
            }
        }

        [DataMember]
        public int OperationMode
        {
            get { return _OperationMode; }
            set
            {
                if (Equals(value, _OperationMode)) return;
                _OperationMode = value;
                NotifyPropertyChanged("OperationMode");
            }
        }

        [DataMember]
        public int ETFinalizeTime
        {
            get { return _ETFinalizeTime; }
            set
            {
                // ETFinalizeTime and ETFinalizeDay are plain ints with no range check in their
                // setters.
                if (Equals(value, _ETFinalizeTime)) return;
                _ETFinalizeTime = value;
                NotifyPropertyChanged("ETFinalizeTime");
            }
        }

        [DataMember]
        public int ETFinalizeDay
        {
            get { return _ETFinalizeDay; }
            set
            {
                if (Equals(value, _ETFinalizeDay)) return;
                _ETFinalizeDay = value;
                NotifyPropertyChanged("ETFinalizeDay");
            }
        }

        [DataMember]
        public int MaxMisETDays
        {
            get { return _MaxMisETDays; }
            set
            {
                if (Equals(value, _MaxMisETDays)) return;
                _MaxMisETDays = value;
                NotifyPropertyChanged("MaxMisETDays");
            }
        }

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

        [DataMember]
        public double ETrFactor
        {
            get { return _ETrFactor; }
            set
            {
                // ETrFactor uses the same Double.Equals comparison as BaseET, so -0.0 over 0.0
                // raises no notification.
                if (Equals(value, _ETrFactor)) return;
                _ETrFactor = value;
                NotifyPropertyChanged("ETrFactor");
            }
        }

        [DataMember]
        public ChangeTrackingCollection<WeatherStationET> WeatherStationETs
        {
            get { return _WeatherStationETs; }
            set
            {
                // object.Equals returns true first for the same reference, so reassigning the
                // collection already held skips both the notification and SetOwner.
                if (Equals(value, _WeatherStationETs)) return;
                _WeatherStationETs = value;
                // The change is announced before SetOwner runs, so anything reacting to the
                // notification sees the new collection before its owner has been set.
                NotifyPropertyChanged("WeatherStationETs");
                // Assigning null clears the collection and notifies but skips SetOwner, leaving
                // the property null until a new collection is assigned.
                if (_WeatherStationETs != null)
                    _WeatherStationETs.SetOwner(this, "WeatherStationETs");
            }
        }

        [DataMember]
        public ChangeTrackingCollection<WeatherStationForceET> WeatherStationForceETs
        {
            get { return _WeatherStationForceETs; }
            set
            {
                // Same order as the other collection setters: skip on the same instance, store,
                // notify, then SetOwner only for a non-null collection.
                if (Equals(value, _WeatherStationForceETs)) return;
                _WeatherStationForceETs = value;
                NotifyPropertyChanged("WeatherStationForceETs");
                if (_WeatherStationForceETs != null)
                    _WeatherStationForceETs.SetOwner(this, "WeatherStationForceETs");
            }
        }

        [DataMember]
        public ChangeTrackingCollection<WeatherStationProposalET> WeatherStationProposalETs
        {
            get { return _WeatherStationProposalETs; }
            set
            {
                // A different collection instance replaces the old one outright; items in the
                // previous collection are not moved across.
                if (Equals(value, _WeatherStationProposalETs)) return;
                _WeatherStationProposalETs = value;
                NotifyPropertyChanged("WeatherStationProposalETs");
                if (_WeatherStationProposalETs != null)
                    _WeatherStationProposalETs.SetOwner(this, "WeatherStationProposalETs");
            }
        }

        [DataMember]
        public ChangeTrackingCollection<WeatherStationUsedET> WeatherStationUsedETs
        {
            get { return _WeatherStationUsedETs; }
            set
            {
                // The owner is set to this station under the literal name "WeatherStationUsedETs",
                // which must match the property name.
                if (Equals(value, _WeatherStationUsedETs)) return;
                _WeatherStationUsedETs = value;
                NotifyPropertyChanged("WeatherStationUsedETs");
                if (_WeatherStationUsedETs != null)
                    _WeatherStationUsedETs.SetOwner(this, "WeatherStationUsedETs");
            }
        }

        [DataMember]
        public ChangeTrackingCollection<WeatherStationUser> WeatherStationUsers
        {
            get { return _WeatherStationUsers; }
            set
            {
                // Null assignment stores null and notifies without calling SetOwner.
                if (Equals(value, _WeatherStationUsers)) return;
                _WeatherStationUsers = value;
                NotifyPropertyChanged("WeatherStationUsers");
                if (_WeatherStationUsers != null)
                    _WeatherStationUsers.SetOwner(this, "WeatherStationUsers");
            }
        }

        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // An empty nullable double boxes to null, so clearing an already empty latitude is
                // skipped, while 32.1 replacing null notifies.
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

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

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                // Zoom is an optional double with no range check; any value, including negatives,
                // is stored.
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        [DataMember]
        public bool UseRainForEtCalc
        {
            get { return _UseRainForEtCalc; }
            set
            {
                // Bools compare by value, so only an actual flip between true and false notifies.
                if (Equals(value, _UseRainForEtCalc)) return;
                _UseRainForEtCalc = value;
                NotifyPropertyChanged("UseRainForEtCalc");
            }
        }

        [DataMember]
        public int RainFactorForEtCalc
        {
            get { return _RainFactorForEtCalc; }
            set
            {
                // RainFactorForEtCalc is stored whatever UseRainForEtCalc holds; neither setter
                // reads the other.
                if (Equals(value, _RainFactorForEtCalc)) return;
                _RainFactorForEtCalc = value;
                NotifyPropertyChanged("RainFactorForEtCalc");
            }
        }
        #endregion
		
        /// <summary>FinalizeDay enum.</summary>
        public enum FinalizeDayOption
        {
           /// <summary>Yesterday option</summary>
           Yesterday = 1,	
		   /// <summary>Today option</summary>
           Today = 0,	
		}
		
        /// <summary>OperationModes enum.</summary>
        public enum OperationModes
        {
           /// <summary>ActualAndBackup option</summary>
           ActualAndBackup = 1,	
		   /// <summary>ActualOnly option</summary>
           ActualOnly = 2,	
		   /// <summary>BackupOnly option</summary>
           BackupOnly = 3,	
		}
		
        /// <summary>StatusBits enum.</summary>
        public enum StatusBits
        {
           /// <summary>CommFail option</summary>
           CommFail = 1,	
		}
		
		#region TrackableEntities
        
        /// <summary>
        /// Unique identifier for entity instances
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Indicates whether current object equals another object of same type.
        /// </summary>
        bool IEquatable<WeatherStation>.
            Equals(WeatherStation other)
        {
            // Guid.Empty means no identifier yet, so equality by identifier applies only after one
            // is set.
            if(EntityIdentifier != default(Guid))
            {
                // Equal non-empty identifiers make two stations equal even when their settings and
                // collections differ.
                return EntityIdentifier == other.EntityIdentifier;
            }
                // This call cannot bind to the explicit interface member, so it uses the Equals
                // visible on the class and does not recurse.
                return this.Equals(other);
        }

        #endregion
    }
}
