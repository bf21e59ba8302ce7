/*
 * Holds one dated record of a valve key with a crop type key, ground area, nominal flow, an
 * integer operating domain code and an efficiency value, as a change-notifying entity carried by
 * the data contract and Json.NET serializers with references preserved. Neither key has a
 * navigation property, so both are bare numbers that this class never checks or resolves. Setters
 * store and announce only values that differ from the current ones, and equality through
 * IEquatable prefers the Guid EntityIdentifier.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region ValveConfigurationHistory

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for ValveConfigurationHistory
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class ValveConfigurationHistory
        : ModelBase<ValveConfigurationHistory>, IEquatable<ValveConfigurationHistory>, ITrackable, IValidatedModel
    {
        #region Fields
        private int _Id;
        /// <summary>
        /// Nothing in this class enforces uniqueness of ValveId and Date together.
        /// </summary>
        private int _ValveId;
        private DateTime _Date;
        private int _CropTypeId;
        private double _GroundArea;
        private double _NominalFlow;
        private int _OpDomain;
        private double _Efficiency;
        // Identifier to track entity
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Primitive properties

        /// <summary>
        /// Returns Id; an instance not yet given a key returns 0.
        /// </summary>
        public int GetId()
        {
            return Id;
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

        /// <summary>
        /// ValveId
        /// </summary>
        [DataMember]
        public int ValveId
        {
            get { return _ValveId; }
            set
            {
                if (Equals(value, _ValveId)) return;
                _ValveId = value;
                NotifyPropertyChanged("ValveId");
            }
        }

        /// <summary>
        /// Date
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                // DateTime equality ignores Kind, so the same ticks marked Utc instead of Local
                // count as unchanged and the stored Kind stays as it was.
                if (Equals(value, _Date)) return;
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        /// <summary>
        /// CropTypeId
        /// </summary>
        [DataMember]
        public int CropTypeId
        {
            get { return _CropTypeId; }
            set
            {
                if (Equals(value, _CropTypeId)) return;
                _CropTypeId = value;
                NotifyPropertyChanged("CropTypeId");
            }
        }

        /// <summary>
        /// GroundArea
        /// </summary>
        [DataMember]
        public double GroundArea
        {
            get { return _GroundArea; }
            set
            {
                // No bounds check applies, so a negative or NaN area is stored as given; NaN over
                // NaN is skipped because boxed double equality treats NaN as equal to itself.
                if (Equals(value, _GroundArea)) return;
                _GroundArea = value;
                NotifyPropertyChanged("GroundArea");
            }
        }

        /// <summary>
        /// NominalFlow
        /// </summary>
        [DataMember]
        public double NominalFlow
        {
            get { return _NominalFlow; }
            set
            {
                // Independent of GroundArea and Efficiency; no derived value is computed from them
                // in this class.
                if (Equals(value, _NominalFlow)) return;
                _NominalFlow = value;
                NotifyPropertyChanged("NominalFlow");
            }
        }

        /// <summary>
        /// OpDomain
        /// </summary>
        [DataMember]
        public int OpDomain
        {
            get { return _OpDomain; }
            set
            {
                // An int code without range validation, compared by value.
                if (Equals(value, _OpDomain)) return;
                _OpDomain = value;
                NotifyPropertyChanged("OpDomain");
            }
        }

        /// <summary>
        /// Efficiency
        /// </summary>
        [DataMember]
        public double Efficiency
        {
            get { return _Efficiency; }
            set
            {
                // Assigning 0.0 over -0.0 counts as unchanged too, since boxed double equality
                // compares numerically before its NaN check.
                if (Equals(value, _Efficiency)) return;
                _Efficiency = value;
                NotifyPropertyChanged("Efficiency");
            }
        }

        #endregion

        #region Entity identifier

        /// <summary>
        /// Private yet serialized by both serializers through its attributes; it stays the default
        /// Guid unless assigned.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<ValveConfigurationHistory> Members

        /// <summary>
        /// Explicit implementation, reached only through an
        /// IEquatable&lt;ValveConfigurationHistory&gt; reference; a default Guid sends the
        /// comparison to the inherited Equals.
        /// </summary>
        bool IEquatable<ValveConfigurationHistory>.Equals(ValveConfigurationHistory other)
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
