/*
 * Request data contract for outgoing messages: a single message with header, body, attachments and
 * target address for one user, or a batch in Messages. Separate flags choose SMS, mail, or both,
 * and FromField marks messages raised from the field.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class MessageToSendRequest
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int UserId { get; set; }
        [DataMember]
        public bool SendBySMS { get; set; }
        [DataMember]
        public bool SendByMail { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string MessageHeader { get; set; }
        [DataMember]
        public List<string> Attachments { get; set; }
        [DataMember]
        public List<MessageToSend> Messages { get; set; }
        [DataMember]
        public bool FromField { get; set; }
        [DataMember]
        public string Address { get; set; }
        /// <summary>
        /// The same Guid property appears on MessageToSendResponse, which lets a reply be paired
        /// with the request that produced it.
        /// </summary>
        [DataMember]
        public Guid RequestId { get; set; }
    }
}
