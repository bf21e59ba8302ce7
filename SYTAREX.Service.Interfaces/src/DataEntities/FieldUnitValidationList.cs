/*
 * Serializable data contract row with id, name, address and access id; unset members arrive as
 * null or zero.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FieldUnitValidationList
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Address { get; set; }

        [DataMember]
        public int AccessId { get; set; }
    }
}
