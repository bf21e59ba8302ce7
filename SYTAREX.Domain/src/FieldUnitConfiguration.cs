/*
 * Records a configuration entry that ties a field unit id and an OpDomain value to a date, as a
 * serializable entity that reports property changes. Setters store and notify only on a real
 * change, and typed equality prefers a private GUID identifier.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;
namespace SYTAREX.Domain {
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    public partial class FieldUnitConfiguration : ModelBase<FieldUnitConfiguration>, IEquatable<FieldUnitConfiguration>, ITrackable, IValidatedModel {
    
        #region Primitive Properties
    
        /// <summary>
        /// Private, but serialized because of both attributes; Guid.Empty until set.
        /// </summary>
        [JsonProperty]
        [DataMember]
	    private Guid _entityIdentity = default(Guid);

	    private int _Id;
	    public int GetId() {
            return this.Id;
        }
        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Object.Equals(value, _Id))
                    return;                
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
    
	    /// <summary>
	    /// A plain int key with no navigation object in this class; a new instance holds 0.
	    /// </summary>
	    private int _FieldUnitId;
	    /// <summary>
        /// Gets or sets the FieldUnitId value.
        /// </summary>
        [DataMember]
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                if (Object.Equals(value, _FieldUnitId))
                    return;                
                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
            }
        }
    
	    private int _OpDomain;
	    /// <summary>
        /// Gets or sets the OpDomain value.
        /// </summary>
        [DataMember]
        public int OpDomain
        {
            get { return _OpDomain; }
            set
            {
                if (Object.Equals(value, _OpDomain))
                    return;                
                _OpDomain = value;
                NotifyPropertyChanged("OpDomain");
            }
        }
    
	    /// <summary>
	    /// DateTime equality compares ticks only, so two values with the same ticks but a different
	    /// Kind count as equal and raise no notification.
	    /// </summary>
	    private DateTime _Date;
	    /// <summary>
        /// Gets or sets the Date value.
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (Object.Equals(value, _Date))
                    return;                
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }
    
        /// <summary>
        /// The GUID that the typed Equals reads; it is separate from _entityIdentity.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Used only through IEquatable&lt;FieldUnitConfiguration&gt;. With a set identifier,
        /// equality is GUID equality even if the dates or ids differ; with Guid.Empty it falls back
        /// to Equals(object).
        /// </summary>
        bool IEquatable<FieldUnitConfiguration>.Equals(FieldUnitConfiguration other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }

        #endregion
    }
}
