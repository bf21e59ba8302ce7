/*
 * Request and response contracts for data logger operations, serialized by DataContractSerializer
 * through their [DataMember] properties. The response holds its loggers behind the IDataLogger
 * interface, so the serializer needs the [KnownType] list to write and read the five concrete
 * logger classes. The request carries the concrete DataLogger type, a field unit selector and a
 * set of boolean switches.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// A logger subtype not named in these KnownType attributes makes DataContractSerializer fail
    /// on the DataLoggers list, so a new logger class has to be added here as well.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(SYTAREX.Domain.AIDataLogger))]
    [KnownType(typeof(SYTAREX.Domain.SensorDataLogger))]
    [KnownType(typeof(SYTAREX.Domain.MeterDataLogger))]
    [KnownType(typeof(SYTAREX.Domain.VirtualAIDataLogger))]
    [KnownType(typeof(SYTAREX.Domain.VirtualMeterDataLogger))]
    public class DataLoggerResponse
    {
        [DataMember]
        public List<SYTAREX.Domain.IDataLogger> DataLoggers { get; set; } 
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }
        [DataMember]
        public List<IntValidationList> FieldList { get; set; }
        [DataMember]
        public long TimeStamp { get; set; }
        [DataMember]
        public int TotalDataLoggers { get; set; }
        /// <summary>
        /// Keyed by int, and the contract itself does not define those keys.
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DataLoggerRequest
    {
        [DataMember]
        public List<SYTAREX.Domain.DataLogger> DataList { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public int SelectFieldUnitId { get; set; }

        [DataMember]
        public bool UpdateFromField { get; set; }

        [DataMember]
        public bool JustAnalogInputInternalNumbers { get; set; }
        [DataMember]
        public bool JustMeterInternalNumbers { get; set; }
        [DataMember]
        public bool JustSensorInternalNumbers { get; set; }
        [DataMember]
        public bool JustVirtualAIInternalNumbers { get; set; }
        [DataMember]
        public bool JustVirtualMeterInternalNumbers { get; set; }

        [DataMember]
        public List<DataLoggerData> DataLoggerRecords { get; set; }

    }

}
