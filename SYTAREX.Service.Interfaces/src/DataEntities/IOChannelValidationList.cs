/*
 * Holds an I/O channel's id, element type, physical connection type, channel index and module as a
 * serializable data contract.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class IOChannelValidationList
    {
        public IOChannelValidationList()
        {
        }

        /// <summary>
        /// OwnerId is not a parameter and stays 0 until assigned.
        /// </summary>
        public IOChannelValidationList(int id, ElementTypes ioType, IOPhysicalConnectionType pct, int channelIndex,
            int? moduleId)
        {
            Id = id;
            IOType = ioType;
            ChannelIndex = channelIndex;

            // ModuleId is a plain int, so a missing module is stored as 0. For example, moduleId
            // null gives ModuleId 0 and moduleId 5 gives 5, so 0 and no module look the same to
            // readers.
            if (!moduleId.HasValue)
                ModuleId = 0;
            else
                ModuleId = (int) moduleId;

            PhysicalConnectionType = pct;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public ElementTypes IOType { get; set; }

        [DataMember]
        public int ChannelIndex { get; set; }

        [DataMember]
        public int ModuleId { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public IOPhysicalConnectionType PhysicalConnectionType { get; set; }
    }
}
