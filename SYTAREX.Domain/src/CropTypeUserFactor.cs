/*
 * Stores a dated Value for one user and one crop type, with the parent held both as CropTypeId and
 * as a CropType reference. Each setter returns early on an unchanged value, and otherwise stores
 * it and calls NotifyPropertyChanged with the property name. Assigning CropType rebuilds a private
 * one-item ChangeTrackingCollection around the parent and refreshes CropTypeId from it. UserId has
 * no such companion reference and changes only when set directly.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
    public class CropTypeUserFactor : ModelBase<CropTypeUserFactor>, IEquatable<CropTypeUserFactor>, ITrackable, IValidatedModel
    {
        public CropTypeUserFactor() 
        {
            // Registers the public CropType and the private CropTypeChangeTracker, the two members
            // through which this record reaches its parent.
            ParentProperties.Add("CropType");
            ParentProperties.Add("CropTypeChangeTracker");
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
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private System.DateTime _Date;
        [DataMember]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                // DateTime comparison includes the time of day, so midnight and 06:00 on the same
                // day count as different values and the later assignment raises a notification.
                if (Equals(value, _Date)) return;
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        private double _Value;
        [DataMember]
        public double Value
        {
            get { return _Value; }
            set
            {
                // Doubles are compared exactly: assigning 1.0 over a stored 1.0 is skipped, while
                // 1.0000001 counts as a change.
                if (Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }

        private int _CropTypeId;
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

        private int _UserId;
        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                if (Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }

        private CropType _CropType;
        [DataMember]
        public CropType CropType
        {
            get { return _CropType; }
            set
            {
                if (Equals(value, _CropType)) return;
                _CropType = value;
                // A new tracker is created on every parent change, and a null parent leaves no
                // tracker at all.
                CropTypeChangeTracker = _CropType != null 
                    ? new ChangeTrackingCollection<CropType> { _CropType } 
                    : null;
                NotifyPropertyChanged("CropType");
                // The Id is copied only at assignment. Because reassigning the same parent
                // instance is stopped by the guard above, a later change to that parent's Id
                // reaches CropTypeId only after another object or null has been assigned first.
                CropTypeId = _CropType != null ? _CropType.Id : 0;
            }
        }

        private ChangeTrackingCollection<CropType> CropTypeChangeTracker { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This is an explicit interface method. When EntityIdentifier is set, equality ignores
        /// Date, Value and the ids and compares only the identifiers.
        /// </summary>
        bool IEquatable<CropTypeUserFactor>.Equals(CropTypeUserFactor other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }

    }
}
