/*
 * Response contract that returns GIS parameters with a numeric timestamp and an int-keyed
 * dictionary of byte arrays.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class GISResponse
    {
        [DataMember]
        public List<GISParam> GISParams { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

    }
}
