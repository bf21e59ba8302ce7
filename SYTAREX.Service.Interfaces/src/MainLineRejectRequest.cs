/*
 * Describes a main line rejection with the reject kind, an id and one integer. The other reject
 * requests call that integer Data, but here it is named Value.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class MainLineRejectRequest
    {
        [DataMember]
        public MainLine.MainLineReject RejectType { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Value { get; set; }
    }
}
