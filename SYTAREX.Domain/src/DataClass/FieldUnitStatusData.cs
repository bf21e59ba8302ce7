/*
 * Carries three display flags and a tooltip string for a field unit, and marks every property as a
 * DataMember for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Domain.DataClass
{
    [Serializable]
    [DataContract]
    public class FieldUnitStatusData
    {
        [DataMember]
        public bool ShowDownload { get; set; }
        [DataMember]
        public bool ShowUpload { get; set; }
        [DataMember]
        public bool ShowCommunication { get; set; }
        [DataMember]
        public string ToolTip { get; set; }
    }
}
