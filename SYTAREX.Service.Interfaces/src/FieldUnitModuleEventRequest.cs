/*
 * Data contract for a local I/O module event: the event kind, the module id, the time, and two
 * failure flags.
 */
using static SYTAREX.Domain.IOModuleLocal;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class FieldUnitModuleEventRequest
    {
        [DataMember]
        public LocalModuleEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        /// <summary>
        /// Both the old and the new status are plain ints, so one message carries both sides of a
        /// status change.
        /// </summary>
        [DataMember]
        public int OldStatus { get; set; }
        [DataMember]
        public int NewStatus { get; set; }
        [DataMember]
        public bool SC40VFailure { get; set; }
        [DataMember]
        public bool SCLineSenseFailure { get; set; }
    }
}
