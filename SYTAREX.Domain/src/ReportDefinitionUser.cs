/*
 * Holds one link between a report definition and a user as three integer keys, serializable by
 * Json.NET and by data-contract serializers with object references preserved. Each setter stores a
 * changed value and then calls NotifyPropertyChanged with the property's name. Equality through
 * IEquatable compares the serialized EntityIdentifier once it is set, and otherwise falls back to
 * the instance Equals.
 */
using System;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SYTAREX.Resources;
using static SYTAREX.Common.Utilities;

namespace SYTAREX.Domain
{
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    public class ReportDefinitionUser : ModelBase<ReportDefinitionUser>, IEquatable<ReportDefinitionUser>, ITrackable, IValidatedModel
    {
        private int _Id;
        private int _ReportDefinitionId;
        private int _UserId;
        public ReportDefinitionUser()
        { }
		
        public int GetId()
        {
            return Id;
        }

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Assigning the value already held returns here, so no notification is raised; for
                // example, assigning 7 while _Id is 7 does nothing.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public int ReportDefinitionId
        {
            get { return _ReportDefinitionId; }
            set
            {
                if (Equals(value, _ReportDefinitionId)) return;
                _ReportDefinitionId = value;
                NotifyPropertyChanged("ReportDefinitionId");
            }
        }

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

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// While EntityIdentifier still holds default(Guid), the unqualified Equals(other) call
        /// resolves to the instance Equals(object), because an explicit interface implementation
        /// cannot be called by simple name, so this fallback does not recurse.
        /// </summary>
        bool IEquatable<ReportDefinitionUser>.Equals(ReportDefinitionUser other)
        {
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }

            return Equals(other);
        }
    }
}
