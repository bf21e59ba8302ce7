/*
 * Represents a record linking a user, by UserId, to an OperationalDomain, by OperationalDomainId,
 * with an integer Authority. Setters return early on unchanged values and otherwise call
 * NotifyPropertyChanged. The OperationalDomain navigation setter copies the domain's Id into the
 * int key and wraps the domain in a private one-item tracking collection. Equality prefers a
 * serialized Guid over the general Equals.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using SYTAREX.Domain;
using System.Xml.Serialization;
using Newtonsoft.Json;
#pragma warning disable 108

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    public class OperationalDomainUser : ModelBase<OperationalDomainUser>, IEquatable<OperationalDomainUser>, ITrackable, IValidatedModel
    {
        public OperationalDomainUser()
        {

            // These literals are added to the inherited ParentProperties list and must match the
            // navigation property and tracker names below.
            ParentProperties.Add("OperationalDomain");
            ParentProperties.Add("OperationalDomainChangeTracker");
        }

        public int GetId()
        {
            return Id;
        }

        #region Scalar Properties

        #region Id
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
        #endregion

        #region OperationalDomainId
        private int _OperationalDomainId;
        [DataMember]
        public int OperationalDomainId
        {
            get { return _OperationalDomainId; }
            set
            {
                // Static Equals compares boxed ints by value, so assigning the current key again
                // neither stores nor notifies.
                if (Equals(value, _OperationalDomainId)) return;
                _OperationalDomainId = value;
				NotifyPropertyChanged("OperationalDomainId");
            }
        }
        #endregion

        #region UserId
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
        #endregion

        #region Authority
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
        #endregion

        #endregion

        #region Navigation Properties

        #region OperationalDomain
        private OperationalDomain _OperationalDomain;
        [DataMember]
        public OperationalDomain OperationalDomain
        {
            get { return _OperationalDomain; }
            set
            {
                if (Equals(value, _OperationalDomain)) return;
                _OperationalDomain = value;
                // The tracker is rebuilt as a one-item ChangeTrackingCollection for each new
                // domain and set to null when the domain is cleared.
                OperationalDomainChangeTracker = _OperationalDomain == null ? null :
                    new ChangeTrackingCollection<OperationalDomain> { _OperationalDomain };
				NotifyPropertyChanged("OperationalDomain");
                // The key is an int, so clearing the domain writes 0, where
                // OperationalDomain.Parent would write null. A domain with Id 5 sets the key to 5,
                // and this happens after the OperationalDomain notification has already been
                // raised.
                if (_OperationalDomain != null)
                {
                    OperationalDomainId = _OperationalDomain.Id;
                }
                else {
                    OperationalDomainId = 0;
                }
            }
        }

        private ChangeTrackingCollection<OperationalDomain> OperationalDomainChangeTracker { get; set; }
        #endregion
        #endregion

        #region Tracking Properties
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        #endregion

        #region IEquatable<OperationalDomainUser> Members

        /// <summary>
        /// Two links with the same non-default EntityIdentifier are equal regardless of their
        /// UserId or Authority; a default Guid sends the comparison to the general Equals.
        /// </summary>
        bool IEquatable<OperationalDomainUser>.Equals(OperationalDomainUser other)
        {
            if (this.EntityIdentifier != default(Guid))
            {
                return this.EntityIdentifier == other.EntityIdentifier;
            }
            return this.Equals(other);
        }

        #endregion

        #region Default Properties

	#region _entityIdentity
	[JsonProperty]
	[DataMember]
	private Guid _entityIdentity;
	#endregion


        #endregion

    }
}
