/*
 * Names the three kinds of IRRInetDataItem; EnumMember makes each value serializable under
 * DataContract by its name.
 */
using System;
using System.Runtime.Serialization;

namespace IRRInet.Common
{
    [Serializable()]
    [DataContract]
    public enum IRRInetDataItemType
    {
        [System.Runtime.Serialization.EnumMember]ReadTable,
        [System.Runtime.Serialization.EnumMember] WriteTable,
        [System.Runtime.Serialization.EnumMember] SendCommand
    }
}
