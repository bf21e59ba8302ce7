/*
 * Holds a solenoid type's numeric and text values: an internal number, inrush voltage and time,
 * hold voltage, name, description, timestamp and key. Each value sits in a private backing field.
 * Each setter stores and reports a value only when object.Equals says it differs from the current
 * one, calling NotifyPropertyChanged with the literal property name. Typed equality uses the
 * private EntityIdentifier once it is non-empty and otherwise defers to the class's general
 * Equals.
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
    /// Solenoid Type
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class SolenoidType: ModelBase<SolenoidType>, IEquatable<SolenoidType>, ITrackable, IValidatedModel, IElement
    {		
        #region Fields
        
        /// <summary>
        /// Returns Primary Key on the Database.
        /// </summary>
        public int GetId()
        {
            // Reads the Id property, so the result is 0 for an instance whose key was never set.
            return Id;
        }
        
        private int _InternalNumber;
        private float _InrushVoltage;
        private int _InrushTime;
        private float _HoldVoltage;
        private string _Name;
        private string _Description;
        private int _TimeStamp;
        private int _Id;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        #endregion
        #region Constructor

        public SolenoidType()
        {
        }

        #endregion
        #region Properties

        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                // Exact int comparison; no range or uniqueness rule is applied to InternalNumber
                // here.
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }

        [DataMember]
        public float InrushVoltage
        {
            get { return _InrushVoltage; }
            set
            {
                // Floats are boxed and compared with Single.Equals, where 0.0f equals -0.0f and
                // NaN equals NaN. For example, writing -0.0f over a stored 0.0f is skipped and no
                // notification is raised.
                if (Equals(value, _InrushVoltage)) return;
                _InrushVoltage = value;
                NotifyPropertyChanged("InrushVoltage");
            }
        }

        [DataMember]
        public int InrushTime
        {
            get { return _InrushTime; }
            set
            {
                // InrushTime is an int with no range check, so zero and negative values are stored
                // like any other.
                if (Equals(value, _InrushTime)) return;
                _InrushTime = value;
                NotifyPropertyChanged("InrushTime");
            }
        }

        [DataMember]
        public float HoldVoltage
        {
            get { return _HoldVoltage; }
            set
            {
                // HoldVoltage follows the same float comparison as InrushVoltage; the two are not
                // checked against each other.
                if (Equals(value, _HoldVoltage)) return;
                _HoldVoltage = value;
                NotifyPropertyChanged("HoldVoltage");
            }
        }

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Strings compare ordinally and case-sensitively, so "Type1" to "type1" stores and
                // notifies.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Solenoid type description.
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
        bool IEquatable<SolenoidType>.
            Equals(SolenoidType other)
        {
            // While EntityIdentifier is Guid.Empty it cannot distinguish instances, so it decides
            // equality only after it has been set.
            if(EntityIdentifier != default(Guid))
            {
                // Equal non-empty identifiers make two solenoid types equal regardless of their
                // other values.
                return EntityIdentifier == other.EntityIdentifier;
            }
                // The explicit interface method is not visible to this call, so it binds to the
                // Equals on the class and does not call itself.
                return this.Equals(other);
        }

        #endregion
    }
}
