/*
 * Holds one communication-failure flag and a tooltip, and serializes both as data-contract
 * members.
 */
using System;
using System.Runtime.Serialization;


namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class PiuStatusData
    {
        [DataMember]
        public bool ShowCommFailure { get; set; }
        [DataMember]
        public string ToolTip { get; set; }
    }
}
