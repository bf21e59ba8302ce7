/*
 * Carries a field unit's exception flags plus one tooltip as a serializable data contract, every
 * property a plain stored value with no logic.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class FieldUnitExceptionsData
    {
        /// <summary>
        /// Stored independently rather than computed from the flags below, unlike the computed
        /// summary in ChannelFaultsData, so whoever fills this object must keep it consistent with
        /// them or it will disagree.
        /// </summary>
        [DataMember]
        public bool ShowAnyException
        {
            get;
            set;
        }
        [DataMember]
        public bool ShowCommFailure
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowLowBattery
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

        [DataMember]
        public bool ShowPause
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowFullDownloadUploadRequire
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowCommSusspened
        {
            get;
            set;
        }

        [DataMember]
        public string ToolTip
        {
            get;
            set;
        }
    }
}
