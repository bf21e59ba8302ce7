/*
 * Data contract for a command sent to a digital output: the command kind, the output id, a flag
 * marking open commands, the owning field unit id, and an int answer code.
 */
using static SYTAREX.Domain.DOValve;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DigitalOutputCommandRequest
    {
        [DataMember]
        public DigitalOutputCommand CommandType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public bool IsOpenCommand { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]
        public int CommandAnswer { get; set; }
    }
}
