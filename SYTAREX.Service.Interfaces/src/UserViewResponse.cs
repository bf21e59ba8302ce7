/*
 * Reply data contract for user view requests. It returns the views with their lookup and
 * validation lists, plus everything a view can show: flags, digital and analog inputs and outputs,
 * meters, virtual and calculated values, and the programs, main lines, fertilizer items, charts,
 * field units and controller kinds placed on it. Some kinds come as full nested response objects
 * and others as lightweight lookup lists. It also carries icon pack names, zipped resources and
 * per-field-unit, per-domain and per-user summaries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SYTAREX.Domain;
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class UserViewResponse
    {
        [DataMember]
        public List<View>   Views                       { get; set; }
        [DataMember]
        public List<UserViewLookupData>   LookupDataList                { get; set; }
        [DataMember]
        public List<NameAccessValidationList> ValidationList            { get; set; }

        [DataMember]
        public List<DigitalInputLookupData>       DigitalInputs             { get; set; }
        [DataMember]
        public List<LookupData> LogicFlags { get; set; }
        [DataMember]
        public List<LookupData> ExternalFlags { get; set; }
        [DataMember]
        public List<LookupData> InternalFlags { get; set; }
        [DataMember]
        public List<MeterLookupData>                    VirtualMeters { get; set; }
        [DataMember]
        public List<SensorLookupData>                   VirtualAIs { get; set; }
        [DataMember]
        public List<SensorLookupData>                   SensorDIs { get; set; }
        [DataMember]
        public List<MeterLookupData>                    MeterDIs { get; set; }
        [DataMember]
        public List<SensorLookupData> AnalogOutputs { get; set; }
        [DataMember]
        public List<SensorLookupData> AnalogInputs { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData>      DigitalOutputs            { get; set; }
        /// <summary>
        /// A whole IrrigationProgramResponse rather than a list, so program detail travels in the
        /// same shape its own service replies with; IrrigationProgramsLookup below carries the
        /// lighter entries.
        /// </summary>
        [DataMember]
        public IrrigationProgramResponse                IrrigationPrograms        { get; set; }
        [DataMember]
        public List<IrrProgViewLookupData>              IrrigationProgramsLookup { get; set; }
        /// <summary>
        /// MainLines holds the full response and MainLinesLookup the lookup entries, so a caller
        /// can fill either or both.
        /// </summary>
        [DataMember]
        public MainLineResponse                         MainLines            { get; set; }
        [DataMember]
        public List<MainLineLookupData>                 MainLinesLookup      { get; set; }
        [DataMember]
        public List<ViewUser>                           UserViewAssignments { get; set; }
        [DataMember]
        public FilterProgramResponse FilterPrograms { get; set; }
        [DataMember]
        public FertPumpResponse FertPumps { get; set; }
        [DataMember]
        public FertFarmResponse FertFarms { get; set; }
        [DataMember]
        public ReportDefinitionResponse Charts { get; set; }
        [DataMember]
        public List<SensorLookupData> CalcValueDigitals { get; set; }
        [DataMember]
        public List<SensorLookupData> CalcValueAnalogs { get; set; }
        [DataMember]
        public FieldUnitResponse FieldUnits { get; set; }
        [DataMember]
        public ScorpioResponse Intracs { get; set; }
        [DataMember]
        public IRRInetMSlaveResponse IRRInetMSlaves { get; set; }
        [DataMember]
        public PiccoloResponse Piccolos { get; set; }
        [DataMember]
        public PIUResponse PIUs { get; set; }
        [DataMember]
        public FieldUnitModuleResponse LocalModules { get; set; }
        [DataMember]
        public List<ViewDetails> ViewsDetails { get; set; }
        /// <summary>
        /// Holds names only; the packed resource bytes, if sent, arrive in ZipData keyed by int.
        /// </summary>
        [DataMember]
        public string[] CustomIconPacks { get; set; }
        /// <summary>
        /// Key : resource id, value : zip data
        /// </summary>
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
        /// <summary>
        /// FieldUnitSummaries and DomainSummaries share SubSystemSummary, so the property tells
        /// which scope each summary covers.
        /// </summary>
        [DataMember]
        public List<SubSystemSummary> FieldUnitSummaries { get; set; }
        [DataMember]
        public List<SubSystemSummary> DomainSummaries { get; set; }
        /// <summary>
        /// Without a DataMember attribute, the DataContractSerializer leaves this property out, so
        /// a receiver gets it as null whatever the sender set.
        /// </summary>
        public List<SubSystemSummary> UserSummaries { get; set; }
        [DataMember]
        public FertTankResponse FertTanks { get; set; }
    }
}
