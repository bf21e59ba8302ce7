/*
 * Reply that a server fills when answering calls about IRRInet-M slaves. DataContractSerializer
 * sends only the [DataMember] properties, and any list left unset arrives at the client as null.
 * Besides the slaves, it carries lookup lists for outputs, inputs, meters and sensors, counts of
 * other unit kinds, and search strings keyed by int.
 */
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
    /// Reply for IRRInet-M slaves with the lookups of their I/O; large lists may arrive in
    /// ZipData, keyed by IRRInetMSlaveResponseList.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IRRInetMSlaveResponse
    {
        [DataMember]
        public List<IRRInetMSlave> Slaves { get; set; }

        [DataMember]
        public List<FUSlaveValidationList> ValidationList { get; set; }

        [DataMember]
        public List<IOModuleLookupData> Routers_Lookup { get; set; }

        /// <summary>
        /// Plain int counts. Unlike the lists, they arrive as 0, not null, when left unset.
        /// </summary>
        [DataMember]
        public int TotalPiccolos { get; set; }

        [DataMember]
        public int TotalScorpios { get; set; }

        [DataMember]
        public List<IOModuleLookupData> LookupDataList { get; set; }

        [DataMember]
        public List<LookupData> IOLookupDataList { get; set; }

        [DataMember]
        public List<IntValidationList> FieldList { get; set; }

        [DataMember]
        public Project Project { get; set; }

        /// <summary>
        /// A long rather than a DateTime, so whichever code fills it sets its unit and epoch.
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> DO_Lookup { get; set; }

        [DataMember]
        public List<DigitalInputLookupData> DI_Lookup { get; set; }

        [DataMember]
        public List<MeterLookupData> Meter_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> Sensor_Lookup { get; set; }

        /// <summary>
        /// Analog inputs and outputs reuse SensorLookupData rather than having lookup types of
        /// their own.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AI_Lookup { get; set; }

        [DataMember]
        public List<SensorLookupData> AO_Lookup { get; set; }

        [DataMember]
        public List<LookupData> FieldUnits_Lookup { get; set; }

        /// <summary>
        /// Each entry pairs an int with a bool.
        /// </summary>
        [DataMember]
        public List<IntBoolData> FieldUnits_InUploadDownload { get; set; }

        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }

        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }

        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
