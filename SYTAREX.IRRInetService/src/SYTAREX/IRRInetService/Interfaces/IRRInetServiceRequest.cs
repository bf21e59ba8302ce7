/*
 * General request contract for lifecycle, status, message and change notification operations. It
 * carries an id or list of ids, a field unit, a DataList string, a priority, messages to send and
 * a Guid.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceRequest
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public string DataList { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public List<MessageToSend> MessagesToSend { get; set; }

        [DataMember]
        public List<int> Ids { get; set; }

        /// <summary>
        /// Defaults to false, so callers must set it explicitly to request detailed data.
        /// </summary>
        [DataMember]
        public bool IncludeDetailData { get; set; }

        [DataMember]
        public System.Guid RequestId { get; set; }
    }
}
