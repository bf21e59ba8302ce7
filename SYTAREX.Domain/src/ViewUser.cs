/*
 * Links a view to a user through two int keys, ViewId and UserId, plus a TimeStamp, as a
 * change-tracked entity for Json.NET and DataContract. There are no navigation properties, so the
 * keys are set directly and start at 0. Every setter skips NotifyPropertyChanged when the value is
 * unchanged, and IEquatable compares EntityIdentifier when it is set.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class ViewUser : TrackableEntities.Client.ModelBase<ViewUser>, IEquatable<ViewUser>, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel
    {
        private int _Id;
        private int _ViewId;
        private int _UserId;
        /// <summary>
        /// This is a plain int with no special handling in this class; it changes only through its
        /// setter.
        /// </summary>
        private int _TimeStamp;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>Get the Id field (Property for a complex key must be namded as Id).</summary>
        public int GetId() 
		{
			return this.Id;
		}

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // object.Equals boxes both ints and compares their values, so an equal assignment
                // returns before the notification.
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public int ViewId
        {
            get { return _ViewId; }
            set
            {
                if (object.Equals(value, _ViewId)) return;
                _ViewId = value;
                NotifyPropertyChanged("ViewId");
            }
        }

        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                if (object.Equals(value, _UserId)) return;
                _UserId = value;
                NotifyPropertyChanged("UserId");
            }
        }

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This is an explicit implementation, so it is used only through an
        /// IEquatable&lt;ViewUser&gt; reference.
        /// </summary>
        bool IEquatable<ViewUser>.Equals(ViewUser other)
        {
            // When EntityIdentifier is the default Guid, identity is unknown and Equals(object)
            // decides instead.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals((object)other);
        }
    }
}
