/*
 * Carries a data query result as plain strings plus a list of header names, serialized by
 * reference with Json.NET and data contracts, and compared through a private identity when one is
 * set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public partial class JsonDataQueryResult : ModelBase<JsonDataQueryResult>, IEquatable<JsonDataQueryResult>
    {

        public string TimeRange { get; set; }
        public string DataQuery { get; set; }
        public string AlarmTime2LastUpd { get; set; }

        /// <summary>
        /// Initialized to an empty list so callers can add headers without a null check.
        /// </summary>
        public List<string> Headers { get; set; }
            = new List<string>();

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<JsonDataQueryResult>.Equals(JsonDataQueryResult other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals(other);
        }
    }
}
