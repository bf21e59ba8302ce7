/*
 * Returns server status as separate integer codes for the server, the SQL server and the current
 * project. It also carries the active project name and a 64-bit timestamp.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class IServerStatusResponse
    {
        [DataMember]
        public int CurrentServerStatus { get; set; }

        [DataMember]
        public int CurrentSQLServerStatus { get; set; }

        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public string ActiveProject { get; set; }

        [DataMember]
        public int CurrentProjectStatus { get; set; }
    }
}
