/*
 * Extends WDLookupData with consumer point fields: plot number, user, association member, color
 * and a communication failure flag. Name and description matching comes unchanged from the base
 * class.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class WDConsumerPointLookupData : WDLookupData
    {
        [DataMember]
        public string PlotNumber { get; set; }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        public int AssocMemberId { get; set; }

        [DataMember]
        public int Color { get; set; }

        [DataMember]
        public bool CommFail { get; set; }
    }
}
