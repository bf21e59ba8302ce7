/*
 * Response contract that returns a list of app modules, a numeric timestamp and a project, each
 * serialized through its DataMember attribute.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class AppModuleResponse
    {
        [DataMember]
        public List<AppModule> AppModules { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Project Project { get; set; }
    }
}
