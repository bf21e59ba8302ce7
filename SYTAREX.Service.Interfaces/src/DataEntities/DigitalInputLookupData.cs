/*
 * Extends the channel lookup row with on-state counters and dates. The base class supplies
 * identity, MatchFilter and location, and DataContractSerializer writes the base members before
 * these.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class DigitalInputLookupData : ChannelBaseLookupData
    {

        [DataMember]
        public DateTime? CountersResetDate { get; set; }

        [DataMember]
        public DateTime? LastOnStarted { get; set; }

        [DataMember]
        public int NumberOns { get; set; }

        [DataMember]
        public int? RemainStabilityTime { get; set; }

        [DataMember]
        public int TotalOnTime { get; set; }

    }
}
