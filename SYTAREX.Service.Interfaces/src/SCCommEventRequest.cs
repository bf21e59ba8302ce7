/*
 * Carries one SCComm event as a WCF data contract: the event kind, the item's Id, when it happened
 * and its new status as a plain int.
 */
using SYTAREX.Domain;
using static SYTAREX.Domain.SCComm;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    #region Event Request and Response

    [Serializable]
    [DataContract]
    public class SCCommEventRequest
    {
        /// <summary>
        /// SCCommEvent resolves through the static using of SCComm, so it is a type nested in that
        /// class.
        /// </summary>
        [DataMember]
        public SCCommEvent EventType { get; set; }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public DateTime Time { get; set; }
        [DataMember]
        public int NewStatus { get; set; }
    }

    #endregion
}
