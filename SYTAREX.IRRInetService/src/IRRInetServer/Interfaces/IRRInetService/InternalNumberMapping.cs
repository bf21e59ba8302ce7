/*
 * Serializable data contract that pairs an entity Id and its IccEntityType with an InternalNumber.
 * Field unit requests use it as the element type for mapping lists.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;

namespace IRRinetServer.Interfaces.IRRInetService
{
    [Serializable]
    [DataContract]
    public class InternalNumberMapping
    {
        [DataMember]
        public int Id { get; set; }
        
        [DataMember]
        public IccEntityType Type { get; set; }
        
        [DataMember]
        public int InternalNumber { get; set; }
    }
}
