/*
 * Data contract for a filter program event: the event kind, the program id, and when it occurred.
 */
using static SYTAREX.Domain.FilterProgram;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FilterProgramEventRequest
    {
        [DataMember]
        public FilterProgramEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
    }
}
