/*
 * Holds project metadata as a data contract: name, description, remarks, an application version
 * string, creation and last backup times, and a flag for loading to a database server. Both times
 * are DateTime.MinValue when unset.
 */
using SYTAREX.Domain;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [DataContract]
    [Serializable]
    public class ProjectParameters
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime CreatedDate { get; set; }

        [DataMember]
        public string ApplicationVersion { get; set; }

        [DataMember]
        public bool LoadToDatabaseServer { get; set; }

        [DataMember]
        public DateTime LastBackup { get; set; }

        [DataMember]
        public string Remarks { get; set; }
    }
}
