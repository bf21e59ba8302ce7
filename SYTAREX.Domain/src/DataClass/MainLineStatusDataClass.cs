/*
 * Declares two serializable contracts: one with separate run and stop flags plus a tooltip, the
 * other with a single alarm flag plus its tooltip.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class MainLineStatusData
    {
        [DataMember]
        public bool Run { get; set; }
        /// <summary>
        /// Stop is set independently of Run, and nothing here keeps the two mutually exclusive.
        /// </summary>
        [DataMember]
        public bool Stop { get; set; }
        [DataMember]
        public string ToolTip { get; set; }

    }

    [Serializable]
    [DataContract]
    public class MainLineAlarmData
    {
        [DataMember]
        public bool InAlarm { get; set; }
        [DataMember]
        public string ToolTip { get; set; }

    }
}
