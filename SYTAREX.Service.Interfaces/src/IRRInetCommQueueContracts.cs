using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Query and save request for the IRRInet communication queue.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IRRInetCommQueueRequest : RequestBase
    {
        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public List<IRRInetCommQueue> DataList { get; set; }
    }

    /// <summary>
    /// Reply with the IRRInet communication queue items.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IRRInetCommQueueResponse
    {
        [DataMember]
        public List<IRRInetCommQueue> Queue { get; set; }
    }
}
