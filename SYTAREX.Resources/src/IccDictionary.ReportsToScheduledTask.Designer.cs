namespace SYTAREX.Resources {
    public partial class IccDictionary {
        
        public static string Reports_WaterBalanceReport_MinimumDevPercent {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_MinimumDevPercent", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ProgramActualDetails {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ProgramActualDetails", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ProgramPredictedDetails {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ProgramPredictedDetails", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ProgramPresetDetails {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ProgramPresetDetails", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportParts {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportParts", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportType_DepthBased {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportType_DepthBased", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportType_ETBased {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportType_ETBased", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportType_ProgramActual {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportType_ProgramActual", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportType_ProgramPredicted {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportType_ProgramPredicted", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportType_ProgramPreset {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportType_ProgramPreset", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ReportType_ValveAccumulation {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ReportType_ValveAccumulation", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_SelectReportType {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_SelectReportType", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_UserBalanceFactor {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_UserBalanceFactor", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ValveAccumulationDetails {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ValveAccumulationDetails", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_ValveEfficiency {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_ValveEfficiency", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Volume1 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Volume1", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Volume2 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Volume2", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_Volume3 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_Volume3", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_VolumeAcc1 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_VolumeAcc1", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_VolumeAcc2 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_VolumeAcc2", resourceCulture);
            }
        }
        
        public static string Reports_WaterBalanceReport_VolumeAcc3 {
            get {
                return ResourceManager.GetString("Reports_WaterBalanceReport_VolumeAcc3", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest {
            get {
                return ResourceManager.GetString("Reports_WDRequest", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ActualDepth {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ActualDepth", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ActualDuration {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ActualDuration", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ActualFlow {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ActualFlow", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ActualQuantity {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ActualQuantity", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ActualStartTime {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ActualStartTime", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ConsumerPoint {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ConsumerPoint", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_CropType {
            get {
                return ResourceManager.GetString("Reports_WDRequest_CropType", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_Depth {
            get {
                return ResourceManager.GetString("Reports_WDRequest_Depth", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_DistNode {
            get {
                return ResourceManager.GetString("Reports_WDRequest_DistNode", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_Duration {
            get {
                return ResourceManager.GetString("Reports_WDRequest_Duration", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_FirstGroup {
            get {
                return ResourceManager.GetString("Reports_WDRequest_FirstGroup", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByConsumerPoint {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByConsumerPoint", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByDate {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByDate", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByDistNode {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByDistNode", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByUser {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByUser", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByValve {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByValve", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByWaterAssoc {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByWaterAssoc", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_GroupByWaterSource {
            get {
                return ResourceManager.GetString("Reports_WDRequest_GroupByWaterSource", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_Quantity {
            get {
                return ResourceManager.GetString("Reports_WDRequest_Quantity", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_RemainingQuantity {
            get {
                return ResourceManager.GetString("Reports_WDRequest_RemainingQuantity", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_Reset {
            get {
                return ResourceManager.GetString("Reports_WDRequest_Reset", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_SecondaryGroup {
            get {
                return ResourceManager.GetString("Reports_WDRequest_SecondaryGroup", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_StartTime {
            get {
                return ResourceManager.GetString("Reports_WDRequest_StartTime", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_Status {
            get {
                return ResourceManager.GetString("Reports_WDRequest_Status", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_User {
            get {
                return ResourceManager.GetString("Reports_WDRequest_User", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_Valve {
            get {
                return ResourceManager.GetString("Reports_WDRequest_Valve", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_ValveName {
            get {
                return ResourceManager.GetString("Reports_WDRequest_ValveName", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_WaterAssoc {
            get {
                return ResourceManager.GetString("Reports_WDRequest_WaterAssoc", resourceCulture);
            }
        }
        
        public static string Reports_WDRequest_WaterSource {
            get {
                return ResourceManager.GetString("Reports_WDRequest_WaterSource", resourceCulture);
            }
        }
        
        public static string Reports_WDRequestReport {
            get {
                return ResourceManager.GetString("Reports_WDRequestReport", resourceCulture);
            }
        }
        
        public static string Reports_WeatherStationReport {
            get {
                return ResourceManager.GetString("Reports_WeatherStationReport", resourceCulture);
            }
        }
        
        public static string Reports_WeekEnding {
            get {
                return ResourceManager.GetString("Reports_WeekEnding", resourceCulture);
            }
        }
        
        public static string Reports_WTD {
            get {
                return ResourceManager.GetString("Reports_WTD", resourceCulture);
            }
        }
        
        public static string Reports_YearEnding {
            get {
                return ResourceManager.GetString("Reports_YearEnding", resourceCulture);
            }
        }
        
        public static string Reports_Yesterday {
            get {
                return ResourceManager.GetString("Reports_Yesterday", resourceCulture);
            }
        }
        
        public static string Reports_ZoomModeFullPage {
            get {
                return ResourceManager.GetString("Reports_ZoomModeFullPage", resourceCulture);
            }
        }
        
        public static string Reports_ZoomModePageWidth {
            get {
                return ResourceManager.GetString("Reports_ZoomModePageWidth", resourceCulture);
            }
        }
        
        public static string ReportsAndCharts {
            get {
                return ResourceManager.GetString("ReportsAndCharts", resourceCulture);
            }
        }
        
        public static string ReportTablesCount {
            get {
                return ResourceManager.GetString("ReportTablesCount", resourceCulture);
            }
        }
        
        public static string ReportTablesCount_ToolTip {
            get {
                return ResourceManager.GetString("ReportTablesCount_ToolTip", resourceCulture);
            }
        }
        
        public static string ReportView {
            get {
                return ResourceManager.GetString("ReportView", resourceCulture);
            }
        }
        
        public static string ReportView_ConfirmDeleteReportDefinitionHeader {
            get {
                return ResourceManager.GetString("ReportView_ConfirmDeleteReportDefinitionHeader", resourceCulture);
            }
        }
        
        public static string ReportView_ConfirmDeleteReportDefinitionMessage {
            get {
                return ResourceManager.GetString("ReportView_ConfirmDeleteReportDefinitionMessage", resourceCulture);
            }
        }
        
        public static string ReportView_CurrentReportDefinition {
            get {
                return ResourceManager.GetString("ReportView_CurrentReportDefinition", resourceCulture);
            }
        }
        
        public static string ReportView_NameNotUnique {
            get {
                return ResourceManager.GetString("ReportView_NameNotUnique", resourceCulture);
            }
        }
        
        public static string ReportView_TimeDestPreviewEmail {
            get {
                return ResourceManager.GetString("ReportView_TimeDestPreviewEmail", resourceCulture);
            }
        }
        
        public static string ReportView_TimeDestPreviewPrinter {
            get {
                return ResourceManager.GetString("ReportView_TimeDestPreviewPrinter", resourceCulture);
            }
        }
        
        public static string ReportView_TimeDestPreviewSaveAs {
            get {
                return ResourceManager.GetString("ReportView_TimeDestPreviewSaveAs", resourceCulture);
            }
        }
        
        public static string ReportView_ToolBar_EditReportName {
            get {
                return ResourceManager.GetString("ReportView_ToolBar_EditReportName", resourceCulture);
            }
        }
        
        public static string ReportView_ToolBar_RunReport_ToolTip {
            get {
                return ResourceManager.GetString("ReportView_ToolBar_RunReport_ToolTip", resourceCulture);
            }
        }
        
        public static string ReportView_ToolBar_ShareUsers {
            get {
                return ResourceManager.GetString("ReportView_ToolBar_ShareUsers", resourceCulture);
            }
        }
        
        public static string ReportView_ToolBar_TimingReport {
            get {
                return ResourceManager.GetString("ReportView_ToolBar_TimingReport", resourceCulture);
            }
        }
        
        public static string ReportView_ToolBar_ToggleProperties {
            get {
                return ResourceManager.GetString("ReportView_ToolBar_ToggleProperties", resourceCulture);
            }
        }
        
        public static string ReportViewer_CancelRendering {
            get {
                return ResourceManager.GetString("ReportViewer_CancelRendering", resourceCulture);
            }
        }
        
        public static string ReportViewer_DisplayMode {
            get {
                return ResourceManager.GetString("ReportViewer_DisplayMode", resourceCulture);
            }
        }
        
        public static string ReportViewer_Find {
            get {
                return ResourceManager.GetString("ReportViewer_Find", resourceCulture);
            }
        }
        
        public static string ReportViewer_GotoFirstPage {
            get {
                return ResourceManager.GetString("ReportViewer_GotoFirstPage", resourceCulture);
            }
        }
        
        public static string ReportViewer_GotoLastPage {
            get {
                return ResourceManager.GetString("ReportViewer_GotoLastPage", resourceCulture);
            }
        }
        
        public static string ReportViewer_GotoNextPage {
            get {
                return ResourceManager.GetString("ReportViewer_GotoNextPage", resourceCulture);
            }
        }
        
        public static string ReportViewer_GotoPreviousPage {
            get {
                return ResourceManager.GetString("ReportViewer_GotoPreviousPage", resourceCulture);
            }
        }
        
        public static string ReportViewer_Print {
            get {
                return ResourceManager.GetString("ReportViewer_Print", resourceCulture);
            }
        }
        
        public static string ReportViewer_Search {
            get {
                return ResourceManager.GetString("ReportViewer_Search", resourceCulture);
            }
        }
        
        public static string ReportViewer_SearchNext {
            get {
                return ResourceManager.GetString("ReportViewer_SearchNext", resourceCulture);
            }
        }
        
        public static string ReportViewer_ZoomIn {
            get {
                return ResourceManager.GetString("ReportViewer_ZoomIn", resourceCulture);
            }
        }
        
        public static string ReportViewer_ZoomOut {
            get {
                return ResourceManager.GetString("ReportViewer_ZoomOut", resourceCulture);
            }
        }
        
        public static string ReportViewer_ZoomPageWidth {
            get {
                return ResourceManager.GetString("ReportViewer_ZoomPageWidth", resourceCulture);
            }
        }
        
        public static string Requests {
            get {
                return ResourceManager.GetString("Requests", resourceCulture);
            }
        }
        
        public static string RequireUploadDownload {
            get {
                return ResourceManager.GetString("RequireUploadDownload", resourceCulture);
            }
        }
        
        public static string RequireUploadDownload_ToolTip {
            get {
                return ResourceManager.GetString("RequireUploadDownload_ToolTip", resourceCulture);
            }
        }
        
        public static string ResetToDefault {
            get {
                return ResourceManager.GetString("ResetToDefault", resourceCulture);
            }
        }
        
        public static string Resistance {
            get {
                return ResourceManager.GetString("Resistance", resourceCulture);
            }
        }
        
        public static string Revert {
            get {
                return ResourceManager.GetString("Revert", resourceCulture);
            }
        }
        
        public static string Role {
            get {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }
        
        public static string RoleDef_AddProgram {
            get {
                return ResourceManager.GetString("RoleDef_AddProgram", resourceCulture);
            }
        }
        
        public static string RoleDef_AddProgramAndGroup {
            get {
                return ResourceManager.GetString("RoleDef_AddProgramAndGroup", resourceCulture);
            }
        }
        
        public static string RoleDef_ClearAlarm {
            get {
                return ResourceManager.GetString("RoleDef_ClearAlarm", resourceCulture);
            }
        }
        
        public static string RoleDef_ClearAlarm_ToolTip {
            get {
                return ResourceManager.GetString("RoleDef_ClearAlarm_ToolTip", resourceCulture);
            }
        }
        
        public static string RoleDef_Editable {
            get {
                return ResourceManager.GetString("RoleDef_Editable", resourceCulture);
            }
        }
        
        public static string RoleDef_EditNoAccumulation {
            get {
                return ResourceManager.GetString("RoleDef_EditNoAccumulation", resourceCulture);
            }
        }
        
        public static string RoleDef_FertFarmDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_FertFarmDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_FertPumpDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_FertPumpDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_FertTankDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_FertTankDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_FertTankDefAccess_ToolTip {
            get {
                return ResourceManager.GetString("RoleDef_FertTankDefAccess_ToolTip", resourceCulture);
            }
        }
        
        public static string RoleDef_FieldUnitDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_FieldUnitDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_FilterDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_FilterDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_Header {
            get {
                return ResourceManager.GetString("RoleDef_Header", resourceCulture);
            }
        }
        
        public static string RoleDef_HWDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_HWDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_IODefAccess {
            get {
                return ResourceManager.GetString("RoleDef_IODefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_IrrProgramDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_IrrProgramDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_MainLineDefAccess {
            get {
                return ResourceManager.GetString("RoleDef_MainLineDefAccess", resourceCulture);
            }
        }
        
        public static string RoleDef_Operate {
            get {
                return ResourceManager.GetString("RoleDef_Operate", resourceCulture);
            }
        }
        
        public static string RoleDef_TabAuthorities {
            get {
                return ResourceManager.GetString("RoleDef_TabAuthorities", resourceCulture);
            }
        }
        
        public static string RoleDef_TabGeneral {
            get {
                return ResourceManager.GetString("RoleDef_TabGeneral", resourceCulture);
            }
        }
        
        public static string RowNumber {
            get {
                return ResourceManager.GetString("RowNumber", resourceCulture);
            }
        }
        
        public static string Sample {
            get {
                return ResourceManager.GetString("Sample", resourceCulture);
            }
        }
        
        public static string Sample_ToolTip {
            get {
                return ResourceManager.GetString("Sample_ToolTip", resourceCulture);
            }
        }
        
        public static string SampleNow {
            get {
                return ResourceManager.GetString("SampleNow", resourceCulture);
            }
        }
        
        public static string SampleNowApprove {
            get {
                return ResourceManager.GetString("SampleNowApprove", resourceCulture);
            }
        }
        
        public static string SampleProfile {
            get {
                return ResourceManager.GetString("SampleProfile", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Accumulation {
            get {
                return ResourceManager.GetString("SampleProfileDef_Accumulation", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Agriculture {
            get {
                return ResourceManager.GetString("SampleProfileDef_Agriculture", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_AnalogInput {
            get {
                return ResourceManager.GetString("SampleProfileDef_AnalogInput", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_AnalogOutput {
            get {
                return ResourceManager.GetString("SampleProfileDef_AnalogOutput", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Counters {
            get {
                return ResourceManager.GetString("SampleProfileDef_Counters", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_DigitalInput {
            get {
                return ResourceManager.GetString("SampleProfileDef_DigitalInput", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_DigitalOutputs {
            get {
                return ResourceManager.GetString("SampleProfileDef_DigitalOutputs", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Dummy {
            get {
                return ResourceManager.GetString("SampleProfileDef_Dummy", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_FertPump {
            get {
                return ResourceManager.GetString("SampleProfileDef_FertPump", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_FilterProgram {
            get {
                return ResourceManager.GetString("SampleProfileDef_FilterProgram", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Header {
            get {
                return ResourceManager.GetString("SampleProfileDef_Header", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Irrigation {
            get {
                return ResourceManager.GetString("SampleProfileDef_Irrigation", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_LogicCondition {
            get {
                return ResourceManager.GetString("SampleProfileDef_LogicCondition", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_Municipal {
            get {
                return ResourceManager.GetString("SampleProfileDef_Municipal", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_RemoteUnit {
            get {
                return ResourceManager.GetString("SampleProfileDef_RemoteUnit", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_ReportMeter {
            get {
                return ResourceManager.GetString("SampleProfileDef_ReportMeter", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_TabAccumulation {
            get {
                return ResourceManager.GetString("SampleProfileDef_TabAccumulation", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_TabGeneral {
            get {
                return ResourceManager.GetString("SampleProfileDef_TabGeneral", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_TabIO {
            get {
                return ResourceManager.GetString("SampleProfileDef_TabIO", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_TabIrrigation {
            get {
                return ResourceManager.GetString("SampleProfileDef_TabIrrigation", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_TATI {
            get {
                return ResourceManager.GetString("SampleProfileDef_TATI", resourceCulture);
            }
        }
        
        public static string SampleProfileDef_VirtualAI {
            get {
                return ResourceManager.GetString("SampleProfileDef_VirtualAI", resourceCulture);
            }
        }
        
        public static string SampleProgram {
            get {
                return ResourceManager.GetString("SampleProgram", resourceCulture);
            }
        }
        
        public static string SampleProgram_ThereIsNoPlaceForFreq {
            get {
                return ResourceManager.GetString("SampleProgram_ThereIsNoPlaceForFreq", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_AddFreq {
            get {
                return ResourceManager.GetString("SampleProgramDef_AddFreq", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_AddTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_AddTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_At2130 {
            get {
                return ResourceManager.GetString("SampleProgramDef_At2130", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Caption {
            get {
                return ResourceManager.GetString("SampleProgramDef_Caption", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ChangeFreq {
            get {
                return ResourceManager.GetString("SampleProgramDef_ChangeFreq", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ChangeTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_ChangeTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_CurrentSampleTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_CurrentSampleTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_DeleteFreq {
            get {
                return ResourceManager.GetString("SampleProgramDef_DeleteFreq", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_DeleteTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_DeleteTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_DragAddFreq {
            get {
                return ResourceManager.GetString("SampleProgramDef_DragAddFreq", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_DragAddTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_DragAddTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Every15Min {
            get {
                return ResourceManager.GetString("SampleProgramDef_Every15Min", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Every1Hour {
            get {
                return ResourceManager.GetString("SampleProgramDef_Every1Hour", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Every2Hour {
            get {
                return ResourceManager.GetString("SampleProgramDef_Every2Hour", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Every30Min {
            get {
                return ResourceManager.GetString("SampleProgramDef_Every30Min", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Every4Hour {
            get {
                return ResourceManager.GetString("SampleProgramDef_Every4Hour", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Every6Hour {
            get {
                return ResourceManager.GetString("SampleProgramDef_Every6Hour", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_Frequency {
            get {
                return ResourceManager.GetString("SampleProgramDef_Frequency", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_FrequencyCannotBeZero {
            get {
                return ResourceManager.GetString("SampleProgramDef_FrequencyCannotBeZero", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_FrequencyTooLarge {
            get {
                return ResourceManager.GetString("SampleProgramDef_FrequencyTooLarge", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_LastTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_LastTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_SampleProgramDefaultName {
            get {
                return ResourceManager.GetString("SampleProgramDef_SampleProgramDefaultName", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_SampleTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_SampleTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ScheduleOverlapped {
            get {
                return ResourceManager.GetString("SampleProgramDef_ScheduleOverlapped", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_StartTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_StartTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_StartTimeMustBeSmallerThenLastTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_StartTimeMustBeSmallerThenLastTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ThereIsSampleAtThisTime {
            get {
                return ResourceManager.GetString("SampleProgramDef_ThereIsSampleAtThisTime", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ToolBar_AddFreq_ToolTip {
            get {
                return ResourceManager.GetString("SampleProgramDef_ToolBar_AddFreq_ToolTip", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ToolBar_AddTime_ToolTip {
            get {
                return ResourceManager.GetString("SampleProgramDef_ToolBar_AddTime_ToolTip", resourceCulture);
            }
        }
        
        public static string SampleProgramDef_ToolTipForSampleFreq {
            get {
                return ResourceManager.GetString("SampleProgramDef_ToolTipForSampleFreq", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        public static string SaveTabsLayoutQuestionDetails {
            get {
                return ResourceManager.GetString("SaveTabsLayoutQuestionDetails", resourceCulture);
            }
        }
        
        public static string SaveTabsLayoutQuestionHeader {
            get {
                return ResourceManager.GetString("SaveTabsLayoutQuestionHeader", resourceCulture);
            }
        }
        
        public static string ScaledMaximumRange {
            get {
                return ResourceManager.GetString("ScaledMaximumRange", resourceCulture);
            }
        }
        
        public static string ScaledMaximumRange_ToolTip {
            get {
                return ResourceManager.GetString("ScaledMaximumRange_ToolTip", resourceCulture);
            }
        }
        
        public static string ScaledMinimumRange {
            get {
                return ResourceManager.GetString("ScaledMinimumRange", resourceCulture);
            }
        }
        
        public static string ScaledMinimumRange_ToolTip {
            get {
                return ResourceManager.GetString("ScaledMinimumRange_ToolTip", resourceCulture);
            }
        }
        
        public static string ScaleRange {
            get {
                return ResourceManager.GetString("ScaleRange", resourceCulture);
            }
        }
        
        public static string SCComm_AdapterSlotChannel {
            get {
                return ResourceManager.GetString("SCComm_AdapterSlotChannel", resourceCulture);
            }
        }
        
        public static string SCComm_Details {
            get {
                return ResourceManager.GetString("SCComm_Details", resourceCulture);
            }
        }
        
        public static string SCCommDef_DetailText {
            get {
                return ResourceManager.GetString("SCCommDef_DetailText", resourceCulture);
            }
        }
        
        public static string SCCommDef_InUse {
            get {
                return ResourceManager.GetString("SCCommDef_InUse", resourceCulture);
            }
        }
        
        public static string SCCommsCount {
            get {
                return ResourceManager.GetString("SCCommsCount", resourceCulture);
            }
        }
        
        public static string ScheduledTask_Action_Backup {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_Backup", resourceCulture);
            }
        }
        
        public static string ScheduledTask_Action_CleanProject {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_CleanProject", resourceCulture);
            }
        }
        
        public static string ScheduledTask_Action_CloseDigitalOutput {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_CloseDigitalOutput", resourceCulture);
            }
        }
        
        public static string ScheduledTask_Action_CropTypeChangeUserFactor {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_CropTypeChangeUserFactor", resourceCulture);
            }
        }
    }
}
