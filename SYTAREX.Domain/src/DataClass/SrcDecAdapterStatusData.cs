/*
 * Carries a communication failure flag, a two-wire failure flag and one tooltip; there is no
 * combined flag, so any summary must be derived from the two.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class SrcDecAdapterStatusData
    {
        [DataMember]
        public bool ShowCommFailure
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowTwoWireFailure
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
