/*
 * Carries two independent alarm flags, each with its own tooltip string, as a serializable data
 * contract; nothing here ties a tooltip's content to its flag's state.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class FertPumpAlarmData
    {
        [DataMember]
        public bool InAlarm 
        {
            get;
            set;
        }

        [DataMember]
        public bool CommFail 
        {
            get;
            set;
        }

        [DataMember]
        public string InAlarmToolTip
        {
            get;
            set;
        }

        [DataMember]
        public string CommFailToolTip
        {
            get;
            set;
        }
    }
}
