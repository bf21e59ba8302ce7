/*
 * Request and reply shapes for snapshot data exchanged as data contracts. The request names a
 * subscriber and selection keys, or carries ApiSnapshot items. The reply returns one ApiSnapshot
 * with a timestamp and opaque byte payloads keyed by integer.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ApiSnapshotRequest : RequestBase
    {

        /// <summary>
        /// An explicit parameterless constructor; a data-contract deserializer does not run it when
        /// building the object.
        /// </summary>
        public ApiSnapshotRequest()
        {
        }

            
        [DataMember]
        public ulong SubscriberId { get; set; }
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public Guid SelectByClientId { get; set; }
        [DataMember]
        public int SelectByDataId { get; set; }
        [DataMember]
        public List<ApiSnapshot> DataList { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ApiSnapshotResponse
    {
        ///Data Entity
        [DataMember]
        public ApiSnapshot ApiSnapshot { get; set; }


        [DataMember]
        public long TimeStamp { get; set; }


        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }


    }
}
