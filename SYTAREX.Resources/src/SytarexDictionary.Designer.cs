namespace SYTAREX.Resources {
    public partial class SytarexDictionary {
        
        public static string Reporting_AdvancedGrouping {
            get {
                return ResourceManager.GetString("Reporting_AdvancedGrouping", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputReport {
            get {
                return ResourceManager.GetString("Reports_AnalogInputReport", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_DateTime {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_ElementName {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_Elements {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_Elements", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_Maximum {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_Minimum {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_ShowElements {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_Unit {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_Unit", resourceCulture);
            }
        }
        
        public static string Reports_AnalogInputs_Value {
            get {
                return ResourceManager.GetString("Reports_AnalogInputs_Value", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputReport {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputReport", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_DateTime {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_ElementName {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_Elements {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_Elements", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_Maximum {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_Minimum {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_ShowElements {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_Unit {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_Unit", resourceCulture);
            }
        }
        
        public static string Reports_AnalogOutputs_Value {
            get {
                return ResourceManager.GetString("Reports_AnalogOutputs_Value", resourceCulture);
            }
        }
        
        public static string Reports_Chart_AddChannel {
            get {
                return ResourceManager.GetString("Reports_Chart_AddChannel", resourceCulture);
            }
        }
        
        public static string Reports_Chart_Channels {
            get {
                return ResourceManager.GetString("Reports_Chart_Channels", resourceCulture);
            }
        }
        
        public static string Reports_Chart_ChartChannels {
            get {
                return ResourceManager.GetString("Reports_Chart_ChartChannels", resourceCulture);
            }
        }
        
        public static string Reports_Chart_DeleteChannel {
            get {
                return ResourceManager.GetString("Reports_Chart_DeleteChannel", resourceCulture);
            }
        }
        
        public static string Reports_Chart_DeleteChannel_Details {
            get {
                return ResourceManager.GetString("Reports_Chart_DeleteChannel_Details", resourceCulture);
            }
        }
        
        public static string Reports_Chart_EditChannel {
            get {
                return ResourceManager.GetString("Reports_Chart_EditChannel", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneDay {
            get {
                return ResourceManager.GetString("Reports_Chart_OneDay", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneDay_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_OneDay_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneMonth {
            get {
                return ResourceManager.GetString("Reports_Chart_OneMonth", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneMonth_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_OneMonth_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneWeek {
            get {
                return ResourceManager.GetString("Reports_Chart_OneWeek", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneWeek_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_OneWeek_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneYear {
            get {
                return ResourceManager.GetString("Reports_Chart_OneYear", resourceCulture);
            }
        }
        
        public static string Reports_Chart_OneYear_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_OneYear_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_ShowByDateRange {
            get {
                return ResourceManager.GetString("Reports_Chart_ShowByDateRange", resourceCulture);
            }
        }
        
        public static string Reports_Chart_ThreeDay {
            get {
                return ResourceManager.GetString("Reports_Chart_ThreeDay", resourceCulture);
            }
        }
        
        public static string Reports_Chart_ThreeDay_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_ThreeDay_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_ThreeMonth {
            get {
                return ResourceManager.GetString("Reports_Chart_ThreeMonth", resourceCulture);
            }
        }
        
        public static string Reports_Chart_ThreeMonth_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_ThreeMonth_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_TwoWeek {
            get {
                return ResourceManager.GetString("Reports_Chart_TwoWeek", resourceCulture);
            }
        }
        
        public static string Reports_Chart_TwoWeek_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_TwoWeek_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Chart_YTD {
            get {
                return ResourceManager.GetString("Reports_Chart_YTD", resourceCulture);
            }
        }
        
        public static string Reports_Chart_YTD_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Chart_YTD_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Charts {
            get {
                return ResourceManager.GetString("Reports_Charts", resourceCulture);
            }
        }
        
        public static string Reports_Charts_NextPeriod_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Charts_NextPeriod_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_Charts_PreviousPeriod_ToolTip {
            get {
                return ResourceManager.GetString("Reports_Charts_PreviousPeriod_ToolTip", resourceCulture);
            }
        }
        
        public static string Reports_CombinedAcc_GroupByItem {
            get {
                return ResourceManager.GetString("Reports_CombinedAcc_GroupByItem", resourceCulture);
            }
        }
        
        public static string Reports_CombinedAcc_NoItemSelected {
            get {
                return ResourceManager.GetString("Reports_CombinedAcc_NoItemSelected", resourceCulture);
            }
        }
        
        public static string Reports_CombinedAccumulation {
            get {
                return ResourceManager.GetString("Reports_CombinedAccumulation", resourceCulture);
            }
        }
        
        public static string Reports_ConfirmDeleteDistributionItem {
            get {
                return ResourceManager.GetString("Reports_ConfirmDeleteDistributionItem", resourceCulture);
            }
        }
        
        public static string Reports_ConfirmDeleteDistributionItemDetails {
            get {
                return ResourceManager.GetString("Reports_ConfirmDeleteDistributionItemDetails", resourceCulture);
            }
        }
        
        public static string Reports_DateRange {
            get {
                return ResourceManager.GetString("Reports_DateRange", resourceCulture);
            }
        }
        
        public static string Reports_DateRangePreview {
            get {
                return ResourceManager.GetString("Reports_DateRangePreview", resourceCulture);
            }
        }
        
        public static string Reports_DateScope {
            get {
                return ResourceManager.GetString("Reports_DateScope", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputReport {
            get {
                return ResourceManager.GetString("Reports_DigitalInputReport", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_ElementName {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_Elements {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_Elements", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_NumberOns {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_NumberOns", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_OnTime {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_OnTime", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_ShowElements {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_DigitalInputs_Status {
            get {
                return ResourceManager.GetString("Reports_DigitalInputs_Status", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputReport {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputReport", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_ElementName {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_Elements {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_Elements", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_NumberOns {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_NumberOns", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_OnTime {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_OnTime", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_ShowElements {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_DigitalOutputs_Status {
            get {
                return ResourceManager.GetString("Reports_DigitalOutputs_Status", resourceCulture);
            }
        }
        
        public static string Reports_DistributionType {
            get {
                return ResourceManager.GetString("Reports_DistributionType", resourceCulture);
            }
        }
        
        public static string Reports_ErrorGeneratingReport {
            get {
                return ResourceManager.GetString("Reports_ErrorGeneratingReport", resourceCulture);
            }
        }
        
        public static string Reports_EventLogView {
            get {
                return ResourceManager.GetString("Reports_EventLogView", resourceCulture);
            }
        }
        
        public static string Reports_EventReport {
            get {
                return ResourceManager.GetString("Reports_EventReport", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_AckTime {
            get {
                return ResourceManager.GetString("Reports_EventReport_AckTime", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_Alarm {
            get {
                return ResourceManager.GetString("Reports_EventReport_Alarm", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_AllEventsFirstOnly {
            get {
                return ResourceManager.GetString("Reports_EventReport_AllEventsFirstOnly", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_Details {
            get {
                return ResourceManager.GetString("Reports_EventReport_Details", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_EndTime {
            get {
                return ResourceManager.GetString("Reports_EventReport_EndTime", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_Event {
            get {
                return ResourceManager.GetString("Reports_EventReport_Event", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_Failure {
            get {
                return ResourceManager.GetString("Reports_EventReport_Failure", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_Flags {
            get {
                return ResourceManager.GetString("Reports_EventReport_Flags", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_LogTime {
            get {
                return ResourceManager.GetString("Reports_EventReport_LogTime", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_RepeatsOnly {
            get {
                return ResourceManager.GetString("Reports_EventReport_RepeatsOnly", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_RepeatsOnlyFirstOnly {
            get {
                return ResourceManager.GetString("Reports_EventReport_RepeatsOnlyFirstOnly", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_StartTime {
            get {
                return ResourceManager.GetString("Reports_EventReport_StartTime", resourceCulture);
            }
        }
        
        public static string Reports_EventReport_UserAction {
            get {
                return ResourceManager.GetString("Reports_EventReport_UserAction", resourceCulture);
            }
        }
        
        public static string Reports_ExportFormat {
            get {
                return ResourceManager.GetString("Reports_ExportFormat", resourceCulture);
            }
        }
        
        public static string Reports_ExportTo {
            get {
                return ResourceManager.GetString("Reports_ExportTo", resourceCulture);
            }
        }
        
        public static string Reports_ExportToExcel {
            get {
                return ResourceManager.GetString("Reports_ExportToExcel", resourceCulture);
            }
        }
        
        public static string Reports_ExportToPdf {
            get {
                return ResourceManager.GetString("Reports_ExportToPdf", resourceCulture);
            }
        }
        
        public static string Reports_ExportToWord {
            get {
                return ResourceManager.GetString("Reports_ExportToWord", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlagReport {
            get {
                return ResourceManager.GetString("Reports_ExternalFlagReport", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_ElementName {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_Elements {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_Elements", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_NumberOns {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_NumberOns", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_OnTime {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_OnTime", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_ShowElements {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_ExternalFlags_Status {
            get {
                return ResourceManager.GetString("Reports_ExternalFlags_Status", resourceCulture);
            }
        }
        
        public static string Reports_FileType_Excel {
            get {
                return ResourceManager.GetString("Reports_FileType_Excel", resourceCulture);
            }
        }
        
        public static string Reports_FileType_PDF {
            get {
                return ResourceManager.GetString("Reports_FileType_PDF", resourceCulture);
            }
        }
        
        public static string Reports_FileType_Word {
            get {
                return ResourceManager.GetString("Reports_FileType_Word", resourceCulture);
            }
        }
        
        public static string Reports_FromDate {
            get {
                return ResourceManager.GetString("Reports_FromDate", resourceCulture);
            }
        }
        
        public static string Reports_InputsOutputs {
            get {
                return ResourceManager.GetString("Reports_InputsOutputs", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlagReport {
            get {
                return ResourceManager.GetString("Reports_InternalFlagReport", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_ElementName {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_Elements {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_Elements", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_NumberOns {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_NumberOns", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_OnTime {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_OnTime", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_ShowElements {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_InternalFlags_Status {
            get {
                return ResourceManager.GetString("Reports_InternalFlags_Status", resourceCulture);
            }
        }
        
        public static string Reports_Landscape {
            get {
                return ResourceManager.GetString("Reports_Landscape", resourceCulture);
            }
        }
        
        public static string Reports_Last24Hours {
            get {
                return ResourceManager.GetString("Reports_Last24Hours", resourceCulture);
            }
        }
        
        public static string Reports_Last7Days {
            get {
                return ResourceManager.GetString("Reports_Last7Days", resourceCulture);
            }
        }
        
        public static string Reports_LastMonth {
            get {
                return ResourceManager.GetString("Reports_LastMonth", resourceCulture);
            }
        }
        
        public static string Reports_LastWeek {
            get {
                return ResourceManager.GetString("Reports_LastWeek", resourceCulture);
            }
        }
        
        public static string Reports_LastYear {
            get {
                return ResourceManager.GetString("Reports_LastYear", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlagReport {
            get {
                return ResourceManager.GetString("Reports_LogicFlagReport", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_ElementName {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_Elements {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_Elements", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_NumberOns {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_NumberOns", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_OnTime {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_OnTime", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_ShowElements {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_LogicFlags_Status {
            get {
                return ResourceManager.GetString("Reports_LogicFlags_Status", resourceCulture);
            }
        }
        
        public static string Reports_MainLineInstallationReport {
            get {
                return ResourceManager.GetString("Reports_MainLineInstallationReport", resourceCulture);
            }
        }
        
        public static string Reports_Margin_Bottom {
            get {
                return ResourceManager.GetString("Reports_Margin_Bottom", resourceCulture);
            }
        }
        
        public static string Reports_Margin_cm {
            get {
                return ResourceManager.GetString("Reports_Margin_cm", resourceCulture);
            }
        }
        
        public static string Reports_Margin_inch {
            get {
                return ResourceManager.GetString("Reports_Margin_inch", resourceCulture);
            }
        }
        
        public static string Reports_Margin_Left {
            get {
                return ResourceManager.GetString("Reports_Margin_Left", resourceCulture);
            }
        }
        
        public static string Reports_Margin_Right {
            get {
                return ResourceManager.GetString("Reports_Margin_Right", resourceCulture);
            }
        }
        
        public static string Reports_Margin_Top {
            get {
                return ResourceManager.GetString("Reports_Margin_Top", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_GroupByMeter {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_GroupByMeter", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_Grouping {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_Grouping", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_MeterName {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_MeterName", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_Meters {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_Meters", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_NoMeterSelected {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_NoMeterSelected", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_Period {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_Period", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_PeriodAll {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_PeriodAll", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_PeriodDaily {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_PeriodDaily", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_PeriodHourly {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_PeriodHourly", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_PeriodMonthly {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_PeriodMonthly", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_PeriodWeekly {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_PeriodWeekly", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_Quantity {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_Quantity", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_QuantityAccumulator {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_QuantityAccumulator", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_Sensors {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_Sensors", resourceCulture);
            }
        }
        
        public static string Reports_MeterAcc_VirtualMeters {
            get {
                return ResourceManager.GetString("Reports_MeterAcc_VirtualMeters", resourceCulture);
            }
        }
        
        public static string Reports_MeterAccReport_DateTime {
            get {
                return ResourceManager.GetString("Reports_MeterAccReport_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_MeterAccReport_ValveName {
            get {
                return ResourceManager.GetString("Reports_MeterAccReport_ValveName", resourceCulture);
            }
        }
        
        public static string Reports_MeterAccumulation {
            get {
                return ResourceManager.GetString("Reports_MeterAccumulation", resourceCulture);
            }
        }
        
        public static string Reports_MeterFlowReport {
            get {
                return ResourceManager.GetString("Reports_MeterFlowReport", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_DateTime {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_DateTime", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_ElementName {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_ElementName", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_Elements {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_Elements", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_GroupByElement {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_GroupByElement", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_GroupByPeriod {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_GroupByPeriod", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_Maximum {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_Maximum", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_Minimum {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_Minimum", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_ReportResolution {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_ReportResolution", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_ShowElements {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_ShowElements", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_Unit {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_Unit", resourceCulture);
            }
        }
        
        public static string Reports_MetersFlow_Value {
            get {
                return ResourceManager.GetString("Reports_MetersFlow_Value", resourceCulture);
            }
        }
        
        public static string Reports_MonthEnding {
            get {
                return ResourceManager.GetString("Reports_MonthEnding", resourceCulture);
            }
        }
        
        public static string Reports_MTD {
            get {
                return ResourceManager.GetString("Reports_MTD", resourceCulture);
            }
        }
        
        public static string Reports_Next24Hours {
            get {
                return ResourceManager.GetString("Reports_Next24Hours", resourceCulture);
            }
        }
        
        public static string Reports_NextMonth {
            get {
                return ResourceManager.GetString("Reports_NextMonth", resourceCulture);
            }
        }
        
        public static string Reports_NextWeek {
            get {
                return ResourceManager.GetString("Reports_NextWeek", resourceCulture);
            }
        }
        
        public static string Reports_NextYear {
            get {
                return ResourceManager.GetString("Reports_NextYear", resourceCulture);
            }
        }
        
        public static string Reports_NoDataInRange {
            get {
                return ResourceManager.GetString("Reports_NoDataInRange", resourceCulture);
            }
        }
        
        public static string Reports_NoElementSelected {
            get {
                return ResourceManager.GetString("Reports_NoElementSelected", resourceCulture);
            }
        }
        
        public static string Reports_Page {
            get {
                return ResourceManager.GetString("Reports_Page", resourceCulture);
            }
        }
        
        public static string Reports_PageLayout {
            get {
                return ResourceManager.GetString("Reports_PageLayout", resourceCulture);
            }
        }
        
        public static string Reports_PageOf {
            get {
                return ResourceManager.GetString("Reports_PageOf", resourceCulture);
            }
        }
        
        public static string Reports_PageOrientation {
            get {
                return ResourceManager.GetString("Reports_PageOrientation", resourceCulture);
            }
        }
        
        public static string Reports_PageSize {
            get {
                return ResourceManager.GetString("Reports_PageSize", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_A2 {
            get {
                return ResourceManager.GetString("Reports_PageSize_A2", resourceCulture);
            }
        }
        
        public static string Reports_PageSize_A3 {
            get {
                return ResourceManager.GetString("Reports_PageSize_A3", resourceCulture);
            }
        }
    }
}
