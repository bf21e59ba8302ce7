/*
 * Holds four independent failure and battery flags plus a tooltip for a remote module, each marked
 * for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;
namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class RemoteModuleStatusData
    {
        [DataMember]
        public bool ShowCommFailure { get; set; }
        [DataMember]
        public bool ShowFailure { get; set; }
        [DataMember]
        public bool ShowLowBattery { get; set; }
        [DataMember]
        public bool ShowPowerFailure { get; set; }
        /// <summary>
        /// The object has one tooltip string, not one per flag.
        /// </summary>
        [DataMember]
        public string ToolTip { get; set; }

    }
}
