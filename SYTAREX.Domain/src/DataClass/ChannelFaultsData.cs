using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class ChannelFaultsData
    {
        /// <summary>
        /// Computed from the three flags below and its setter ignores the value, so it is only useful going out; a
        /// received value cannot change it.
        /// </summary>
        [DataMember]
        public bool AnyFailure
        {
            get { return (ShowFailure || ShowPowerFailure || ShowSolenoid); }
            private set { }
        }

        [DataMember]
        public bool ShowFailure
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowSolenoid
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowPowerFailure
        {
            get;
            set;
        }

        /// <summary>
        /// Hover text accompanying the fault flags.
        /// </summary>
        [DataMember]
        public string ToolTip
        {
            get;
            set;
        }
    }
}
