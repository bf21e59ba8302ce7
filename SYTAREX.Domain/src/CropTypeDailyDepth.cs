/*
 * Represents one dated depth value of a crop type, linked to its parent both by CropTypeId and by
 * a CropType reference. Each setter stores and announces a value only when it differs from the
 * stored one. Assigning CropType also rebuilds a private one-item tracking collection around the
 * parent and copies the parent's Id into CropTypeId.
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
    public class CropTypeDailyDepth : ModelBase<CropTypeDailyDepth>, IEquatable<CropTypeDailyDepth>, ITrackable, IValidatedModel
    {
        public CropTypeDailyDepth() 
        {
            // Both names are registered because the parent is reachable through two members, the
            // public CropType and the private CropTypeChangeTracker.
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
                if (Equals(value, _Date)) return;
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        private double _Depth;
        [DataMember]
        public double Depth
        {
            get { return _Depth; }
            set
            {
                if (Equals(value, _Depth)) return;
                _Depth = value;
                NotifyPropertyChanged("Depth");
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

        private CropType _CropType;
        [DataMember]
        public CropType CropType
        {
            get { return _CropType; }
            set
            {
                if (Equals(value, _CropType)) return;
                _CropType = value;
                // A fresh single-element collection is built on every change of parent, and it
                // becomes null when the parent is cleared, so it never holds a previous parent.
                CropTypeChangeTracker = _CropType != null 
                    ? new ChangeTrackingCollection<CropType> { _CropType } 
                    : null;
                NotifyPropertyChanged("CropType");
                // This runs after the CropType notification, so listeners to that event still see
                // the old CropTypeId. For example, assigning a parent with Id 12 first raises
                // CropType, then changes CropTypeId to 12, which raises its own notification.
                // Setting CropTypeId alone never changes CropType.
                CropTypeId = _CropType != null ? _CropType.Id : 0;
            }
        }

        private ChangeTrackingCollection<CropType> CropTypeChangeTracker { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This is reached only through IEquatable&lt;CropTypeDailyDepth&gt;. A non-default
        /// EntityIdentifier decides equality; otherwise the object-level Equals is used.
        /// </summary>
        bool IEquatable<CropTypeDailyDepth>.Equals(CropTypeDailyDepth other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }

    }
}
