/*
 * Data contract that describes a message to deliver. It has flags for email, SMS and event
 * logging, the text split into header, message and details, a single user id, a list of user ids,
 * an address and a send-to-all flag. The class only holds these values and enforces no combination
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ConditionProgramSendMessage
    {
        [DataMember]
        public bool SendEmail { get; set; }

        [DataMember]
        public bool SendSMS { get; set; }

        [DataMember]
        public bool LogEvent { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public List<int> Users { get; set; }

        [DataMember]
        public bool LogFailureEvent { get; set; }

        [DataMember]
        public string EMailAddr { get; set; }

        [DataMember]
        public string Header { get; set; }

        [DataMember]
        public bool SendAll { get; set; }

        [DataMember]
        public string Details { get; set; }

    }
}
