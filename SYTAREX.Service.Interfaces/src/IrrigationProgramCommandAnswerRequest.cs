/*
 * Data contract answering an irrigation program command, identifying the command, program and
 * group, with activate and suspend flags.
 */
using static SYTAREX.Domain.IrrigationProgram;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class IrrigationProgramCommandAnswerRequest
    {
        [DataMember]
        public IrrigationProgramCommands CommandType { get; set; }
        [DataMember]
        public int ProgramId { get; set; }
        /// <summary>
        /// One byte, as in AOCommandAnswerRequest, so the answer code ranges from 0 to 255.
        /// </summary>
        [DataMember]
        public byte Answer { get; set; }
        [DataMember]
        public int GroupId { get; set; }
        [DataMember]
        public bool IsActivate { get; set; }
        [DataMember]
        public bool IsSuspend { get; set; }
    }
}
