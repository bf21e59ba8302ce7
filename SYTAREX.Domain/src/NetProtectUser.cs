/*
 * Represents a record linking a user, by UserId, to a NetProtect, by NetProtectId, with an integer
 * Authority. It is serialized through Json.NET and DataContract with reference preservation. Each
 * setter returns early on an unchanged value and otherwise assigns and calls
 * NotifyPropertyChanged. The NetProtect navigation setter also keeps NetProtectId and a private
 * one-item tracking collection in step with the referenced object.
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
    public class NetProtectUser : ModelBase<NetProtectUser>, IEquatable<NetProtectUser>, ITrackable, IValidatedModel
    {
        public NetProtectUser()
        {

            // Both names are plain string literals added to the inherited ParentProperties list,
            // so they must match the property names below exactly.
            ParentProperties.Add("NetProtect");
            ParentProperties.Add("NetProtectChangeTracker");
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
                // Static Equals compares the boxed ints by value, so assigning the current number
                // again neither stores nor notifies; every setter in this class uses the same
                // guard.
                if (Equals(value, _Id)) return;
                _Id = value;
				NotifyPropertyChanged("Id");
            }
        }
        #endregion

        #region NetProtectId
        private int _NetProtectId;
        [DataMember]
        public int NetProtectId
        {
            get { return _NetProtectId; }
            set
            {
                if (Equals(value, _NetProtectId)) return;
                _NetProtectId = value;
				NotifyPropertyChanged("NetProtectId");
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

        #region NetProtect
        private NetProtect _NetProtect;
        [DataMember]
        public NetProtect NetProtect
        {
            get { return _NetProtect; }
            set
            {
                if (Equals(value, _NetProtect)) return;
                _NetProtect = value;
                // Each new reference gets a fresh one-item ChangeTrackingCollection, and clearing
                // the reference sets the tracker to null.
                NetProtectChangeTracker = _NetProtect == null ? null :
                    new ChangeTrackingCollection<NetProtect> { _NetProtect };
				NotifyPropertyChanged("NetProtect");
                // NotifyPropertyChanged for NetProtect runs before the key is updated, so handlers
                // still see the old NetProtectId. For example, a NetProtect with Id 7 sets the key
                // to 7, and null sets it to 0 because the key is not nullable.
                if (_NetProtect != null)
                {
                    NetProtectId = _NetProtect.Id;
                }
                else {
                    NetProtectId = 0;
                }
            }
        }

        private ChangeTrackingCollection<NetProtect> NetProtectChangeTracker { get; set; }
        #endregion
        #endregion

        #region Tracking Properties
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        #endregion

        #region IEquatable<NetProtectUser> Members

        /// <summary>
        /// A non-default EntityIdentifier decides equality alone: two instances with the same Guid
        /// are equal whatever their other fields hold. While the Guid is still default, comparison
        /// falls back to the general Equals.
        /// </summary>
        bool IEquatable<NetProtectUser>.Equals(NetProtectUser other)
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
