/*
 * Holds a change-tracked, serializable balance factor with a name, a description, a numeric
 * factor, a flag and a child collection of values. Each setter returns early on an equal value,
 * and otherwise stores it and calls NotifyPropertyChanged. The constructor registers the
 * collection name in ExcludedProperties and creates the collection through its setter, which links
 * it back through SetOwner. IEquatable equality uses a serialized Guid identifier when one is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models",
        IsReference = true)]
    public class UserBalanceFactor : ModelBase<UserBalanceFactor>, IEquatable<UserBalanceFactor>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Here the name is added before the collection is assigned, the reverse of the User
        /// constructor. Both steps finish before the constructor returns.
        /// </summary>
        public UserBalanceFactor()
        {
            ExcludedProperties.Add("UserBalanceFactorValues");

            UserBalanceFactorValues = new ChangeTrackingCollection<UserBalanceFactorValue>();
        }

        public int GetId()
        {
            return Id;
        }
        
        private int _Id;
        [DataMember]
        public int Id 
        { 
            get { return _Id; } 
            set 
            {
                if (Object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private string _Name;
        [DataMember]
        public string Name 
        { 
            get { return _Name; } 
            set 
            {
                if (Object.Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string _Description;
        [DataMember]
        public string Description 
        { 
            get { return _Description; } 
            set 
            {
                if (Object.Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        private double _Factor;
        [DataMember]
        public double Factor 
        { 
            get { return _Factor; } 
            set 
            {
                // Comparing through Object.Equals, 0.0 and -0.0 count as equal, so switching
                // between them raises nothing. NaN counts as equal to NaN.
                if (Object.Equals(value, _Factor)) return;
                _Factor = value;
                NotifyPropertyChanged("Factor");
            }
        }

        private bool _UseFixFactor;
        [DataMember]
        public bool UseFixFactor 
        { 
            get { return _UseFixFactor; } 
            set 
            {
                if (Object.Equals(value, _UseFixFactor)) return;
                _UseFixFactor = value;
                NotifyPropertyChanged("UseFixFactor");
            }
        }

        private ChangeTrackingCollection<UserBalanceFactorValue> _UserBalanceFactorValues;
        [DataMember]
        public ChangeTrackingCollection<UserBalanceFactorValue> UserBalanceFactorValues 
        { 
            get { return _UserBalanceFactorValues; } 
            set 
            {
                if (Object.Equals(value, _UserBalanceFactorValues)) return;
                _UserBalanceFactorValues = value;
                NotifyPropertyChanged("UserBalanceFactorValues");
                // When not null, the new collection is linked to this factor under the same
                // literal that the constructor registered.
                if (_UserBalanceFactorValues != null)
                    _UserBalanceFactorValues.SetOwner(this, "UserBalanceFactorValues");
            }
        }

        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        [JsonProperty, DataMember(IsRequired = false)]
        Guid EntityIdentifier { get; set; }

        bool IEquatable<UserBalanceFactor>.Equals(UserBalanceFactor other)
        {
            // A set identifier alone decides equality. With the empty Guid, the comparison falls
            // back to the non-interface Equals overload.
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }
            return this.Equals(other);
        }
        
    }
}
