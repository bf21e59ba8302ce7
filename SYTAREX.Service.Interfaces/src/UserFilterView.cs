/*
 * Holds one user's on/off choices for which sections of the interface, and which item kinds within
 * each, are shown. The constructor sets every flag to true, so a new instance shows everything and
 * a caller turns items off. Names group the flags by prefix under a section flag, but nothing in
 * the class links them. A child such as Map_DI can stay true while Map is false, so whoever reads
 * the flags must hide the children of a hidden section.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class UserFilterView
    {
        /// <summary>
        /// Sets all flags to true, including the six bool? ones. DataContractSerializer does not
        /// run constructors when it reads an object, so a flag missing from stored or received data
        /// comes back false, or null for a bool? flag, rather than true.
        /// </summary>
        public UserFilterView()
        {
            Dashboard = true;
            Dashboard_Irrigation = true;
            Dashboard_MainLine = true;
            Dashboard_DO = true;
            Dashboard_FertPump = true;
            Dashboard_FilterProgram = true;
            Dashboard_Hardware = true;
            Dashboard_FieldUnit = true;
            Dashboard_Accumulation = true;
            Map = true;
            Map_DI = true;
            Map_DO = true;
            Map_AI = true;
            Map_AO = true;
            Map_Meter = true;
            Map_Sensor = true;
            Map_IntFlag = true;
            Map_ExtFlag = true;
            Map_LogFlag = true;
            Map_VirtualMeter = true;
            Map_VirtualAI = true;
            Map_MainLine = true;
            Map_FertPump = true;
            Map_FertTank = true;
            Map_FilterProgram = true;
            Map_FertFarm = true;
            Map_FieldUnit = true;
            Map_Hardware = true;
            Map_CVD = true;
            Map_CVA = true;
            IrrigationView = true;
            IV_IrrigationPrograms = true;
            IV_MainLines = true;
            IV_FertPumps = true;
            IV_FertTanks = true;
            IV_FilterPrograms = true;
            IV_FertFarms = true;
            IV_IO = true;
            IV_IO_DI = true;
            IV_IO_DO = true;
            IV_IO_AI = true;
            IV_IO_AO = true;
            IV_IO_Meter = true;
            IV_IO_Sensor = true;
            IV_IO_IntFlag = true;
            IV_IO_ExtFlag = true;
            IV_IO_LogFlag = true;
            IV_IO_VirtualMeter = true;
            IV_IO_VirtualAI = true;
            Hardware = true;
            Hardware_FieldUnits = true;
            Hardware_Impacts = true;
            Hardware_Intracts = true;
            Hardware_LocalModules = true;
            Hardware_PIUs = true;
            Hardware_PiccoloXRs = true;
            Hardware_IRRInetMSlaves = true;
            Hardware_SCComms = true;
            Hardware_SrcDecs = true;
            Hardware_SrcDecAdapters = true;
            ActionCenter = true;
            ActionCenter_WeatherStations = true;
            ActionCenter_FieldUnits = true;
            ActionCenter_NetProtects = true;
            ActionCenter_CropTypes = true;
            ActionCenter_CalcValueDigitals = true;
            ActionCenter_CalcValueAnalogs = true;
            EventLog = true;
            UserViews = true;
            OperationalDomains = true;
        }

        /// <summary>
        /// Section flag for the dashboard; the Dashboard_ flags that follow are its item flags.
        /// </summary>
        [DataMember]
        public bool Dashboard { get; set; }
        [DataMember]
        public bool Dashboard_Irrigation { get; set; }
        [DataMember]
        public bool Dashboard_MainLine { get; set; }
        [DataMember]
        public bool Dashboard_DO { get; set; }
        [DataMember]
        public bool Dashboard_FertPump { get; set; }
        [DataMember]
        public bool Dashboard_FilterProgram { get; set; }
        [DataMember]
        public bool Dashboard_Hardware { get; set; }
        /// <summary>
        /// Nullable, unlike its neighbours. It starts true from the constructor and becomes null
        /// only when set so or when read from data that lacks it, so a reader has to choose what
        /// null means.
        /// </summary>
        [DataMember]
        public bool? Dashboard_FieldUnit { get; set; }
        [DataMember]
        public bool Dashboard_Accumulation { get; set; }
        /// <summary>
        /// Section flag for the map, followed by one flag per map item kind, ending with the
        /// Map_CVD and Map_CVA pair.
        /// </summary>
        [DataMember]
        public bool Map { get; set; }
        [DataMember]
        public bool Map_DI { get; set; }
        [DataMember]
        public bool Map_DO { get; set; }
        [DataMember]
        public bool Map_AI { get; set; }
        [DataMember]
        public bool Map_AO { get; set; }
        [DataMember]
        public bool Map_Meter { get; set; }
        [DataMember]
        public bool Map_Sensor { get; set; }
        [DataMember]
        public bool Map_IntFlag { get; set; }
        [DataMember]
        public bool Map_ExtFlag { get; set; }
        [DataMember]
        public bool Map_LogFlag { get; set; }
        [DataMember]
        public bool Map_VirtualMeter { get; set; }
        [DataMember]
        public bool Map_VirtualAI { get; set; }
        [DataMember]
        public bool Map_FertPump { get; set; }
        /// <summary>
        /// One of the bool? flags; it can be null only through its setter or through deserialized
        /// data that lacks it.
        /// </summary>
        [DataMember]
        public bool? Map_FertTank { get; set; }
        [DataMember]
        public bool Map_FilterProgram { get; set; }
        [DataMember]
        public bool Map_FertFarm { get; set; }
        [DataMember]
        public bool Map_MainLine { get; set; }
        [DataMember]
        public bool Map_FieldUnit { get; set; }
        [DataMember]
        public bool Map_Hardware { get; set; }
        [DataMember]
        public bool Map_CVD { get; set; }
        [DataMember]
        public bool Map_CVA { get; set; }
        /// <summary>
        /// Section flag for the irrigation view. The IV_ prefix marks its items, and the IV_IO_
        /// flags form a further level under IV_IO.
        /// </summary>
        [DataMember]
        public bool IrrigationView { get; set; }
        [DataMember]
        public bool IV_IrrigationPrograms { get; set; }
        [DataMember]
        public bool IV_MainLines { get; set; }
        /// <summary>
        /// Group flag over the IV_IO_ flags that follow. Setting it false leaves their own values
        /// unchanged.
        /// </summary>
        [DataMember]
        public bool IV_IO { get; set; }
        [DataMember]
        public bool IV_IO_DI { get; set; }
        [DataMember]
        public bool IV_IO_DO { get; set; }
        [DataMember]
        public bool IV_IO_AI { get; set; }
        [DataMember]
        public bool IV_IO_AO { get; set; }
        [DataMember]
        public bool IV_IO_Meter { get; set; }
        [DataMember]
        public bool IV_IO_Sensor { get; set; }
        [DataMember]
        public bool IV_IO_IntFlag { get; set; }
        [DataMember]
        public bool IV_IO_ExtFlag { get; set; }
        [DataMember]
        public bool IV_IO_LogFlag { get; set; }
        [DataMember]
        public bool IV_IO_VirtualMeter { get; set; }
        [DataMember]
        public bool IV_IO_VirtualAI { get; set; }
        [DataMember]
        public bool IV_FertPumps { get; set; }
        /// <summary>
        /// Nullable like Map_FertTank. It starts true and turns null only through its setter or
        /// through missing data.
        /// </summary>
        [DataMember]
        public bool? IV_FertTanks { get; set; }
        [DataMember]
        public bool IV_FertFarms { get; set; }
        [DataMember]
        public bool IV_FilterPrograms { get; set; }
        /// <summary>
        /// Section flag for the hardware items. Its last three item flags are bool?, so code that
        /// treats every flag as a plain bool needs a fallback for null.
        /// </summary>
        [DataMember]
        public bool Hardware { get; set; }
        [DataMember]
        public bool Hardware_FieldUnits { get; set; }
        [DataMember]
        public bool Hardware_LocalModules { get; set; }
        [DataMember]
        public bool Hardware_Intracts { get; set; }
        [DataMember]
        public bool Hardware_Impacts { get; set; }
        [DataMember]
        public bool Hardware_PIUs { get; set; }
        [DataMember]
        public bool Hardware_PiccoloXRs { get; set; }
        [DataMember]
        public bool Hardware_IRRInetMSlaves { get; set; }
        [DataMember]
        public bool? Hardware_SCComms { get; set; }
        [DataMember]
        public bool? Hardware_SrcDecs { get; set; }
        [DataMember]
        public bool? Hardware_SrcDecAdapters { get; set; }
        /// <summary>
        /// EventLog, UserViews and OperationalDomains are section flags with no item flags of their
        /// own.
        /// </summary>
        [DataMember]
        public bool EventLog { get; set; }
        [DataMember]
        public bool UserViews { get; set; }
        /// <summary>
        /// Section flag for the action center, covering the six ActionCenter_ item flags after it.
        /// </summary>
        [DataMember]
        public bool ActionCenter { get; set; }
        [DataMember]
        public bool ActionCenter_FieldUnits { get; set; }
        [DataMember]
        public bool ActionCenter_WeatherStations { get; set; }
        [DataMember]
        public bool ActionCenter_NetProtects { get; set; }
        [DataMember]
        public bool ActionCenter_CropTypes { get; set; }
        [DataMember]
        public bool ActionCenter_CalcValueDigitals { get; set; }
        [DataMember]
        public bool ActionCenter_CalcValueAnalogs { get; set; }
        [DataMember]
        public bool OperationalDomains { get; set; }
    }
}
