/*
 * Carries one digital output event as a serializable data contract: the output's open state,
 * whether the open came manually or from a program, a defect flag, fault flags and the event time.
 * All of its public properties carry DataMember, so all of them are part of the serialized
 * contract.
 */
using static SYTAREX.Domain.DOValve;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// The fault flags are independent booleans, so several may be true in one event. HWStatus
    /// travels beside them as a raw int.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DigitalOutputEventRequest
    {
        [DataMember]
        public DigitalOutputEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        /// <summary>
        /// IsOpen, IsManualOpen and IsProgramOpen are separate booleans that the type never
        /// relates, so a receiver gets whatever combination the sender set.
        /// </summary>
        [DataMember]
        public bool IsOpen { get; set; }
        [DataMember]
        public bool IsManualOpen { get; set; }
        [DataMember]
        public bool  IsProgramOpen { get; set; }
        [DataMember]
        public bool IsDefective { get; set; }
        [DataMember]
        public int HWStatus { get; set; }
        [DataMember]
        public DateTime Time { get; set; }

        [DataMember]
        public bool IsACFailure { get; set; }

        [DataMember]
        public bool IsMechanicalProblem { get; set; }

        [DataMember]
        public bool IsOverCurrent { get; set; }

        [DataMember]
        public bool IsSolenoidNotConnected { get; set; }

        [DataMember]
        public bool IsOverflow { get; set; }

        [DataMember]
        public bool IsModuleOverflow { get; set; }
    }
}
