using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Header of one group of a reply's list when the request asked for grouping
    /// (RequestBase.GroupBy): the element the group stands for.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GroupHeader
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
