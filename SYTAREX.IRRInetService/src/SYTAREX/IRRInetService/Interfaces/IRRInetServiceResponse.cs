/*
 * General response contract for the IRRInet service. It reports shutdown state, per channel
 * status, messages, email and SMS error codes, a DetailedData string and a list of result Guids.
 */
using SYTAREX.Domain;
using SYTAREX.SMS;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;


namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceResponse
    {       
        /// <summary>
        /// False by default, so a response the service never sets reads as not shut down.
        /// </summary>
        [DataMember]
        public bool Shutdowned {get; set;}

        [DataMember]
        public List<CommChannelStatus> ChannelsStatus {get; set;}

        [DataMember]
        public List<MessageToSend> Messages { get; set; }

        [DataMember]
        public EmailErrorCode SendEmailMessageErrorCode { get; set; }

        [DataMember]
        public SMSErrorCode SendSmsMessageErrorCode { get; set; }

        [DataMember]
        public string DetailedData { get; set; }

        [DataMember]
        public List<Guid> ResultsIds { get; set; }
    }
}
