/*
 * Request data contract for IFI operations: a subscriber id, selection by IFI id and field unit
 * id, and IFI records to act on. Flags ask for validation-only data, online status or detailed
 * data, or mark a request as coming from the server.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class IFIRequest
    {
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int Id           { get; set; }
        [DataMember]
        public int FieldUnitId { get; set; }
        /// <summary>
        /// Fully qualified to name the IFI type from SYTAREX.Domain explicitly.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.IFI> DataList { get; set; }
        [DataMember]
        public bool JustValidationList { get; set; }
        [DataMember]
        public bool GetOnlineStatus { get; set; }
        [DataMember]
        public bool IncludeDetailedData { get; set; }
        [DataMember]
        public bool FromServer { get; set; }
    }
}
