/*
 * Asks for server status as a data contract that carries an id, a GetStatus flag and a password
 * string.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class IServerStatusRequest
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public Boolean GetStatus { get; set; }

        [DataMember]
        public System.String Password { get; set; }
    }
}
