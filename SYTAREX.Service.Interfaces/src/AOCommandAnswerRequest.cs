/*
 * Data contract that carries an answer to an AO command: which command it is, the element id, and
 * a one-byte answer code.
 */
using static SYTAREX.Domain.AO;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class AOCommandAnswerRequest
    {
        [DataMember]
        public AOCommands CommandType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public byte Answer { get; set; }
    }
}
