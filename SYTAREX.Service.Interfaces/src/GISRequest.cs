/*
 * Request contract for GIS parameters. It carries a subscriber id, an id, a selected user id, an
 * int entity type and a list of GISParam entries to send.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class GISRequest
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int SelectUserId { get; set; }
        [DataMember]
        public int EntityType { get; set; }
        [DataMember]
        public List<GISParam> DataList { get; set; }
    }
}
