/*
 * Carries three status flags and one tooltip; nothing couples Open and Close, so both can be true
 * or both false unless whoever fills them prevents it.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class FertPumpStatusData
    {
        [DataMember]
        public bool Open 
        {
            get; 
            set;
        }

        [DataMember]
        public bool Close
        {
            get;
            set;
        }

        [DataMember]
        public bool InUse 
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
