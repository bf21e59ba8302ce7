/*
 * Data contracts for a request and reply about Domain.RefreshToken records. The request selects by
 * one id, a list of ids or a name, or carries records in DataList, and the reply returns records
 * with a timestamp and a ZipData map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class RefreshTokenRequest : RequestBase
    {
        /// <summary>
        /// Nothing here sets defaults, so after deserialization an unset int reads 0 and an unset
        /// list or string reads null.
        /// </summary>
        [DataMember]
        public int SelectById { get; set; }
        [DataMember]
        public List<Domain.RefreshToken> DataList { get; set; }
        [DataMember]
        public string SelectName { get; set; }
        [DataMember]
        public List<int> SelectByIds { get; set; }
    }

    [Serializable]
    [DataContract]
    public class RefreshTokenResponse
    {
        [DataMember]
        public List<Domain.RefreshToken> RefreshTokens { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
