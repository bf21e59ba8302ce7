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
    /// An IFI reports its channels, the field units in upload or download, or its local site id
    /// (in FieldUnitId).
    /// </summary>
    [Serializable]
    [DataContract]
    public class IFIInformStatusRequest
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int UsedChannels { get; set; }

        [DataMember]
        public List<CommChannelStatus> ChannelsStatus { get; set; }

        [DataMember]
        public List<IntBoolData> FieldUnitsInUploadOrDownloadChanges { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }
    }
}
