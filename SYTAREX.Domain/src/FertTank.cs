/*
 * Holds a tank record's values as a change-notifying model: text fields, ownership and unit links,
 * three quantities, two optional dates, a type link, and an optional map position (latitude,
 * longitude, zoom). Every setter follows one pattern. It compares with the stored value through
 * object.Equals, returns early on a match, and otherwise stores the value and calls
 * NotifyPropertyChanged with the literal property name. That string must be changed together with
 * the property if it is ever renamed. Typed equality prefers the private EntityIdentifier and
 * falls back to the general Equals while it is Guid.Empty.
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
    /// Reference-preserving Json.NET and DataContract serialization write a tank reachable from
    /// several places in a graph only once. Only DataMember-marked members, public or private, are
    /// part of the contract.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class FertTank: ModelBase<FertTank>, IEquatable<FertTank>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        #region Fields
        
        /// <summary>
        /// Returns Primary Key on the Database.
        /// </summary>
        public int GetId()
        {
            // Returns the int Id as stored, which is 0 until something assigns it.
            return Id;
        }
        
        private string _Name;
        private string _Description;
        private int _Id;
        private int _AccessId;
        private int _FieldUnitID;
        private double _CurrQuantity;
        private double _TankSize;
        private double _MinQuantity;
        private string _Location;
        private DateTime? _LastFillDate;
        private int _FertTypeId;
        private DateTime? _LastUpdate;
        private int _TimeStamp;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
		#endregion
        #region Properties
        

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Strings compare ordinally: setting "Tank A" over "Tank A" is skipped, while
                // "tank a" counts as a change and notifies.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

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
        public int FieldUnitID
        {
            get { return _FieldUnitID; }
            set
            {
                // Int comparison is exact, so only a different number gets past this check; the
                // value is not checked against any existing unit.
                if (Equals(value, _FieldUnitID)) return;
                _FieldUnitID = value;
                NotifyPropertyChanged("FieldUnitID");
            }
        }

        [DataMember]
        public double CurrQuantity
        {
            get { return _CurrQuantity; }
            set
            {
                // Doubles are boxed and compared with Double.Equals, under which 0.0 equals -0.0
                // and NaN equals NaN. For example, setting CurrQuantity from 0.0 to -0.0 keeps the
                // stored 0.0 and sends no notification.
                if (Equals(value, _CurrQuantity)) return;
                _CurrQuantity = value;
                NotifyPropertyChanged("CurrQuantity");
            }
        }

        [DataMember]
        public double TankSize
        {
            get { return _TankSize; }
            set
            {
                // Any double is accepted, including zero and negatives; no setter relates
                // TankSize, CurrQuantity and MinQuantity to one another.
                if (Equals(value, _TankSize)) return;
                _TankSize = value;
                NotifyPropertyChanged("TankSize");
            }
        }

        [DataMember]
        public double MinQuantity
        {
            get { return _MinQuantity; }
            set
            {
                if (Equals(value, _MinQuantity)) return;
                _MinQuantity = value;
                NotifyPropertyChanged("MinQuantity");
            }
        }

        [DataMember]
        public string Location
        {
            get { return _Location; }
            set
            {
                // Location is free text; null and empty are both accepted and are different values
                // for this check.
                if (Equals(value, _Location)) return;
                _Location = value;
                NotifyPropertyChanged("Location");
            }
        }

        [DataMember]
        public DateTime? LastFillDate
        {
            get { return _LastFillDate; }
            set
            {
                // Boxed DateTime values compare by ticks only, so a value with the same ticks but
                // a different Kind (Utc versus Local) is treated as unchanged and is not stored.
                if (Equals(value, _LastFillDate)) return;
                _LastFillDate = value;
                NotifyPropertyChanged("LastFillDate");
            }
        }

        [DataMember]
        public int FertTypeId
        {
            get { return _FertTypeId; }
            set
            {
                if (Equals(value, _FertTypeId)) return;
                _FertTypeId = value;
                NotifyPropertyChanged("FertTypeId");
            }
        }

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // Null to null returns early; null to a date, or a date to null, stores the value
                // and notifies.
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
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
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // A nullable double boxes to null when it has no value, so clearing an already
                // empty coordinate is skipped, while 31.5 replacing null notifies.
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
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
        #endregion
		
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
        bool IEquatable<FertTank>.
            Equals(FertTank other)
        {
            // An identifier that is still Guid.Empty cannot tell instances apart, so value
            // comparison of identifiers is used only once one has been set.
            if(EntityIdentifier != default(Guid))
            {
                // Two tanks with the same non-empty identifier are equal here even if every other
                // property differs.
                return EntityIdentifier == other.EntityIdentifier;
            }
                // The explicit interface member is not found by this call, so it binds to the
                // Equals visible on the class instead of recursing.
                return this.Equals(other);
        }

        #endregion
    }
}
