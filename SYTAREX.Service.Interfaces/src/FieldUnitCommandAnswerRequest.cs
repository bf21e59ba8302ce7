/*
 * Carries one answer to a field unit command as a data contract: the command, an id and the answer
 * byte. Answer is a single byte, so its range is 0 to 255.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class FieldUnitCommandAnswerRequest
    {
        [DataMember]
        public FieldUnit.FieldUnitEventCommands Command { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public byte Answer { get; set; }

    }
}
