/*
 * Request contract for project operations carrying a subscriber id, a Project object, a read
 * source selector, license type and code strings, and an integer last-done type.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Common;
using SYTAREX.Domain;
namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ProjectRequest
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public SYTAREX.Domain.Project Project { get; set; }
        [DataMember]
        public int ReadFrom { get; set; } //0= From Register;1=From Computer;
        [DataMember]
        public string LicenseType { get; set; }
        [DataMember]
        public string LicenseCode { get; set; }
        [DataMember]
        public int LastDoneType { get; set; }

    }
}
