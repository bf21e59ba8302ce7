/*
 * Holds two display flags and a tooltip for a local module, and exposes every property to
 * data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class LocalModuleStatusData
    {
        [DataMember]
        public bool ShowDisconnected { get; set; }
        [DataMember]
        public bool ShowFailure { get; set; }
        [DataMember]
        public string ToolTip { get; set; }
    }
}
