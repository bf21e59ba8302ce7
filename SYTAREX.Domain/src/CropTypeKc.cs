/*
 * Represents one dated Value entry of a crop type, linked to its parent both by CropTypeId and by
 * a CropType reference. Every setter skips unchanged values and otherwise announces the change by
 * name through NotifyPropertyChanged. Assigning CropType wraps the parent in a private one-item
 * ChangeTrackingCollection and then copies the parent's Id into CropTypeId.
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
    public class CropTypeKc : ModelBase<CropTypeKc>, IEquatable<CropTypeKc>, ITrackable, IValidatedModel
    {
        public CropTypeKc() 
        {
            // Names both members that lead back to the parent: the serialized CropType and the
            // private tracker built from it.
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

        private double _Value;
        [DataMember]
        public double Value
        {
            get { return _Value; }
            set
            {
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

        private CropType _CropType;
        [DataMember]
        public CropType CropType
        {
            get { return _CropType; }
            set
            {
                if (Equals(value, _CropType)) return;
                _CropType = value;
                // The tracker is replaced whole for each new parent and cleared to null along with
                // it; the previous tracker is dropped rather than reused.
                CropTypeChangeTracker = _CropType != null 
                    ? new ChangeTrackingCollection<CropType> { _CropType } 
                    : null;
                NotifyPropertyChanged("CropType");
                // Clearing the parent writes 0. The Id is copied only at assignment, and
                // reassigning the same parent instance is stopped by the guard above. So if that
                // parent's Id later changes, for example from 0 to 40 after it is first stored,
                // CropTypeId stays at 0.
                CropTypeId = _CropType != null ? _CropType.Id : 0;
            }
        }

        private ChangeTrackingCollection<CropType> CropTypeChangeTracker { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This is an explicit IEquatable implementation. When EntityIdentifier is the default Guid
        /// it defers to the object-level Equals, which is a different method, so it does not call
        /// itself.
        /// </summary>
        bool IEquatable<CropTypeKc>.Equals(CropTypeKc other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }

    }
}
