/*
 * Links one user to a crop type with an Authority value, holding the parent both as CropTypeId and
 * as a CropType reference. Setters store and announce a value only when it differs from the stored
 * one. Assigning CropType keeps a private single-item tracking collection around the parent and
 * updates CropTypeId from the parent's Id.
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
    public class CropTypeUser : ModelBase<CropTypeUser>, IEquatable<CropTypeUser>, ITrackable, IValidatedModel
    {
        public CropTypeUser() 
        {
            // Registers the two members through which this link reaches its crop type: the public
            // reference and the private tracker.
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

        /// <summary>
        /// UserId has no companion reference object, unlike CropTypeId, so it changes only when
        /// assigned directly.
        /// </summary>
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

        /// <summary>
        /// Authority accepts any int value; no setter limits its range.
        /// </summary>
        private int _Authority;
        [DataMember]
        public int Authority
        {
            get { return _Authority; }
            set
            {
                if (Equals(value, _Authority)) return;
                _Authority = value;
                NotifyPropertyChanged("Authority");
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
                // The tracker follows _CropType: it is a new one-element collection for a non-null
                // parent and null when the parent is cleared.
                CropTypeChangeTracker = _CropType != null 
                    ? new ChangeTrackingCollection<CropType> { _CropType } 
                    : null;
                NotifyPropertyChanged("CropType");
                // A null parent gives a CropTypeId of 0. The CropType notification fires first, so
                // a handler for it reads the previous CropTypeId.
                CropTypeId = _CropType != null ? _CropType.Id : 0;
            }
        }

        private ChangeTrackingCollection<CropType> CropTypeChangeTracker { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This runs only through IEquatable&lt;CropTypeUser&gt;, for instance from
        /// EqualityComparer&lt;CropTypeUser&gt;.Default. It compares EntityIdentifier values when
        /// one is set, and otherwise uses the object-level Equals.
        /// </summary>
        bool IEquatable<CropTypeUser>.Equals(CropTypeUser other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }

    }
}
