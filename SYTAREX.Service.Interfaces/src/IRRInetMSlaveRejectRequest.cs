/*
 * Describes an IRRInetMSlave rejection with the reject kind, an id and one integer of data. The
 * reject kind reuses the type nested in Scorpio.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class IRRInetMSlaveRejectRequest
    {
        [DataMember]
        public Scorpio.ScorpioReject RejectType { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Data { get; set; }
    }
}
