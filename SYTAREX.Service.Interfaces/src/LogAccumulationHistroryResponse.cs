/*
 * Returns valve and meter accumulation history together with lookup lists for the related outputs,
 * meters, sensors, main lines, pumps, field units, domains and crop types. Every list is null
 * unless the producer fills it.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;

namespace SYTAREX.Service.Interfaces
{    
    [DataContract]
    [Serializable]
    public class LogAccumulationHistroryResponse
    {
        [DataMember]
        public List<HistoryValveAccumulation> ValvesAccumulation { get; set; }

        [DataMember]
        public List<HistoryMeterAccumulation> MetersAccumulation { get; set; }

        [DataMember]
        public List<DigitalOutputLookupData> DOs { get; set; }

        [DataMember]
        public List<MeterLookupData> Meters { get; set; }
        
        /// <summary>
        /// Uses the same element type as Meters, so real and virtual meters share one lookup shape
        /// but travel in separate lists.
        /// </summary>
        [DataMember]
        public List<MeterLookupData> VirtualMeters { get; set; }
        
        [DataMember]
        public List<SensorLookupData> Sensors { get; set; }
        
        [DataMember]
        public List<MainLineLookupData> MainLines { get; set; }
        
        [DataMember]
        public List<FertPumpLookupData> FertPumps { get; set; }

        /// <summary>
        /// Holds byte arrays keyed by an int. A data contract serializer writes the dictionary as a
        /// list of key-value pairs and, in XML, writes each array as base64.
        /// </summary>
        [DataMember]
        public Dictionary<Int32, Byte[]> ZipData { get; set; }

        [DataMember]
        public List<FldUnitViewLookupData> FieldUnits { get; set; }

        [DataMember]
        public List<LookupData> OpDomains { get; set; }

        [DataMember]
        public List<LookupData> CropTypes { get; set; }


    }
}
