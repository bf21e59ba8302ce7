/*
 * Response for the comm queue operations. Its single flag, HasQueueItem, is false unless the
 * service sets it.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;

namespace SYTAREX.IRRInetService.Interfaces
{
    [Serializable]
    [DataContract]
    public class IRRInetServiceCommQueueResponse
    {
        [DataMember]
        public bool HasQueueItem { get; set; }
    }
}
