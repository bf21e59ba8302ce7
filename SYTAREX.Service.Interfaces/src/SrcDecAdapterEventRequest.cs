/*
 * Event message for one SrcDecAdapter: event kind, Id, time, an unsigned Address, an int Status, a
 * generic int Data1 and a diagnostics object, all serialized as data members.
 */
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using static SYTAREX.Domain.SrcDecAdapter;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    #region Event Request and Response

    [Serializable]
    [DataContract]
    public class SrcDecAdapterEventRequest
    {
        /// <summary>
        /// SrcDecAdapterEvents comes into scope through the static using of SrcDecAdapter, so it is
        /// nested in that class.
        /// </summary>
        [DataMember]
        public SrcDecAdapterEvents EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        /// <summary>
        /// Address is uint, unlike Id, so it spans 0 to 4294967295.
        /// </summary>
        [DataMember]
        public uint Address { get; set; }
        [DataMember]
        public int Status { get; set; }
        [DataMember]
        public int Data1 { get; set; }
        /// <summary>
        /// Written with its full namespace because this file has no using for
        /// SYTAREX.Service.Interfaces.DataEntities.
        /// </summary>
        [DataMember]
        public SYTAREX.Service.Interfaces.DataEntities.SrcDecAdapterDiag AdapterDiag { get; set; }
    }

    #endregion
}
