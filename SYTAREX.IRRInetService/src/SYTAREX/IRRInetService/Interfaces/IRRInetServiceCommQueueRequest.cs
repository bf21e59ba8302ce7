/*
 * Request contract for the comm queue operations. It identifies a field unit, element, id,
 * priority and queue type, and carries entries both as the Items string and as the Queue list of
 * IRRInetCommQueue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceCommQueueRequest
    {
        /// <summary>
        /// Sets QueueType for objects built in code. DataContractSerializer does not run
        /// constructors during deserialization, but the result there is the same because Unknown is
        /// 0.
        /// </summary>
        public IRRInetServiceCommQueueRequest()
        {
            QueueType = CommQueueType.Unknown;
        }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string Items { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public CommQueueType QueueType { get; set; }

        [DataMember]
        public int ElementId { get; set; }

        [DataMember]
        public List<IRRInetCommQueue> Queue { get; set; }
    }
}
