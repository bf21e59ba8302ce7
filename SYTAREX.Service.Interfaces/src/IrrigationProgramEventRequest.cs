#region

using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;

#endregion

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Irrigation program status report. Every status field is nullable, so null means the unit did
    /// not report that value, which differs from a reported zero. RemainDays and the cycle counts
    /// are bytes, limited to 0 to 255.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IrrigationProgramEventRequest
    {
        /// <summary>
        /// The Event id
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The Event id
        /// </summary>
        [DataMember]
        public SYTAREX.Domain.IrrigationProgram.IrrigationProgramEvents EventType { get; set; }

        /// <summary>
        /// program status
        /// </summary>
        [DataMember]
        public int? ProgramStatus { get; set; }

        /// <summary>
        /// group status
        /// </summary>
        [DataMember]
        public int? GroupStatus { get; set; }

        /// <summary>
        /// remain water
        /// </summary>
        [DataMember]
        public double? RemainWater { get; set; }

        /// <summary>
        /// remain days
        /// </summary>
        [DataMember]
        public byte? RemainDays { get; set; }

        /// <summary>
        /// remain cycles of group
        /// </summary>
        [DataMember]
        public byte? GroupRemainCycles { get; set; }

        /// <summary>
        /// remain cycles of program
        /// </summary>
        [DataMember]
        public byte? ProgramRemainCycles { get; set; }

        /// <summary>
        /// act flow
        /// </summary>
        [DataMember]
        public double? Flow { get; set; }

        /// <summary>
        /// The time of the command
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }
    }
}
