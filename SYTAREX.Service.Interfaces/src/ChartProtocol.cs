/*
 * Defines the WCF data contracts for chart exchange. A ChartRequest carries selection flags, a
 * list of ChartElement channels and an optional time window. A ChartResponse sends back lookup
 * lists, history point lists keyed by int, and keyed byte arrays. Only members marked DataMember
 * pass through the DataContractSerializer, while Serializable also lets the same types pass
 * through serializers that use that attribute. No type here initialises its collections, so any
 * list or dictionary the sender leaves unset arrives as null and must be checked before iterating.
 */
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    #region Chart
    /// <summary>
    /// Identifies one charted item by ElementId together with ElementType, so the same id under two
    /// types names two different items; Property is an extra int carried alongside.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ChartElement
    {
        [DataMember]
        public int ElementId { get; set; }
        [DataMember]
        public IccEntityType ElementType { get; set; }
        [DataMember]
        public int Property { get; set; }
    }


    [Serializable]
    [DataContract]
    public class ChartRequest
    {
        [DataMember]
        public int SelectById { get; set; }

        [DataMember]
        public bool JustLookup { get; set; }

        [DataMember]
        public List<int> SelectByIds { get; set; }

        [DataMember]
        public bool JustValidationList { get; set; }

        [DataMember]
        public bool GetChartUserAssignment { get; set; }

        [DataMember]
        public List<ChartElement> Channels { get; set; }

        /// <summary>
        /// FromTime and LastTime are nullable, so a request can leave either end of the window
        /// unset; a non-nullable DateTime would instead send DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? FromTime { get; set; }

        [DataMember]
        public DateTime? LastTime { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ChartResponse
    {
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }

        [DataMember]
        public List<LookupData> LookupDataList { get; set; }

        [DataMember]
        public List<NameAccessValidationList> ValidationList { get; set; }

        [DataMember]
        public List<DigitalInputLookupData> DigitalInputs { get; set; }

        [DataMember]
        public List<LookupData> LogicFlags { get; set; }
        [DataMember]
        public List<LookupData> ExternalFlags { get; set; }
        [DataMember]
        public List<LookupData> InternalFlags { get; set; }
        [DataMember]
        public List<MeterLookupData> VirtualMeters { get; set; }
        [DataMember]
        public List<SensorLookupData> VirtualAIs { get; set; }
        [DataMember]
        public List<SensorLookupData> SensorDIs { get; set; }
        [DataMember]
        public List<MeterLookupData> MeterDIs { get; set; }
        [DataMember]
        public List<SensorLookupData> AnalogOutputs { get; set; }
        [DataMember]
        public List<SensorLookupData> AnalogInputs { get; set; }
        [DataMember]
        public List<DigitalOutputLookupData> DigitalOutputs { get; set; }
        /// <summary>
        /// Each int key holds its own list of ChartPointData, so a key missing from the dictionary
        /// and a key mapped to an empty list are distinct cases for a reader.
        /// </summary>
        [DataMember]
        public Dictionary<int, List<ChartPointData>> HistoryData { get; set; }
        [DataMember]
        public List<ChartElement> ChartElements { get; set; }
        [DataMember]
        public List<SensorLookupData> CalcValueAnalogs { get; set; }
        [DataMember]
        public List<SensorLookupData> CalcValueDigitals { get; set; }

        [DataMember]
        public List<IrrProgLookupData> IrrigationPrograms { get; set; }

        [DataMember]
        public List<FertTankLookupData> FertTanks { get; set; }
    }
    #endregion
}
