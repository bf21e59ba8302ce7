/*
 * Holds one snapshot record as a change-notifying model whose five values (ClientId, Data, DataId,
 * Id, TimeStamp) live in private backing fields. Each setter compares the incoming value with the
 * stored one and returns with no side effect when they match. Otherwise it stores the value and
 * calls the base's NotifyPropertyChanged with the property's literal name. Typed equality through
 * IEquatable compares the private EntityIdentifier when it is non-empty, and otherwise defers to
 * the class's general Equals.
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
    /// Json.NET and the DataContract serializer both run in reference mode here, so an instance
    /// reached twice in one graph is written once and later occurrences refer back to it. Only
    /// members marked DataMember enter the contract, including the private identifier members, and
    /// the contract's namespace is fixed.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class ApiSnapshot: ModelBase<ApiSnapshot>, IEquatable<ApiSnapshot>, ITrackable, IValidatedModel
    {		
        #region Fields
        
        private Guid _ClientId;
        private string _Data;
        private int _DataId;
        private int _Id;
        private int _TimeStamp;
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;
        #endregion
        #region Constructor

        public ApiSnapshot()
        {
        }

        #endregion
        #region Properties
        
        /// <summary>
        /// Returns Primary Key on the Database.
        /// </summary>
        public int GetId()
        {
            // Id is a plain int, so an instance whose Id was never assigned reports 0 here.
            return Id;
        }

        [DataMember]
        public Guid ClientId
        {
            get { return _ClientId; }
            set
            {
                // The two-argument Equals is the static object.Equals over boxed values, so
                // reassigning the Guid already held returns early and raises no notification.
                if (Equals(value, _ClientId)) return;
                _ClientId = value;
                NotifyPropertyChanged("ClientId");
            }
        }

        [DataMember]
        public string Data
        {
            get { return _Data; }
            set
            {
                // String comparison here is ordinal and case-sensitive: "abc" to "ABC" notifies,
                // and null to an empty string also counts as a change.
                if (Equals(value, _Data)) return;
                _Data = value;
                NotifyPropertyChanged("Data");
            }
        }

        [DataMember]
        public int DataId
        {
            get { return _DataId; }
            set
            {
                if (Equals(value, _DataId)) return;
                _DataId = value;
                NotifyPropertyChanged("DataId");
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
        bool IEquatable<ApiSnapshot>.
            Equals(ApiSnapshot other)
        {
            // Guid.Empty means no identifier has been set, so only a non-empty identifier decides
            // equality by value.
            if(EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }
                // The explicit interface method is not a candidate for this call, so the call
                // resolves to the Equals visible on the class rather than to itself.
                return this.Equals(other);
        }

        #endregion
    }
}
