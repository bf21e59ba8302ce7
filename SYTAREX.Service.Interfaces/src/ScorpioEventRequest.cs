/*
 * Reports one Scorpio event as data members: the event kind, an id, the event time, an unsigned
 * 32-bit address, a status integer and one data integer.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class ScorpioEventRequest
    {
        [DataMember]
        public Scorpio.ScorpioEvent EventType { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public DateTime Time { get; set; }

        [DataMember]
        public uint Address { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public int Data1 { get; set; }
    }
}
