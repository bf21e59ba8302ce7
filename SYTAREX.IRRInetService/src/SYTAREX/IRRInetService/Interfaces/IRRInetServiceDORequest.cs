/*
 * Request contract that addresses one digital output by id, field unit, internal number, module
 * index and channel. Any int left unset arrives as 0.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceDORequest
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }
        [DataMember]
        public int InternalNum { get; set; }   
        [DataMember]
        public int ModuleIndex { get; set; }
        [DataMember]
        public int Channel { get; set; }
    }
}
