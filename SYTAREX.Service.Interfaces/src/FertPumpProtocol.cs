/*
 * Holds two WCF messages tied to FertPump. One is a rejection typed by the nested
 * FertPump.FertPumpReject enum, with an Id and an int Data payload. The other is a command answer
 * carrying a single byte Answer with its event type, command type, field unit id and Time.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace SYTAREX.Service.Interfaces
{
    #region FertPump
    [Serializable]
    [DataContract]
    public class FertPumpRejectRequest
    {
        [DataMember]
        public FertPump.FertPumpReject RejectType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Data { get; set; }

    }

    [Serializable]
    [DataContract]
    public class FertPumpCommandAnswerRequest
    {
        [DataMember]
        public int EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        [DataMember]
        public byte Answer { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]
        public int CommandType { get; set; }
    }
    #endregion
}
