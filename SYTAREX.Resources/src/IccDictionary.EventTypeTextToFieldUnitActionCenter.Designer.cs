namespace SYTAREX.Resources {
    public partial class IccDictionary {
        
        public static string EventTypeText_86 {
            get {
                return ResourceManager.GetString("EventTypeText_86", resourceCulture);
            }
        }
        
        public static string EventTypeText_87 {
            get {
                return ResourceManager.GetString("EventTypeText_87", resourceCulture);
            }
        }
        
        public static string EventTypeText_88 {
            get {
                return ResourceManager.GetString("EventTypeText_88", resourceCulture);
            }
        }
        
        public static string EventTypeText_89 {
            get {
                return ResourceManager.GetString("EventTypeText_89", resourceCulture);
            }
        }
        
        public static string EventTypeText_91 {
            get {
                return ResourceManager.GetString("EventTypeText_91", resourceCulture);
            }
        }
        
        public static string EventTypeText_92 {
            get {
                return ResourceManager.GetString("EventTypeText_92", resourceCulture);
            }
        }
        
        public static string EventTypeText_93 {
            get {
                return ResourceManager.GetString("EventTypeText_93", resourceCulture);
            }
        }
        
        public static string EventTypeText_94 {
            get {
                return ResourceManager.GetString("EventTypeText_94", resourceCulture);
            }
        }
        
        public static string EventTypeText_95 {
            get {
                return ResourceManager.GetString("EventTypeText_95", resourceCulture);
            }
        }
        
        public static string EventTypeText_9901 {
            get {
                return ResourceManager.GetString("EventTypeText_9901", resourceCulture);
            }
        }
        
        public static string EventTypeText_9902 {
            get {
                return ResourceManager.GetString("EventTypeText_9902", resourceCulture);
            }
        }
        
        public static string EventTypeText_9903 {
            get {
                return ResourceManager.GetString("EventTypeText_9903", resourceCulture);
            }
        }
        
        public static string ExceedMaximumDaylyQuota {
            get {
                return ResourceManager.GetString("ExceedMaximumDaylyQuota", resourceCulture);
            }
        }
        
        public static string ExceedMaximumMonthlyQuota {
            get {
                return ResourceManager.GetString("ExceedMaximumMonthlyQuota", resourceCulture);
            }
        }
        
        public static string ExceedMaximumWeeklyQuota {
            get {
                return ResourceManager.GetString("ExceedMaximumWeeklyQuota", resourceCulture);
            }
        }
        
        public static string ExceedMaximumYearlyQuota {
            get {
                return ResourceManager.GetString("ExceedMaximumYearlyQuota", resourceCulture);
            }
        }
        
        public static string ExceedWaterAssocMaximumRequestPerDay {
            get {
                return ResourceManager.GetString("ExceedWaterAssocMaximumRequestPerDay", resourceCulture);
            }
        }
        
        public static string ExceedWaterAssocMaximumRequestPerMonth {
            get {
                return ResourceManager.GetString("ExceedWaterAssocMaximumRequestPerMonth", resourceCulture);
            }
        }
        
        public static string ExceedWaterAssocMaximumRequestPerWeek {
            get {
                return ResourceManager.GetString("ExceedWaterAssocMaximumRequestPerWeek", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExpFlowFilter_HighDeviation {
            get {
                return ResourceManager.GetString("ExpFlowFilter_HighDeviation", resourceCulture);
            }
        }
        
        public static string ExpFlowFilter_LowDeviation {
            get {
                return ResourceManager.GetString("ExpFlowFilter_LowDeviation", resourceCulture);
            }
        }
        
        public static string ExpFlowFilter_NoDeviation {
            get {
                return ResourceManager.GetString("ExpFlowFilter_NoDeviation", resourceCulture);
            }
        }
        
        public static string ExternalFlag {
            get {
                return ResourceManager.GetString("ExternalFlag", resourceCulture);
            }
        }
        
        public static string ExternalFlagStatus_Close {
            get {
                return ResourceManager.GetString("ExternalFlagStatus_Close", resourceCulture);
            }
        }
        
        public static string ExternalFlagStatus_Closed {
            get {
                return ResourceManager.GetString("ExternalFlagStatus_Closed", resourceCulture);
            }
        }
        
        public static string ExternalFlagStatus_Open {
            get {
                return ResourceManager.GetString("ExternalFlagStatus_Open", resourceCulture);
            }
        }
        
        public static string ExternalFlagStatus_Opened {
            get {
                return ResourceManager.GetString("ExternalFlagStatus_Opened", resourceCulture);
            }
        }
        
        public static string ExternalFlagStatus_QuickInfo {
            get {
                return ResourceManager.GetString("ExternalFlagStatus_QuickInfo", resourceCulture);
            }
        }
        
        public static string Factory_DomainName {
            get {
                return ResourceManager.GetString("Factory_DomainName", resourceCulture);
            }
        }
        
        public static string Factory_FertFarmName {
            get {
                return ResourceManager.GetString("Factory_FertFarmName", resourceCulture);
            }
        }
        
        public static string Factory_FertPump {
            get {
                return ResourceManager.GetString("Factory_FertPump", resourceCulture);
            }
        }
        
        public static string Factory_FertTankName {
            get {
                return ResourceManager.GetString("Factory_FertTankName", resourceCulture);
            }
        }
        
        public static string Factory_FertTypeName {
            get {
                return ResourceManager.GetString("Factory_FertTypeName", resourceCulture);
            }
        }
        
        public static string Factory_FilterProgram {
            get {
                return ResourceManager.GetString("Factory_FilterProgram", resourceCulture);
            }
        }
        
        public static string Factory_Impact {
            get {
                return ResourceManager.GetString("Factory_Impact", resourceCulture);
            }
        }
        
        public static string Factory_IRRInetMSlave {
            get {
                return ResourceManager.GetString("Factory_IRRInetMSlave", resourceCulture);
            }
        }
        
        public static string Factory_MainLine {
            get {
                return ResourceManager.GetString("Factory_MainLine", resourceCulture);
            }
        }
        
        public static string Factory_PiccoloXR {
            get {
                return ResourceManager.GetString("Factory_PiccoloXR", resourceCulture);
            }
        }
        
        public static string Factory_PIU {
            get {
                return ResourceManager.GetString("Factory_PIU", resourceCulture);
            }
        }
        
        public static string Factory_Scorpio {
            get {
                return ResourceManager.GetString("Factory_Scorpio", resourceCulture);
            }
        }
        
        public static string Factory_SrcDec {
            get {
                return ResourceManager.GetString("Factory_SrcDec", resourceCulture);
            }
        }
        
        public static string Factory_SrcDecAdapter {
            get {
                return ResourceManager.GetString("Factory_SrcDecAdapter", resourceCulture);
            }
        }
        
        public static string Faults {
            get {
                return ResourceManager.GetString("Faults", resourceCulture);
            }
        }
        
        public static string FertDepthDecimalPlaces {
            get {
                return ResourceManager.GetString("FertDepthDecimalPlaces", resourceCulture);
            }
        }
        
        public static string FertDepthUnit {
            get {
                return ResourceManager.GetString("FertDepthUnit", resourceCulture);
            }
        }
        
        public static string FertFarm {
            get {
                return ResourceManager.GetString("FertFarm", resourceCulture);
            }
        }
        
        public static string FertFarm_QuickInfo {
            get {
                return ResourceManager.GetString("FertFarm_QuickInfo", resourceCulture);
            }
        }
        
        public static string FertFarmDef_FullId {
            get {
                return ResourceManager.GetString("FertFarmDef_FullId", resourceCulture);
            }
        }
        
        public static string FertFarmDef_Header {
            get {
                return ResourceManager.GetString("FertFarmDef_Header", resourceCulture);
            }
        }
        
        public static string FertfarmDef_InfoText {
            get {
                return ResourceManager.GetString("FertfarmDef_InfoText", resourceCulture);
            }
        }
        
        public static string FertFarmDef_TabUsage {
            get {
                return ResourceManager.GetString("FertFarmDef_TabUsage", resourceCulture);
            }
        }
        
        public static string FertFarmDef_UseByFertPumps {
            get {
                return ResourceManager.GetString("FertFarmDef_UseByFertPumps", resourceCulture);
            }
        }
        
        public static string FertFarmDef_UseByMainLines {
            get {
                return ResourceManager.GetString("FertFarmDef_UseByMainLines", resourceCulture);
            }
        }
        
        public static string FertFarmView_FilterOption_Free {
            get {
                return ResourceManager.GetString("FertFarmView_FilterOption_Free", resourceCulture);
            }
        }
        
        public static string FertFarmView_FilterOption_InUse {
            get {
                return ResourceManager.GetString("FertFarmView_FilterOption_InUse", resourceCulture);
            }
        }
        
        public static string FertMeter {
            get {
                return ResourceManager.GetString("FertMeter", resourceCulture);
            }
        }
        
        public static string FertPump {
            get {
                return ResourceManager.GetString("FertPump", resourceCulture);
            }
        }
        
        public static string FertPump_FertPump {
            get {
                return ResourceManager.GetString("FertPump_FertPump", resourceCulture);
            }
        }
        
        public static string FertPump_MeterCommFail {
            get {
                return ResourceManager.GetString("FertPump_MeterCommFail", resourceCulture);
            }
        }
        
        public static string FertPump_MeterHWFail {
            get {
                return ResourceManager.GetString("FertPump_MeterHWFail", resourceCulture);
            }
        }
        
        public static string FertPump_PauseFailed {
            get {
                return ResourceManager.GetString("FertPump_PauseFailed", resourceCulture);
            }
        }
        
        public static string FertPump_PauseFertilizing {
            get {
                return ResourceManager.GetString("FertPump_PauseFertilizing", resourceCulture);
            }
        }
        
        public static string FertPump_PauseFertilizing_ToolTip {
            get {
                return ResourceManager.GetString("FertPump_PauseFertilizing_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPump_PauseFertPump {
            get {
                return ResourceManager.GetString("FertPump_PauseFertPump", resourceCulture);
            }
        }
        
        public static string FertPump_PauseFor {
            get {
                return ResourceManager.GetString("FertPump_PauseFor", resourceCulture);
            }
        }
        
        public static string FertPump_PauseFor_ToolTip {
            get {
                return ResourceManager.GetString("FertPump_PauseFor_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPump_PauseHeader {
            get {
                return ResourceManager.GetString("FertPump_PauseHeader", resourceCulture);
            }
        }
        
        public static string FertPump_PauseResumeAt {
            get {
                return ResourceManager.GetString("FertPump_PauseResumeAt", resourceCulture);
            }
        }
        
        public static string FertPump_PauseState {
            get {
                return ResourceManager.GetString("FertPump_PauseState", resourceCulture);
            }
        }
        
        public static string FertPump_PauseSuccessfull {
            get {
                return ResourceManager.GetString("FertPump_PauseSuccessfull", resourceCulture);
            }
        }
        
        public static string FertPump_PauseUntil {
            get {
                return ResourceManager.GetString("FertPump_PauseUntil", resourceCulture);
            }
        }
        
        public static string FertPump_PauseUntil_ToolTip {
            get {
                return ResourceManager.GetString("FertPump_PauseUntil_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPump_PumpClosed {
            get {
                return ResourceManager.GetString("FertPump_PumpClosed", resourceCulture);
            }
        }
        
        public static string FertPump_PumpCommFail {
            get {
                return ResourceManager.GetString("FertPump_PumpCommFail", resourceCulture);
            }
        }
        
        public static string FertPump_PumpHWFail {
            get {
                return ResourceManager.GetString("FertPump_PumpHWFail", resourceCulture);
            }
        }
        
        public static string FertPump_PumpInUse {
            get {
                return ResourceManager.GetString("FertPump_PumpInUse", resourceCulture);
            }
        }
        
        public static string FertPump_PumpOpenned {
            get {
                return ResourceManager.GetString("FertPump_PumpOpenned", resourceCulture);
            }
        }
        
        public static string FertPump_QuickInfo {
            get {
                return ResourceManager.GetString("FertPump_QuickInfo", resourceCulture);
            }
        }
        
        public static string FertPump_ResumeDomain {
            get {
                return ResourceManager.GetString("FertPump_ResumeDomain", resourceCulture);
            }
        }
        
        public static string FertPump_ResumeDomain_ToolTip {
            get {
                return ResourceManager.GetString("FertPump_ResumeDomain_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPump_ResumeFailed {
            get {
                return ResourceManager.GetString("FertPump_ResumeFailed", resourceCulture);
            }
        }
        
        public static string FertPump_ResumeFertilizing {
            get {
                return ResourceManager.GetString("FertPump_ResumeFertilizing", resourceCulture);
            }
        }
        
        public static string FertPump_ResumeFertilizing_ToolTip {
            get {
                return ResourceManager.GetString("FertPump_ResumeFertilizing_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPump_ResumeSuccessful {
            get {
                return ResourceManager.GetString("FertPump_ResumeSuccessful", resourceCulture);
            }
        }
        
        public static string FertPump_StopFertilizing {
            get {
                return ResourceManager.GetString("FertPump_StopFertilizing", resourceCulture);
            }
        }
        
        public static string FertPump_StopFertilizing_ToolTip {
            get {
                return ResourceManager.GetString("FertPump_StopFertilizing_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPump_Stopped {
            get {
                return ResourceManager.GetString("FertPump_Stopped", resourceCulture);
            }
        }
        
        public static string FertPump_UncontrolPump {
            get {
                return ResourceManager.GetString("FertPump_UncontrolPump", resourceCulture);
            }
        }
        
        public static string FertPump_UnOpenPump {
            get {
                return ResourceManager.GetString("FertPump_UnOpenPump", resourceCulture);
            }
        }
        
        public static string FertPumpAlarms {
            get {
                return ResourceManager.GetString("FertPumpAlarms", resourceCulture);
            }
        }
        
        public static string FertPumpDef_ActualFlow {
            get {
                return ResourceManager.GetString("FertPumpDef_ActualFlow", resourceCulture);
            }
        }
        
        public static string FertPumpDef_AnalogOutputId {
            get {
                return ResourceManager.GetString("FertPumpDef_AnalogOutputId", resourceCulture);
            }
        }
        
        public static string FertPumpDef_AnalogOutputId_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_AnalogOutputId_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_ClearAlarm {
            get {
                return ResourceManager.GetString("FertPumpDef_ClearAlarm", resourceCulture);
            }
        }
        
        public static string FertPumpDef_ClearAlarmApprove {
            get {
                return ResourceManager.GetString("FertPumpDef_ClearAlarmApprove", resourceCulture);
            }
        }
        
        public static string FertPumpDef_CloseWhenFiltering {
            get {
                return ResourceManager.GetString("FertPumpDef_CloseWhenFiltering", resourceCulture);
            }
        }
        
        public static string FertPumpDef_CloseWhenFiltering_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_CloseWhenFiltering_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_DisplayStatus {
            get {
                return ResourceManager.GetString("FertPumpDef_DisplayStatus", resourceCulture);
            }
        }
        
        public static string FertPumpDef_FertFarmID {
            get {
                return ResourceManager.GetString("FertPumpDef_FertFarmID", resourceCulture);
            }
        }
        
        public static string FertPumpDef_FertFarmID_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_FertFarmID_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_FertFarmText {
            get {
                return ResourceManager.GetString("FertPumpDef_FertFarmText", resourceCulture);
            }
        }
        
        public static string FertPumpDef_FertPumpFullId {
            get {
                return ResourceManager.GetString("FertPumpDef_FertPumpFullId", resourceCulture);
            }
        }
        
        public static string FertPumpDef_FertPumpStatus {
            get {
                return ResourceManager.GetString("FertPumpDef_FertPumpStatus", resourceCulture);
            }
        }
        
        public static string FertPumpDef_FertTankID {
            get {
                return ResourceManager.GetString("FertPumpDef_FertTankID", resourceCulture);
            }
        }
        
        public static string FertPumpDef_InfoText {
            get {
                return ResourceManager.GetString("FertPumpDef_InfoText", resourceCulture);
            }
        }
        
        public static string FertPumpDef_IsBurst {
            get {
                return ResourceManager.GetString("FertPumpDef_IsBurst", resourceCulture);
            }
        }
        
        public static string FertPumpDef_IsBurst_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_IsBurst_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_LeakControl {
            get {
                return ResourceManager.GetString("FertPumpDef_LeakControl", resourceCulture);
            }
        }
        
        public static string FertPumpDef_LeakControl_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_LeakControl_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MaxFertPerArea {
            get {
                return ResourceManager.GetString("FertPumpDef_MaxFertPerArea", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MaxFertWaterRatio {
            get {
                return ResourceManager.GetString("FertPumpDef_MaxFertWaterRatio", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MeterID {
            get {
                return ResourceManager.GetString("FertPumpDef_MeterID", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MeterID_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_MeterID_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MeterText {
            get {
                return ResourceManager.GetString("FertPumpDef_MeterText", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MinimumPulsesPerInterval {
            get {
                return ResourceManager.GetString("FertPumpDef_MinimumPulsesPerInterval", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MinimumPulsesPerInterval_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_MinimumPulsesPerInterval_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MinimumTimePerInterval {
            get {
                return ResourceManager.GetString("FertPumpDef_MinimumTimePerInterval", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MinimumTimePerInterval_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_MinimumTimePerInterval_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_MustSelectPumpOutput {
            get {
                return ResourceManager.GetString("FertPumpDef_MustSelectPumpOutput", resourceCulture);
            }
        }
        
        public static string FertPumpDef_OutputID {
            get {
                return ResourceManager.GetString("FertPumpDef_OutputID", resourceCulture);
            }
        }
        
        public static string FertPumpDef_OutputID_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_OutputID_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_OutputText {
            get {
                return ResourceManager.GetString("FertPumpDef_OutputText", resourceCulture);
            }
        }
        
        public static string FertPumpDef_RemainingFert {
            get {
                return ResourceManager.GetString("FertPumpDef_RemainingFert", resourceCulture);
            }
        }
        
        public static string FertPumpDef_RemainingPrefert {
            get {
                return ResourceManager.GetString("FertPumpDef_RemainingPrefert", resourceCulture);
            }
        }
        
        public static string FertPumpDef_RemoteScanTime {
            get {
                return ResourceManager.GetString("FertPumpDef_RemoteScanTime", resourceCulture);
            }
        }
        
        public static string FertPumpDef_RemoteScanTime_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_RemoteScanTime_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpDef_TabGeneral {
            get {
                return ResourceManager.GetString("FertPumpDef_TabGeneral", resourceCulture);
            }
        }
        
        public static string FertPumpDef_TabParameters {
            get {
                return ResourceManager.GetString("FertPumpDef_TabParameters", resourceCulture);
            }
        }
        
        public static string FertPumpDef_TabStructure {
            get {
                return ResourceManager.GetString("FertPumpDef_TabStructure", resourceCulture);
            }
        }
        
        public static string FertPumpDef_UnopenTimeout {
            get {
                return ResourceManager.GetString("FertPumpDef_UnopenTimeout", resourceCulture);
            }
        }
        
        public static string FertPumpDef_UnopenTimeout_ToolTip {
            get {
                return ResourceManager.GetString("FertPumpDef_UnopenTimeout_ToolTip", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_ACFailed {
            get {
                return ResourceManager.GetString("FertPumpStatus_ACFailed", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_ACOverCurrent {
            get {
                return ResourceManager.GetString("FertPumpStatus_ACOverCurrent", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_InUse {
            get {
                return ResourceManager.GetString("FertPumpStatus_InUse", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_MeterCommFail {
            get {
                return ResourceManager.GetString("FertPumpStatus_MeterCommFail", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_MeterHWDefective {
            get {
                return ResourceManager.GetString("FertPumpStatus_MeterHWDefective", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_OutputCommFail {
            get {
                return ResourceManager.GetString("FertPumpStatus_OutputCommFail", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_OutputHWDefective {
            get {
                return ResourceManager.GetString("FertPumpStatus_OutputHWDefective", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_Uncontroled {
            get {
                return ResourceManager.GetString("FertPumpStatus_Uncontroled", resourceCulture);
            }
        }
        
        public static string FertPumpStatus_Unopen {
            get {
                return ResourceManager.GetString("FertPumpStatus_Unopen", resourceCulture);
            }
        }
        
        public static string FertPumpView_FilterOption_Alarms {
            get {
                return ResourceManager.GetString("FertPumpView_FilterOption_Alarms", resourceCulture);
            }
        }
        
        public static string FertPumpView_FilterOption_ManualOpen {
            get {
                return ResourceManager.GetString("FertPumpView_FilterOption_ManualOpen", resourceCulture);
            }
        }
        
        public static string FertPumpView_FilterOption_ProgramOpen {
            get {
                return ResourceManager.GetString("FertPumpView_FilterOption_ProgramOpen", resourceCulture);
            }
        }
        
        public static string FertPumpView_NoFilterOptionSelected {
            get {
                return ResourceManager.GetString("FertPumpView_NoFilterOptionSelected", resourceCulture);
            }
        }
        
        public static string FertTank {
            get {
                return ResourceManager.GetString("FertTank", resourceCulture);
            }
        }
        
        public static string FertTank_FertTank {
            get {
                return ResourceManager.GetString("FertTank_FertTank", resourceCulture);
            }
        }
        
        public static string FertTank_QuickInfo {
            get {
                return ResourceManager.GetString("FertTank_QuickInfo", resourceCulture);
            }
        }
        
        public static string FertTankDef_CurrQuantity {
            get {
                return ResourceManager.GetString("FertTankDef_CurrQuantity", resourceCulture);
            }
        }
        
        public static string FertTankDef_CurrQuantity_ToolTip {
            get {
                return ResourceManager.GetString("FertTankDef_CurrQuantity_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTankDef_FertPumpId {
            get {
                return ResourceManager.GetString("FertTankDef_FertPumpId", resourceCulture);
            }
        }
        
        public static string FertTankDef_FertPumps {
            get {
                return ResourceManager.GetString("FertTankDef_FertPumps", resourceCulture);
            }
        }
        
        public static string FertTankDef_FertPumps_ToolTip {
            get {
                return ResourceManager.GetString("FertTankDef_FertPumps_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTankDef_FertTypeId {
            get {
                return ResourceManager.GetString("FertTankDef_FertTypeId", resourceCulture);
            }
        }
        
        public static string FertTankDef_InfoText {
            get {
                return ResourceManager.GetString("FertTankDef_InfoText", resourceCulture);
            }
        }
        
        public static string FertTankDef_InfoText1 {
            get {
                return ResourceManager.GetString("FertTankDef_InfoText1", resourceCulture);
            }
        }
        
        public static string FertTankDef_LastFillDate {
            get {
                return ResourceManager.GetString("FertTankDef_LastFillDate", resourceCulture);
            }
        }
        
        public static string FertTankDef_LastFillDate_ToolTip {
            get {
                return ResourceManager.GetString("FertTankDef_LastFillDate_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTankDef_Location {
            get {
                return ResourceManager.GetString("FertTankDef_Location", resourceCulture);
            }
        }
        
        public static string FertTankDef_MinQuantity {
            get {
                return ResourceManager.GetString("FertTankDef_MinQuantity", resourceCulture);
            }
        }
        
        public static string FertTankDef_MinQuantity_ToolTip {
            get {
                return ResourceManager.GetString("FertTankDef_MinQuantity_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTankDef_PreviewStatus {
            get {
                return ResourceManager.GetString("FertTankDef_PreviewStatus", resourceCulture);
            }
        }
        
        public static string FertTankDef_Quantity {
            get {
                return ResourceManager.GetString("FertTankDef_Quantity", resourceCulture);
            }
        }
        
        public static string FertTankDef_SetValue {
            get {
                return ResourceManager.GetString("FertTankDef_SetValue", resourceCulture);
            }
        }
        
        public static string FertTankDef_SetValueDesc {
            get {
                return ResourceManager.GetString("FertTankDef_SetValueDesc", resourceCulture);
            }
        }
        
        public static string FertTankDef_TabParameters {
            get {
                return ResourceManager.GetString("FertTankDef_TabParameters", resourceCulture);
            }
        }
        
        public static string FertTankDef_TankSize {
            get {
                return ResourceManager.GetString("FertTankDef_TankSize", resourceCulture);
            }
        }
        
        public static string FertTankDef_TankSize_ToolTip {
            get {
                return ResourceManager.GetString("FertTankDef_TankSize_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTanks {
            get {
                return ResourceManager.GetString("FertTanks", resourceCulture);
            }
        }
        
        public static string FertTankStatus_LowLevel {
            get {
                return ResourceManager.GetString("FertTankStatus_LowLevel", resourceCulture);
            }
        }
        
        public static string FertTankStatus_Ok {
            get {
                return ResourceManager.GetString("FertTankStatus_Ok", resourceCulture);
            }
        }
        
        public static string FertType {
            get {
                return ResourceManager.GetString("FertType", resourceCulture);
            }
        }
        
        public static string FertTypeDef_Header {
            get {
                return ResourceManager.GetString("FertTypeDef_Header", resourceCulture);
            }
        }
        
        public static string FertTypeDef_InfoText {
            get {
                return ResourceManager.GetString("FertTypeDef_InfoText", resourceCulture);
            }
        }
        
        public static string FertTypeDef_LiterInUnit {
            get {
                return ResourceManager.GetString("FertTypeDef_LiterInUnit", resourceCulture);
            }
        }
        
        public static string FertTypeDef_LiterInUnit_ToolTip {
            get {
                return ResourceManager.GetString("FertTypeDef_LiterInUnit_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTypeDef_MicroElement1 {
            get {
                return ResourceManager.GetString("FertTypeDef_MicroElement1", resourceCulture);
            }
        }
        
        public static string FertTypeDef_MicroElement1_ToolTip {
            get {
                return ResourceManager.GetString("FertTypeDef_MicroElement1_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTypeDef_MicroElement2 {
            get {
                return ResourceManager.GetString("FertTypeDef_MicroElement2", resourceCulture);
            }
        }
        
        public static string FertTypeDef_MicroElement2_ToolTip {
            get {
                return ResourceManager.GetString("FertTypeDef_MicroElement2_ToolTip", resourceCulture);
            }
        }
        
        public static string FertTypeDef_SpecificGravity {
            get {
                return ResourceManager.GetString("FertTypeDef_SpecificGravity", resourceCulture);
            }
        }
        
        public static string FertTypeDef_SpecificGravity_ToolTip {
            get {
                return ResourceManager.GetString("FertTypeDef_SpecificGravity_ToolTip", resourceCulture);
            }
        }
        
        public static string FertVolumeUnit {
            get {
                return ResourceManager.GetString("FertVolumeUnit", resourceCulture);
            }
        }
        
        public static string FieldUnit {
            get {
                return ResourceManager.GetString("FieldUnit", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_CommSuspened {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_CommSuspened", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_DoDownload {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_DoDownload", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_DoRunAllMainLines {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_DoRunAllMainLines", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_DoStopAllMainLines {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_DoStopAllMainLines", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_DoUpload {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_DoUpload", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_Download {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_Download", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_Download_ToolTip {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_Download_ToolTip", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_HoldCommunication {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_HoldCommunication", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_HoldCommunication_ToolTip {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_HoldCommunication_ToolTip", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_ResumeCommunication {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_ResumeCommunication", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_ResumeCommunication_ToolTip {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_ResumeCommunication_ToolTip", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_RunMainLines {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_RunMainLines", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_RunMainLines_ToolTip {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_RunMainLines_ToolTip", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_Sample_ToolTip {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_Sample_ToolTip", resourceCulture);
            }
        }
        
        public static string FieldUnitActionCenterView_SendClock {
            get {
                return ResourceManager.GetString("FieldUnitActionCenterView_SendClock", resourceCulture);
            }
        }
    }
}
