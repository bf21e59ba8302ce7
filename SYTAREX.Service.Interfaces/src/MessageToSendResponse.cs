/*
 * Reply data contract for a message send: an overall status, the messages handled, an error text,
 * and separate e-mail and SMS error codes.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.SMS;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class MessageToSendResponse
    {
        [DataMember]
        public bool Status { get; set; }
        [DataMember]
        public List<MessageToSend> Messages { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Kept apart from SMSErrorCode because a request may set both SendByMail and SendBySMS,
        /// and each channel can fail on its own.
        /// </summary>
        [DataMember]
        public EmailErrorCode EmailErrorCode { get; set; }
        [DataMember]
        public SMSErrorCode SMSErrorCode { get; set; }
        [DataMember]
        public Guid RequestId { get; set; }
    }
}
