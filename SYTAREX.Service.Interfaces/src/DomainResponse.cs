/*
 * Reply data contract for domain requests. Besides the domain records, it can carry general lookup
 * entries, name and access validation lists, and one lookup list per element kind: field units,
 * main lines, valves, flags, inputs, outputs, meters, sensors, fertilizer pumps, tanks and farms,
 * and filter programs. It also carries group headers, search strings keyed by int, and zipped
 * resources. Each list is a DataMember, so any list the service leaves unset reaches the caller as
 * null, not as an empty list.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class DomainResponse
    {
        /// <summary>
        /// Written as SYTAREX.Domain.Domain, since a bare Domain here would resolve to the
        /// SYTAREX.Domain namespace.
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.Domain>      Domains { get; set; }
        [DataMember]
        public List<LookupData> LookupDataList { get; set; }
        [DataMember]
        public List<NameAccessValidationList>      ValidationList { get; set; }
        [DataMember]
        public List<LookupData> FieldUnits { get; set; }
        [DataMember]
        public List<MainLineLookupData> MainLines { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData> DOValves { get; set; }
        [DataMember]
        public List<LookupData> InternalFlags { get; set; }
        [DataMember]
        public List<DigitalInputLookupData> DIs { get; set; }
        /// <summary>
        /// AIs, AOs, Sensors and VirtualAIs all use SensorLookupData, so the property an entry
        /// arrives in, not its type, tells which kind it is.
        /// </summary>
        [DataMember]
        public List<SensorLookupData> AIs { get; set; }
        [DataMember]
        public List<SensorLookupData> AOs { get; set; }
        [DataMember]
        public List<LookupData> LogicFlags { get; set; }
        [DataMember]
        public List<LookupData> ExternalFlags { get; set; }
        [DataMember]
        public List<MeterLookupData> Meters { get; set; }
        [DataMember]
        public List<SensorLookupData> Sensors { get; set; }
        [DataMember]
        public List<MeterLookupData> VirtualMeters { get; set; }
        [DataMember]
        public List<SensorLookupData> VirtualAIs { get; set; }
        [DataMember]
        public List<FertPumpLookupData> FertPumps { get; set; }
        [DataMember]
        public List<FertTankLookupData> FertTanks { get; set; }
        [DataMember]
        public List<FilterProgramLookupData> FilterPrograms { get; set; }
        [DataMember]
        public List<FertFarmLookupData> FertFarms { get; set; }
        [DataMember]
        public List<GroupHeader> GroupsHeaders { get; set; }
        [DataMember]
        public Dictionary<int, string> SearchStrings { get; set; }
        /// <summary>
        /// Key : resource id, value : zip data
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
}
