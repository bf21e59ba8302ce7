namespace SYTAREX.Resources {
    public partial class IccDictionary {
        
        public static string Reports_PageSize_A4 {
            get {
                return ResourceManager.GetString("Reports_PageSize_A4", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_A5 {
            get {
                return ResourceManager.GetString("Reports_PageSize_A5", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_B4 {
            get {
                return ResourceManager.GetString("Reports_PageSize_B4", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_B5 {
            get {
                return ResourceManager.GetString("Reports_PageSize_B5", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_Follio {
            get {
                return ResourceManager.GetString("Reports_PageSize_Follio", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_Legal {
            get {
                return ResourceManager.GetString("Reports_PageSize_Legal", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_Letter {
            get {
                return ResourceManager.GetString("Reports_PageSize_Letter", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_Quato {
            get {
                return ResourceManager.GetString("Reports_PageSize_Quato", resourceCulture);
            }
        }
        
        public static string Reports_Portrait {
            get {
                return ResourceManager.GetString("Reports_Portrait", resourceCulture);
            }
        }
        
        public static string Reports_ReportColumns {
            get {
                return ResourceManager.GetString("Reports_ReportColumns", resourceCulture);
            }
        }
        
        public static string Reports_SelectExportMethod {
            get {
                return ResourceManager.GetString("Reports_SelectExportMethod", resourceCulture);
            }
        }
        
        public static string Reports_SensorReport {
            get {
                return ResourceManager.GetString("Reports_SensorReport", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_DateTime {
            get {
                return ResourceManager.GetString("Reports_Sensors_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_ElementName {
            get {
                return ResourceManager.GetString("Reports_Sensors_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_Elements {
            get {
                return ResourceManager.GetString("Reports_Sensors_Elements", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_Sensors_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_Sensors_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_Maximum {
            get {
                return ResourceManager.GetString("Reports_Sensors_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_Minimum {
            get {
                return ResourceManager.GetString("Reports_Sensors_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_Sensors_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_ShowElements {
            get {
                return ResourceManager.GetString("Reports_Sensors_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_Unit {
            get {
                return ResourceManager.GetString("Reports_Sensors_Unit", resourceCulture);
            }
        }
        
        public static string Reports_Sensors_Value {
            get {
                return ResourceManager.GetString("Reports_Sensors_Value", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_Average {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_Average", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_Elements {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_Elements", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_Flags {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_Flags", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_GroupByNone {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_GroupByNone", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_GroupByTime {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_GroupByTime", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_Maximum {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_Minimum {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_Period {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_Period", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_ShowAverage {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_ShowAverage", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_ShowMaximum {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_ShowMaximum", resourceCulture);
            }
        }
        
        public static string Reports_SensorsTable_ShowMinimum {
            get {
                return ResourceManager.GetString("Reports_SensorsTable_ShowMinimum", resourceCulture);
            }
        }
        
        public static string Reports_SensorTableReport {
            get {
                return ResourceManager.GetString("Reports_SensorTableReport", resourceCulture);
            }
        }
        
        public static string Reports_ThisMonth {
            get {
                return ResourceManager.GetString("Reports_ThisMonth", resourceCulture);
            }
        }
        
        public static string Reports_ThisWeek {
            get {
                return ResourceManager.GetString("Reports_ThisWeek", resourceCulture);
            }
        }
        
        public static string Reports_ThisYear {
            get {
                return ResourceManager.GetString("Reports_ThisYear", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_AllPeriod {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_AllPeriod", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Custom {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Custom", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Daily {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Daily", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Hourly {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Hourly", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Monthly {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Monthly", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Quarterly {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Quarterly", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Weekly {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Weekly", resourceCulture);
            }
        }
        
        public static string Reports_TimeResolution_Yearly {
            get {
                return ResourceManager.GetString("Reports_TimeResolution_Yearly", resourceCulture);
            }
        }
        
        public static string Reports_ToDate {
            get {
                return ResourceManager.GetString("Reports_ToDate", resourceCulture);
            }
        }
        
        public static string Reports_Today {
            get {
                return ResourceManager.GetString("Reports_Today", resourceCulture);
            }
        }
        
        public static string Reports_Tomorrow {
            get {
                return ResourceManager.GetString("Reports_Tomorrow", resourceCulture);
            }
        }
        
        public static string Reports_Total {
            get {
                return ResourceManager.GetString("Reports_Total", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_CropType {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_CropType", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_DailyAvg {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_DailyAvg", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert1Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert1Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert1DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert1DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert1Quantity {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert1Quantity", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert1QuantityAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert1QuantityAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert1TimeAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert1TimeAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert1TimeDuration {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert1TimeDuration", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert2Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert2Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert2DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert2DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert2Quantity {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert2Quantity", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert2QuantityAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert2QuantityAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert2TimeAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert2TimeAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert2TimeDuration {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert2TimeDuration", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert3Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert3Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert3DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert3DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert3Quantity {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert3Quantity", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert3QuantityAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert3QuantityAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert3TimeAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert3TimeAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert3TimeDuration {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert3TimeDuration", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert4Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert4Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert4DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert4DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert4Quantity {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert4Quantity", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert4QuantityAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert4QuantityAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert4TimeAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert4TimeAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Fert4TimeDuration {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Fert4TimeDuration", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertAreaDensityMeasurmentUnit {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertAreaDensityMeasurmentUnit", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType1 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType1", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType10 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType10", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType10Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType10Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType10Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType10Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType10DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType10DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType1Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType1Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType1Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType1Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType1DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType1DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType2 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType2", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType2Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType2Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType2Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType2Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType2DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType2DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType3 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType3", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType3Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType3Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType3Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType3Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType3DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType3DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType4 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType4", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType4Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType4Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType4Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType4Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType4DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType4DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType5 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType5", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType5Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType5Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType5Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType5Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType5DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType5DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType6 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType6", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType6Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType6Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType6Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType6Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType6DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType6DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType7 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType7", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType7Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType7Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType7Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType7Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType7DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType7DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType8 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType8", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType8Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType8Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType8Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType8Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType8DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType8DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType9 {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType9", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType9Acc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType9Acc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType9Depth {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType9Depth", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_FertType9DepthAcc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_FertType9DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_GroupByValve {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_GroupByValve", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Grouping {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Grouping", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_NominalFlow {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_NominalFlow", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_NoValveSelected {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_NoValveSelected", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Period {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Period", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_PeriodAll {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_PeriodAll", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_PeriodDaily {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_PeriodDaily", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_PeriodHourly {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_PeriodHourly", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_PeriodMonthly {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_PeriodMonthly", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_PeriodWeekly {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_PeriodWeekly", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Quantity {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Quantity", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_QuantityAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_QuantityAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_ShowFertTypeAs {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_ShowFertTypeAs", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_TimeAccumulator {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_TimeAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_TimeDuration {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_TimeDuration", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_ValveDesc {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_ValveDesc", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_ValveName {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_ValveName", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Valves {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Valves", resourceCulture);
            }
        }
        
        public static string Reports_ValveAcc_Weight {
            get {
                return ResourceManager.GetString("Reports_ValveAcc_Weight", resourceCulture);
            }
        }
        
        public static string Reports_ValveAccReport_DateTime {
            get {
                return ResourceManager.GetString("Reports_ValveAccReport_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_ValveAccReport_ValveName {
            get {
                return ResourceManager.GetString("Reports_ValveAccReport_ValveName", resourceCulture);
            }
        }
        
        public static string Reports_ValveAccumulation {
            get {
                return ResourceManager.GetString("Reports_ValveAccumulation", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAIReport {
            get {
                return ResourceManager.GetString("Reports_VirtualAIReport", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_DateTime {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_ElementName {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_Elements {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_Elements", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_Maximum {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_Minimum {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_ShowElements {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_Unit {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_Unit", resourceCulture);
            }
        }
        
        public static string Reports_VirtualAnalogInputs_Value {
            get {
                return ResourceManager.GetString("Reports_VirtualAnalogInputs_Value", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMeterFlowReport {
            get {
                return ResourceManager.GetString("Reports_VirtualMeterFlowReport", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_DateTime {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_ElementName {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_Elements {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_Elements", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_Maximum {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_Minimum {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_ShowElements {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_Unit {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_Unit", resourceCulture);
            }
        }
        
        public static string Reports_VirtualMetersFlow_Value {
            get {
                return ResourceManager.GetString("Reports_VirtualMetersFlow_Value", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_CoveringArea {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_CoveringArea", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_CropCoefKc {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_CropCoefKc", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_DailyDepthValue {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_DailyDepthValue", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_DailyETValue {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_DailyETValue", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Depth {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Depth", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Depth1 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Depth1", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Depth2 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Depth2", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Depth3 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Depth3", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_DepthAcc {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_DepthAcc", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_DepthAcc1 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_DepthAcc1", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_DepthAcc2 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_DepthAcc2", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_DepthAcc3 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_DepthAcc3", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Deviation {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Deviation", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Deviation12 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Deviation12", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Deviation23 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Deviation23", resourceCulture);
            }
        }
    }
}
