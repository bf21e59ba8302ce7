/*
 * Describes a named group with a description and an optional IccId, as an entity that reports
 * property changes and also implements IElement. Each setter stores a new value and calls
 * NotifyPropertyChanged with the property name only when the value differs from the current one.
 * The class can be serialized in binary form, through data contracts and through Json.NET, with
 * reference preservation.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;
namespace SYTAREX.Domain {
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    public partial class EventGroup : ModelBase<EventGroup>, IEquatable<EventGroup>, ITrackable, IValidatedModel, IElement {
    
        #region Primitive Properties
    
        /// <summary>
        /// Private but serialized by both Json.NET and the data-contract serializer because of its
        /// attributes; it is Guid.Empty until assigned.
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
    
	    private string _Name;
	    /// <summary>
        /// Gets or sets the Name value.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Strings compare by content here, so assigning an equal string from another
                // source raises nothing. Null to null is also a no-op, while null to "A" notifies.
                if (Object.Equals(value, _Name))
                    return;                
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
    
	    private string _Description;
	    /// <summary>
        /// Gets or sets the Description value.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Object.Equals(value, _Description))
                    return;                
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
    
	    /// <summary>
	    /// Nullable: null means no IccId, and 0 is a separate value, so assigning 0 in place of
	    /// null notifies.
	    /// </summary>
	    private Nullable<int> _IccId;
	    /// <summary>
        /// Gets or sets the IccId value.
        /// </summary>
        [DataMember]
        public Nullable<int> IccId
        {
            get { return _IccId; }
            set
            {
                if (Object.Equals(value, _IccId))
                    return;                
                _IccId = value;
                NotifyPropertyChanged("IccId");
            }
        }
    
	    private int _TimeStamp;
	    /// <summary>
        /// Gets or sets the TimeStamp value.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Object.Equals(value, _TimeStamp))
                    return;                
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
    
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Reached only through the IEquatable&lt;EventGroup&gt; interface. With a non-empty
        /// EntityIdentifier two groups match on the GUID alone; otherwise the object-level Equals
        /// decides.
        /// </summary>
        bool IEquatable<EventGroup>.Equals(EventGroup other) {
            if(EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return this.Equals((object)other);
        }

        #endregion
    }
}
