/*
 * Holds water time and volume plus type, time and volume for four numbered fertilizer slots,
 * attached to one DOValve, as a change-notifying entity that the data contract and Json.NET
 * serializers carry with references preserved. Its key is exposed as DOValve_Id over the field
 * _Id, and GetId returns that key, so the entity is identified by its valve's Id. Assigning
 * DOValve announces DOValve and then copies the valve's Id into DOValve_Id. No change-tracking
 * collection wraps the parent, and the constructor registers only the DOValve name.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region ValveAccumulation

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for ValveAccumulation
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class ValveAccumulation
        : ModelBase<ValveAccumulation>, IEquatable<ValveAccumulation>, ITrackable, IValidatedModel
    {
        #region Fields
        /// <summary>
        /// Times are ints and volumes are doubles throughout; no unit or conversion is applied in
        /// this class.
        /// </summary>
        private int _WaterTime;
        private double _WaterVolume;
        /// <summary>
        /// Each of the four slots has its own Type, Time and Volume fields with no array or loop,
        /// so adding a fifth slot means adding all three fields and properties by hand.
        /// </summary>
        private int _Fert1Type;
        private int _Fert2Type;
        private int _Fert3Type;
        private int _Fert4Type;
        private int _Fert1Time;
        private double _Fert1Volume;
        private double _Fert2Volume;
        private int _Fert2Time;
        private double _Fert3Volume;
        private int _Fert3Time;
        private double _Fert4Volume;
        private int _Fert4Time;
        /// <summary>
        /// Backs DOValve_Id rather than a property named Id, so its change notice carries the name
        /// DOValve_Id.
        /// </summary>
        private int _Id;
        private DOValve _DOValve;
        // Identifier to track entity
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Constructors
        /// <summary>
        /// Only DOValve is registered, matching the absence of a change-tracker property on this
        /// class.
        /// </summary>
        public ValveAccumulation()
        {
            // Trackable entity properties
            ParentProperties.Add("DOValve");
        }
        #endregion

        #region Primitive properties

        /// <summary>
        /// Returns the valve key, not a separate row Id: attached to a DOValve with Id 40 it
        /// returns 40, and before any key is set it returns 0.
        /// </summary>
        public int GetId()
        {
            return DOValve_Id;
        }

        /// <summary>
        /// WaterTime
        /// </summary>
        [DataMember]
        public int WaterTime
        {
            get { return _WaterTime; }
            set
            {
                if (Equals(value, _WaterTime)) return;
                _WaterTime = value;
                NotifyPropertyChanged("WaterTime");
            }
        }

        /// <summary>
        /// WaterVolume
        /// </summary>
        [DataMember]
        public double WaterVolume
        {
            get { return _WaterVolume; }
            set
            {
                if (Equals(value, _WaterVolume)) return;
                _WaterVolume = value;
                NotifyPropertyChanged("WaterVolume");
            }
        }

        /// <summary>
        /// Fert1Type
        /// </summary>
        [DataMember]
        public int Fert1Type
        {
            get { return _Fert1Type; }
            set
            {
                if (Equals(value, _Fert1Type)) return;
                _Fert1Type = value;
                NotifyPropertyChanged("Fert1Type");
            }
        }

        /// <summary>
        /// Fert2Type
        /// </summary>
        [DataMember]
        public int Fert2Type
        {
            get { return _Fert2Type; }
            set
            {
                if (Equals(value, _Fert2Type)) return;
                _Fert2Type = value;
                NotifyPropertyChanged("Fert2Type");
            }
        }

        /// <summary>
        /// Fert3Type
        /// </summary>
        [DataMember]
        public int Fert3Type
        {
            get { return _Fert3Type; }
            set
            {
                if (Equals(value, _Fert3Type)) return;
                _Fert3Type = value;
                NotifyPropertyChanged("Fert3Type");
            }
        }

        /// <summary>
        /// Fert4Type
        /// </summary>
        [DataMember]
        public int Fert4Type
        {
            get { return _Fert4Type; }
            set
            {
                if (Equals(value, _Fert4Type)) return;
                _Fert4Type = value;
                NotifyPropertyChanged("Fert4Type");
            }
        }

        /// <summary>
        /// Fert1Time
        /// </summary>
        [DataMember]
        public int Fert1Time
        {
            get { return _Fert1Time; }
            set
            {
                // Like every int here, compared by value, so writing the same time back raises
                // nothing.
                if (Equals(value, _Fert1Time)) return;
                _Fert1Time = value;
                NotifyPropertyChanged("Fert1Time");
            }
        }

        /// <summary>
        /// Fert1Volume
        /// </summary>
        [DataMember]
        public double Fert1Volume
        {
            get { return _Fert1Volume; }
            set
            {
                // Declaration order mixes Time and Volume between slots, but the data contract
                // serializer sorts members without an Order alphabetically, so reordering these
                // declarations leaves its output unchanged.
                if (Equals(value, _Fert1Volume)) return;
                _Fert1Volume = value;
                NotifyPropertyChanged("Fert1Volume");
            }
        }

        /// <summary>
        /// Fert2Volume
        /// </summary>
        [DataMember]
        public double Fert2Volume
        {
            get { return _Fert2Volume; }
            set
            {
                if (Equals(value, _Fert2Volume)) return;
                _Fert2Volume = value;
                NotifyPropertyChanged("Fert2Volume");
            }
        }

        /// <summary>
        /// Fert2Time
        /// </summary>
        [DataMember]
        public int Fert2Time
        {
            get { return _Fert2Time; }
            set
            {
                if (Equals(value, _Fert2Time)) return;
                _Fert2Time = value;
                NotifyPropertyChanged("Fert2Time");
            }
        }

        /// <summary>
        /// Fert3Volume
        /// </summary>
        [DataMember]
        public double Fert3Volume
        {
            get { return _Fert3Volume; }
            set
            {
                if (Equals(value, _Fert3Volume)) return;
                _Fert3Volume = value;
                NotifyPropertyChanged("Fert3Volume");
            }
        }

        /// <summary>
        /// Fert3Time
        /// </summary>
        [DataMember]
        public int Fert3Time
        {
            get { return _Fert3Time; }
            set
            {
                if (Equals(value, _Fert3Time)) return;
                _Fert3Time = value;
                NotifyPropertyChanged("Fert3Time");
            }
        }

        /// <summary>
        /// Fert4Volume
        /// </summary>
        [DataMember]
        public double Fert4Volume
        {
            get { return _Fert4Volume; }
            set
            {
                if (Equals(value, _Fert4Volume)) return;
                _Fert4Volume = value;
                NotifyPropertyChanged("Fert4Volume");
            }
        }

        /// <summary>
        /// Fert4Time
        /// </summary>
        [DataMember]
        public int Fert4Time
        {
            get { return _Fert4Time; }
            set
            {
                if (Equals(value, _Fert4Time)) return;
                _Fert4Time = value;
                NotifyPropertyChanged("Fert4Time");
            }
        }

        /// <summary>
        /// Id
        /// </summary>
        [DataMember]
        public int DOValve_Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                // The notice name matches the property, not the field, so listeners must watch
                // DOValve_Id.
                NotifyPropertyChanged("DOValve_Id");
            }
        }

        #endregion
        #region Navigation Properties

        [DataMember]
        public DOValve DOValve
        {
            get { return _DOValve; }
            set
            {
                // Uses the == operator instead of the static Equals used by every other setter;
                // assigning the same instance again returns early.
                if (_DOValve == value) return;
                _DOValve = value;
                // Announced before the key is copied, so a DOValve handler still sees the old
                // DOValve_Id: replacing a valve with Id 3 by one with Id 9 raises DOValve with key
                // 3, then DOValve_Id with 9.
                NotifyPropertyChanged("DOValve");
                // Tests value rather than the field, which here hold the same object; a null valve
                // leaves DOValve_Id at its last key.
                if (value != null)
                    DOValve_Id = value.Id;
            }
        }

        #endregion

        #region Entity identifier

        /// <summary>
        /// Private but serialized through its attributes, so the Guid survives both serializers;
        /// nothing in this class assigns it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<ValveAccumulation> Members

        /// <summary>
        /// Reached only through an IEquatable&lt;ValveAccumulation&gt; reference; while the Guid is
        /// the default, the inherited Equals decides.
        /// </summary>
        bool IEquatable<ValveAccumulation>.Equals(ValveAccumulation other)
        {
            if (EntityIdentifier != default(Guid))
            {
                // Using trackable entity surrogate identifier
                return EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                // Using persistent identifier
                return this.Equals(other);
            }
        }

        #endregion
    }

    #endregion
}
