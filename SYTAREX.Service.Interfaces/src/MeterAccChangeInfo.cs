/*
 * Carries one accumulator change for an entity at a given time, as a new and a previous value for
 * the overall delta and for each of four numbered fert deltas.
 */
using SYTAREX.Application;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class MeterAccChangeInfo
    {
        [DataMember]
        public int EntityId { get; set; }
        [DataMember]
        public IccEntityType EntityType { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        /// <summary>
        /// Nullable, so an absent delta differs from a zero delta; each New value pairs with the
        /// Prev value of the same name.
        /// </summary>
        [DataMember]
        public double? NewDelta { get; set; }
        [DataMember]
        public double? PrevDelta { get; set; }
        [DataMember]
        public double? NewFert1Delta { get; set; }
        [DataMember]
        public double? PrevFert1Delta { get; set; }
        [DataMember]
        public double? NewFert2Delta { get; set; }
        [DataMember]
        public double? PrevFert2Delta { get; set; }
        [DataMember]
        public double? NewFert3Delta { get; set; }
        [DataMember]
        public double? PrevFert3Delta { get; set; }
        [DataMember]
        public double? NewFert4Delta { get; set; }
        [DataMember]
        public double? PrevFert4Delta { get; set; }
    }
}
