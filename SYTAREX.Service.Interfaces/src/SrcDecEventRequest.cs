/*
 * Two plain data-contract messages: one reports an event with its type, id, time, address, status,
 * one integer data field and diagnostic data; the other reports a rejection with its type, id and
 * data. Neither derives from RequestBase.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using static SYTAREX.Domain.SrcDec;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class SrcDecEventRequest
    {
        [DataMember]
        public SrcDecEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        [DataMember]
        public uint Address { get; set; }
        [DataMember]
        public int Status { get; set; }
        [DataMember]
        public int Data1 { get; set; }
        [DataMember]
        public SrcDecDiag DiagData { get; set; }
    }

    [Serializable]
    [DataContract]
    public class SrcDecRejectRequest
    {
        [DataMember]
        public SrcDecReject RejectType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Data { get; set; }
    }
}
