/*
 * Carries a snapshot of one field unit's communication-channel state as a plain serializable
 * record, with auto-properties and no change notification, validation or equality override.
 */
using System;
using System.Data.Entity.Spatial;
using System.Runtime.Serialization;

namespace SYTAREX.Domain
{
    /// <summary>
    /// DataContract here omits IsReference, so an instance referenced twice in a graph is written
    /// out twice.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CommChannelStatus
    {
        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public int FieldUnitType { get; set; }
        /// <summary>
        /// The type is a non-nullable DateTime, so an instance never given a start time holds
        /// DateTime.MinValue, not null.
        /// </summary>
        [DataMember]
        public DateTime StartTimeInChannel { get; set; }
        [DataMember]
        public int CommQueueType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int Address { get; set; }
        [DataMember]
        public int CurrentRetries { get; set; }
        [DataMember]
        public bool CommFail { get; set; }
        [DataMember]
        public int DownloadState { get; set; }
        [DataMember]
        public int LinkId { get; set; }
        [DataMember]
        public int MaxRetries { get; set; }
        [DataMember]
        public int FieldUnitState { get; set; }
    }
}
