#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

#endregion

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Event log result. Most maps are keyed by event log id, so a lookup for one event goes
    /// through the EventLogTo...Map dictionaries first. The IO module lookups (ScorpiosLookup and
    /// the others) are keyed by module id, not event id. Dictionaries carried by
    /// DataContractSerializer arrive as arrays of key and value pairs and are rebuilt into
    /// dictionaries on the receiving side.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EventLogResponse
    {
        /// <summary>
        /// List of event logs
        /// </summary>
        [DataMember]
        public List<SYTAREX.Domain.EventLog> EventLogs { get; set; }

        /// <summary>
        /// If TimeStamp not changed - return true (nothing changed)
        /// </summary>
        [DataMember]
        public long TimeStamp { get; set; }
   
        /// <summary>
        /// List of all the event groups id and name data
        /// </summary>
        [DataMember]
        public List<LookupData> Groups { get; set; }

        /// <summary>
        /// Holds bool values, not user ids, so the entries carry no user identity; only their order
        /// and count can relate them to anything.
        /// </summary>
        [DataMember]
        public List<bool> Users { get; set; }

        /// <summary>
        /// Map of Event log to Field Unit lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, FldUnitViewLookupData> FieldUnitLookup { get; set; }

        /// <summary>
        /// Map of Event log to Field Unit Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToFieldUnitMap { get; set; }

        /// <summary>
        /// Event log to Scorpio Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToScorpioMap { get; set; }

        /// <summary>
        /// Event log to Impact Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToImpactMap { get; set; }

        /// <summary>
        /// Event log to Piccolo Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToPiccoloMap { get; set; }

        /// <summary>
        /// Event log to Slave Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToSlaveMap { get; set; }

        /// <summary>
        /// Event log to source decorder Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToSrcDecMap { get; set; }

        /// <summary>
        /// Map of all the zip data compressed
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        /// <summary>
        /// Event log to Domain Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToDomainMap { get; set; }

        /// <summary>
        /// Event log to MainLine Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToMainLineMap { get; set; }

        /// <summary>
        /// Map of Event log to MainLine lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, MainLineLookupData> MainLineLookup { get; set; }

        /// <summary>
        /// Map of Event log to Domain lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, LookupData> DomainLookup { get; set; }

        /// <summary>
        /// Map of Event log to Fert Pump lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, FertPumpLookupData> FertPumpLookup { get; set; }

        /// <summary>
        /// Event log to Fert Pump Ids
        /// </summary>
        [DataMember]
        public Dictionary<int, List<int>> EventLogToFertPumpsMap { get; set; }

        /// <summary>
        /// Map of Event log to Fert Tank lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, FertTankLookupData> FertTankLookup { get; set; }

        /// <summary>
        /// Event log to Fert Tank Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToFertTanksMap { get; set; }

        /// <summary>
        /// Map of Event log to Filter Program lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, FilterProgramLookupData> FilterProgramLookup { get; set; }

        /// <summary>
        /// Map of Event log to DO valve lookup object
        /// </summary>
        [DataMember]
        public Dictionary<int, DigitalOutputLookupData> DOValveLookup { get; set; }

        /// <summary>
        /// Event log to Filter Program Id
        /// </summary>
        [DataMember]
        public Dictionary<int, int> EventLogToFilterProgramsMap { get; set; }

        /// <summary>
        /// Event log to DO valve
        /// </summary>
        [DataMember]
        public Dictionary<int, List<int>> EventLogToDOValvesMap { get; set; }

        /// <summary>
        /// List of Scorpios, key is Scorpio Id
        /// </summary>
        [DataMember]
        public Dictionary<int, IOModuleLookupData> ScorpiosLookup { get; set; }

        /// <summary>
        /// List of Impacts, key is Impact Id
        /// </summary>
        [DataMember]
        public Dictionary<int, IOModuleLookupData> ImpactsLookup { get; set; }

        /// <summary>
        /// List of Piccolos, key is Piccolo Id
        /// </summary>
        [DataMember]
        public Dictionary<int, IOModuleLookupData> PiccolosLookup { get; set; }

        /// <summary>
        /// List of Slaves, key is Slave Id
        /// </summary>
        [DataMember]
        public Dictionary<int, IOModuleLookupData> SlavesLookup { get; set; }

        /// <summary>
        /// List of Src Decorders, key is Src Decorder Id
        /// </summary>
        [DataMember]
        public Dictionary<int, IOModuleLookupData> SrcDecsLookup { get; set; }

        /// <summary>
        /// Element details grouped first by entity type, then by element id, so a lookup needs both
        /// the type and the id.
        /// </summary>
        [DataMember]
        public Dictionary<IccEntityType, Dictionary<int, ElementInfo>> ElementsInfo { get; set; }
    }
}
