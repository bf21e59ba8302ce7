/*
 * Describes a rejection for an Impact entity as a data contract: the reject kind, an id and one
 * integer of data.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class ImpactRejectRequest
    {
        [DataMember]
        public Impact.ImpactReject RejectType { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Data { get; set; }
    }
}
