/*
 * Serializable data contract row with id, name, a serial-communication flag and a port string;
 * unset members arrive as defaults.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class IFIValidationList
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool SerialCommActive { get; set; }

        [DataMember]
        public string CommPort { get; set; }
    }
}
