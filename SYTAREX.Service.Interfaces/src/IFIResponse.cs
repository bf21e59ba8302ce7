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
    /// Reply for IFIs (communication interfaces): the IFIs, their channels, serial ports, server
    /// time and logger text; large parts may arrive in ZipData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IFIResponse
    {
        [DataMember]
        public List<IFI> IFIs { get; set; }

        [DataMember]
        public List<IFIValidationList> ValidationList { get; set; }

        [DataMember]
        public List<CommChannelStatus> ChannelsStatus { get; set; }

        [DataMember]
        public List<string> SerialPorts { get; set; }

        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public DateTime ServerTime { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
