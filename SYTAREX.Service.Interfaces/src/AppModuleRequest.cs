/*
 * Request contract that carries a subscriber id, an id, a list of app modules and a flag asking
 * for project data. Only its DataMember members are serialized.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class AppModuleRequest
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public List<AppModule> DataList { get; set; }
        [DataMember]
        public bool IncludeProjectData { get; set; }
    }
}
