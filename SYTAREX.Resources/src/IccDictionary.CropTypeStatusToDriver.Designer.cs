namespace SYTAREX.Resources {
    public partial class IccDictionary {

        public static string CropTypeStatus_SetFactor_ToolTip {
            get {
                return ResourceManager.GetString("CropTypeStatus_SetFactor_ToolTip", resourceCulture);
            }
        }
        
        public static string CropTypeStatus_SetFactorFormHeader {
            get {
                return ResourceManager.GetString("CropTypeStatus_SetFactorFormHeader", resourceCulture);
            }
        }
        
        public static string CurrentFactor {
            get {
                return ResourceManager.GetString("CurrentFactor", resourceCulture);
            }
        }
        
        public static string CurrentFactorWithUnits {
            get {
                return ResourceManager.GetString("CurrentFactorWithUnits", resourceCulture);
            }
        }
        
        public static string CurrentValue {
            get {
                return ResourceManager.GetString("CurrentValue", resourceCulture);
            }
        }
        
        public static string CurrnetFlow {
            get {
                return ResourceManager.GetString("CurrnetFlow", resourceCulture);
            }
        }
        
        public static string Customize_AddOrRemoveColumn_ToolTip {
            get {
                return ResourceManager.GetString("Customize_AddOrRemoveColumn_ToolTip", resourceCulture);
            }
        }
        
        public static string CustomizeButton_ToolTip {
            get {
                return ResourceManager.GetString("CustomizeButton_ToolTip", resourceCulture);
            }
        }
        
        public static string CustomizeViewDef_FreezedColumns {
            get {
                return ResourceManager.GetString("CustomizeViewDef_FreezedColumns", resourceCulture);
            }
        }
        
        public static string CustomizeViewDef_GridCustomizationModified {
            get {
                return ResourceManager.GetString("CustomizeViewDef_GridCustomizationModified", resourceCulture);
            }
        }
        
        public static string CustomizeViewDef_SaveGridCustomizationChanges {
            get {
                return ResourceManager.GetString("CustomizeViewDef_SaveGridCustomizationChanges", resourceCulture);
            }
        }
        
        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        public static string DailyAvgDepth {
            get {
                return ResourceManager.GetString("DailyAvgDepth", resourceCulture);
            }
        }
        
        public static string DailyLastET {
            get {
                return ResourceManager.GetString("DailyLastET", resourceCulture);
            }
        }
        
        public static string DailySumET {
            get {
                return ResourceManager.GetString("DailySumET", resourceCulture);
            }
        }
        
        public static string Dashboard {
            get {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        
        public static string DatabaseLogDeadband {
            get {
                return ResourceManager.GetString("DatabaseLogDeadband", resourceCulture);
            }
        }
        
        public static string DatabaseLogDeadband_ToolTip {
            get {
                return ResourceManager.GetString("DatabaseLogDeadband_ToolTip", resourceCulture);
            }
        }
        
        public static string DataChangedByAnotherUserMustRevert {
            get {
                return ResourceManager.GetString("DataChangedByAnotherUserMustRevert", resourceCulture);
            }
        }
        
        public static string DataChangedByAnotherUserMustRevert_Details {
            get {
                return ResourceManager.GetString("DataChangedByAnotherUserMustRevert_Details", resourceCulture);
            }
        }
        
        public static string DataLogger {
            get {
                return ResourceManager.GetString("DataLogger", resourceCulture);
            }
        }
        
        public static string DataLogger_Validation_Hysteresis1Range {
            get {
                return ResourceManager.GetString("DataLogger_Validation_Hysteresis1Range", resourceCulture);
            }
        }
        
        public static string DataLogger_Validation_Hysteresis2Range {
            get {
                return ResourceManager.GetString("DataLogger_Validation_Hysteresis2Range", resourceCulture);
            }
        }
        
        public static string DataLogger_Validation_Hysteresis3Range {
            get {
                return ResourceManager.GetString("DataLogger_Validation_Hysteresis3Range", resourceCulture);
            }
        }
        
        public static string DataLogger_Validation_Hysteresis4Range {
            get {
                return ResourceManager.GetString("DataLogger_Validation_Hysteresis4Range", resourceCulture);
            }
        }
        
        public static string DataLogger_Validation_TimeChangeRange {
            get {
                return ResourceManager.GetString("DataLogger_Validation_TimeChangeRange", resourceCulture);
            }
        }
        
        public static string DataLogger_Validation_ValueChangeRange {
            get {
                return ResourceManager.GetString("DataLogger_Validation_ValueChangeRange", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DayConsumption {
            get {
                return ResourceManager.GetString("DayConsumption", resourceCulture);
            }
        }
        
        public static string DayQuota {
            get {
                return ResourceManager.GetString("DayQuota", resourceCulture);
            }
        }
        
        public static string DecimalPlaces {
            get {
                return ResourceManager.GetString("DecimalPlaces", resourceCulture);
            }
        }
        
        public static string DecimalPlaces_ToolTip {
            get {
                return ResourceManager.GetString("DecimalPlaces_ToolTip", resourceCulture);
            }
        }
        
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        public static string Del {
            get {
                return ResourceManager.GetString("Del", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteListBoxButton_ToolTip {
            get {
                return ResourceManager.GetString("DeleteListBoxButton_ToolTip", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string Dewpoint {
            get {
                return ResourceManager.GetString("Dewpoint", resourceCulture);
            }
        }
        
        public static string DiagLastUpdate {
            get {
                return ResourceManager.GetString("DiagLastUpdate", resourceCulture);
            }
        }
        
        public static string Dialog_ClearAlwaysOnTop_ToolTip {
            get {
                return ResourceManager.GetString("Dialog_ClearAlwaysOnTop_ToolTip", resourceCulture);
            }
        }
        
        public static string Dialog_Close_ToolTip {
            get {
                return ResourceManager.GetString("Dialog_Close_ToolTip", resourceCulture);
            }
        }
        
        public static string Dialog_Maximize_ToolTip {
            get {
                return ResourceManager.GetString("Dialog_Maximize_ToolTip", resourceCulture);
            }
        }
        
        public static string Dialog_Minimize_ToolTip {
            get {
                return ResourceManager.GetString("Dialog_Minimize_ToolTip", resourceCulture);
            }
        }
        
        public static string Dialog_SetAlwaysOnTop_ToolTip {
            get {
                return ResourceManager.GetString("Dialog_SetAlwaysOnTop_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalInput {
            get {
                return ResourceManager.GetString("DigitalInput", resourceCulture);
            }
        }
        
        public static string DigitalInputConfirmResetTotalizers {
            get {
                return ResourceManager.GetString("DigitalInputConfirmResetTotalizers", resourceCulture);
            }
        }
        
        public static string DigitalInputResetTotalizers {
            get {
                return ResourceManager.GetString("DigitalInputResetTotalizers", resourceCulture);
            }
        }
        
        public static string DigitalInputStatus_QuickInfo {
            get {
                return ResourceManager.GetString("DigitalInputStatus_QuickInfo", resourceCulture);
            }
        }
        
        public static string DigitalInputView_FilterOption_CommFail {
            get {
                return ResourceManager.GetString("DigitalInputView_FilterOption_CommFail", resourceCulture);
            }
        }
        
        public static string DigitalInputView_FilterOption_HWFail {
            get {
                return ResourceManager.GetString("DigitalInputView_FilterOption_HWFail", resourceCulture);
            }
        }
        
        public static string DigitalInputView_FilterOption_Offs {
            get {
                return ResourceManager.GetString("DigitalInputView_FilterOption_Offs", resourceCulture);
            }
        }
        
        public static string DigitalInputView_FilterOption_Ons {
            get {
                return ResourceManager.GetString("DigitalInputView_FilterOption_Ons", resourceCulture);
            }
        }
        
        public static string DigitalInputView_NoFilterOptionSelected {
            get {
                return ResourceManager.GetString("DigitalInputView_NoFilterOptionSelected", resourceCulture);
            }
        }
        
        public static string DigitalOutput {
            get {
                return ResourceManager.GetString("DigitalOutput", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_ACFailure {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_ACFailure", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_HWFailure {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_HWFailure", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_ModuleOverflowFailure {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_ModuleOverflowFailure", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_OverCurrent {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_OverCurrent", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_OverflowFailure {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_OverflowFailure", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_RTUFailure {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_RTUFailure", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_SolenoidMechanicalProblem {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_SolenoidMechanicalProblem", resourceCulture);
            }
        }
        
        public static string DigitalOutputHWStatus_SolenoidNotConnected {
            get {
                return ResourceManager.GetString("DigitalOutputHWStatus_SolenoidNotConnected", resourceCulture);
            }
        }
        
        public static string DigitalOutputOpen_CannotChangePhysicalConnection {
            get {
                return ResourceManager.GetString("DigitalOutputOpen_CannotChangePhysicalConnection", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_Auto {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_Auto", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_AutoOpen {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_AutoOpen", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_Closed {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_Closed", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_CloseElementManually_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_CloseElementManually_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_CloseElementManuallyCommand {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_CloseElementManuallyCommand", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_InvalidCloseTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_InvalidCloseTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_InvalidOpenTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_InvalidOpenTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_Manual {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_Manual", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualAutoOpen {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualAutoOpen", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseElement {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseElement", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseNoAutoOpen {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseNoAutoOpen", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseNoAutoOpen_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseNoAutoOpen_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseOpenAfterTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseOpenAfterTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseOpenAfterTime_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseOpenAfterTime_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseOpenAtDateTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseOpenAtDateTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualCloseOpenAtDateTime_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualCloseOpenAtDateTime_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpen {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpen", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenCloseAfterTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenCloseAfterTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenCloseAfterTime_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenCloseAfterTime_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenCloseAtDateTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenCloseAtDateTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenCloseAtDateTime_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenCloseAtDateTime_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenElement {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenElement", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenForDefaultTime {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenForDefaultTime", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenForDefaultTime_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenForDefaultTime_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenNoAutoClose {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenNoAutoClose", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_ManualOpenNoAutoClose_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_ManualOpenNoAutoClose_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_NoLimit {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_NoLimit", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_OpenElementManually_ToolTip {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_OpenElementManually_ToolTip", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_OpenElementManuallyCommand {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_OpenElementManuallyCommand", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_QuickInfo {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_QuickInfo", resourceCulture);
            }
        }
        
        public static string DigitalOutputStatus_TimeTooShort {
            get {
                return ResourceManager.GetString("DigitalOutputStatus_TimeTooShort", resourceCulture);
            }
        }
        
        public static string DigitalOutputView_FilterOption_AutoOpen {
            get {
                return ResourceManager.GetString("DigitalOutputView_FilterOption_AutoOpen", resourceCulture);
            }
        }
        
        public static string DigitalOutputView_FilterOption_Closed {
            get {
                return ResourceManager.GetString("DigitalOutputView_FilterOption_Closed", resourceCulture);
            }
        }
        
        public static string DigitalOutputView_FilterOption_CommFail {
            get {
                return ResourceManager.GetString("DigitalOutputView_FilterOption_CommFail", resourceCulture);
            }
        }
        
        public static string DigitalOutputView_FilterOption_HWFail {
            get {
                return ResourceManager.GetString("DigitalOutputView_FilterOption_HWFail", resourceCulture);
            }
        }
        
        public static string DigitalOutputView_FilterOption_ManualOpen {
            get {
                return ResourceManager.GetString("DigitalOutputView_FilterOption_ManualOpen", resourceCulture);
            }
        }
        
        public static string Direct {
            get {
                return ResourceManager.GetString("Direct", resourceCulture);
            }
        }
        
        public static string Domain {
            get {
                return ResourceManager.GetString("Domain", resourceCulture);
            }
        }
        
        public static string DomainDef_AIs {
            get {
                return ResourceManager.GetString("DomainDef_AIs", resourceCulture);
            }
        }
        
        public static string DomainDef_AOs {
            get {
                return ResourceManager.GetString("DomainDef_AOs", resourceCulture);
            }
        }
        
        public static string DomainDef_Caption {
            get {
                return ResourceManager.GetString("DomainDef_Caption", resourceCulture);
            }
        }
        
        public static string DomainDef_DIs {
            get {
                return ResourceManager.GetString("DomainDef_DIs", resourceCulture);
            }
        }
        
        public static string DomainDef_DOs {
            get {
                return ResourceManager.GetString("DomainDef_DOs", resourceCulture);
            }
        }
        
        public static string DomainDef_DummyFlags {
            get {
                return ResourceManager.GetString("DomainDef_DummyFlags", resourceCulture);
            }
        }
        
        public static string DomainDef_ExternalFlags {
            get {
                return ResourceManager.GetString("DomainDef_ExternalFlags", resourceCulture);
            }
        }
        
        public static string DomainDef_FertFarms {
            get {
                return ResourceManager.GetString("DomainDef_FertFarms", resourceCulture);
            }
        }
        
        public static string DomainDef_FertPumps {
            get {
                return ResourceManager.GetString("DomainDef_FertPumps", resourceCulture);
            }
        }
        
        public static string DomainDef_FertTanks {
            get {
                return ResourceManager.GetString("DomainDef_FertTanks", resourceCulture);
            }
        }
        
        public static string DomainDef_FieldUnits {
            get {
                return ResourceManager.GetString("DomainDef_FieldUnits", resourceCulture);
            }
        }
        
        public static string DomainDef_Header {
            get {
                return ResourceManager.GetString("DomainDef_Header", resourceCulture);
            }
        }
        
        public static string DomainDef_InfoText {
            get {
                return ResourceManager.GetString("DomainDef_InfoText", resourceCulture);
            }
        }
        
        public static string DomainDef_ItemsSummary {
            get {
                return ResourceManager.GetString("DomainDef_ItemsSummary", resourceCulture);
            }
        }
        
        public static string DomainDef_ItemsSummary_EntityDescription {
            get {
                return ResourceManager.GetString("DomainDef_ItemsSummary_EntityDescription", resourceCulture);
            }
        }
        
        public static string DomainDef_ItemsSummary_EntityName {
            get {
                return ResourceManager.GetString("DomainDef_ItemsSummary_EntityName", resourceCulture);
            }
        }
        
        public static string DomainDef_ItemsSummary_Type {
            get {
                return ResourceManager.GetString("DomainDef_ItemsSummary_Type", resourceCulture);
            }
        }
        
        public static string DomainDef_LogicalFlags {
            get {
                return ResourceManager.GetString("DomainDef_LogicalFlags", resourceCulture);
            }
        }
        
        public static string DomainDef_MainLines {
            get {
                return ResourceManager.GetString("DomainDef_MainLines", resourceCulture);
            }
        }
        
        public static string DomainDef_MaxDayAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MaxDayAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_MaxMonthAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MaxMonthAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_MaxWeekAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MaxWeekAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_MaxYearAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MaxYearAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_Meters {
            get {
                return ResourceManager.GetString("DomainDef_Meters", resourceCulture);
            }
        }
        
        public static string DomainDef_MinDayAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MinDayAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_MinMonthAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MinMonthAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_MinWeekAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MinWeekAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_MinYearAlarmLevel {
            get {
                return ResourceManager.GetString("DomainDef_MinYearAlarmLevel", resourceCulture);
            }
        }
        
        public static string DomainDef_Sensors {
            get {
                return ResourceManager.GetString("DomainDef_Sensors", resourceCulture);
            }
        }
        
        public static string DomainDef_TabAccAlarms {
            get {
                return ResourceManager.GetString("DomainDef_TabAccAlarms", resourceCulture);
            }
        }
        
        public static string DomainDef_TabAnalogs {
            get {
                return ResourceManager.GetString("DomainDef_TabAnalogs", resourceCulture);
            }
        }
        
        public static string DomainDef_TabDigitals {
            get {
                return ResourceManager.GetString("DomainDef_TabDigitals", resourceCulture);
            }
        }
        
        public static string DomainDef_TabFertFilter {
            get {
                return ResourceManager.GetString("DomainDef_TabFertFilter", resourceCulture);
            }
        }
        
        public static string DomainDef_TabFieldUnit {
            get {
                return ResourceManager.GetString("DomainDef_TabFieldUnit", resourceCulture);
            }
        }
        
        public static string DomainDef_TabFlags {
            get {
                return ResourceManager.GetString("DomainDef_TabFlags", resourceCulture);
            }
        }
        
        public static string DomainDef_TabGeneral {
            get {
                return ResourceManager.GetString("DomainDef_TabGeneral", resourceCulture);
            }
        }
        
        public static string DomainDef_TabMeters {
            get {
                return ResourceManager.GetString("DomainDef_TabMeters", resourceCulture);
            }
        }
        
        public static string DomainDef_TabSummary {
            get {
                return ResourceManager.GetString("DomainDef_TabSummary", resourceCulture);
            }
        }
        
        public static string DomainDef_TabValves {
            get {
                return ResourceManager.GetString("DomainDef_TabValves", resourceCulture);
            }
        }
        
        public static string DomainDef_TabVirtual {
            get {
                return ResourceManager.GetString("DomainDef_TabVirtual", resourceCulture);
            }
        }
        
        public static string DomainDef_Valves {
            get {
                return ResourceManager.GetString("DomainDef_Valves", resourceCulture);
            }
        }
        
        public static string DomainDef_VirtualAIs {
            get {
                return ResourceManager.GetString("DomainDef_VirtualAIs", resourceCulture);
            }
        }
        
        public static string DomainDef_VirtualMeters {
            get {
                return ResourceManager.GetString("DomainDef_VirtualMeters", resourceCulture);
            }
        }
        
        public static string Domains {
            get {
                return ResourceManager.GetString("Domains", resourceCulture);
            }
        }
        
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        public static string DontUse {
            get {
                return ResourceManager.GetString("DontUse", resourceCulture);
            }
        }
        
        public static string DownloadState_AfterReset {
            get {
                return ResourceManager.GetString("DownloadState_AfterReset", resourceCulture);
            }
        }
        
        public static string DownloadState_CloseAllValves {
            get {
                return ResourceManager.GetString("DownloadState_CloseAllValves", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadAnalogInputs {
            get {
                return ResourceManager.GetString("DownloadState_DownloadAnalogInputs", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadAnalogOutputs {
            get {
                return ResourceManager.GetString("DownloadState_DownloadAnalogOutputs", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadDataLoggers {
            get {
                return ResourceManager.GetString("DownloadState_DownloadDataLoggers", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadDigitalInputs {
            get {
                return ResourceManager.GetString("DownloadState_DownloadDigitalInputs", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadDigitalOutputs {
            get {
                return ResourceManager.GetString("DownloadState_DownloadDigitalOutputs", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadExternalFlags {
            get {
                return ResourceManager.GetString("DownloadState_DownloadExternalFlags", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadFertPumps {
            get {
                return ResourceManager.GetString("DownloadState_DownloadFertPumps", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadFieldUnitGeneralData {
            get {
                return ResourceManager.GetString("DownloadState_DownloadFieldUnitGeneralData", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadFilterPrograms {
            get {
                return ResourceManager.GetString("DownloadState_DownloadFilterPrograms", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadImpacts {
            get {
                return ResourceManager.GetString("DownloadState_DownloadImpacts", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadInternalFlags {
            get {
                return ResourceManager.GetString("DownloadState_DownloadInternalFlags", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadIrrigationPrograms {
            get {
                return ResourceManager.GetString("DownloadState_DownloadIrrigationPrograms", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadLocalModules {
            get {
                return ResourceManager.GetString("DownloadState_DownloadLocalModules", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadLogicFlags {
            get {
                return ResourceManager.GetString("DownloadState_DownloadLogicFlags", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadMainLines {
            get {
                return ResourceManager.GetString("DownloadState_DownloadMainLines", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadMeters {
            get {
                return ResourceManager.GetString("DownloadState_DownloadMeters", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadScorpios {
            get {
                return ResourceManager.GetString("DownloadState_DownloadScorpios", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadSensors {
            get {
                return ResourceManager.GetString("DownloadState_DownloadSensors", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadValveAccumulations {
            get {
                return ResourceManager.GetString("DownloadState_DownloadValveAccumulations", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadVirtualAI {
            get {
                return ResourceManager.GetString("DownloadState_DownloadVirtualAI", resourceCulture);
            }
        }
        
        public static string DownloadState_DownloadVirtualMeters {
            get {
                return ResourceManager.GetString("DownloadState_DownloadVirtualMeters", resourceCulture);
            }
        }
        
        public static string DownloadState_ManualOpenValves {
            get {
                return ResourceManager.GetString("DownloadState_ManualOpenValves", resourceCulture);
            }
        }
        
        public static string DownloadState_PrepareToDownload {
            get {
                return ResourceManager.GetString("DownloadState_PrepareToDownload", resourceCulture);
            }
        }
        
        public static string DownloadState_PreReset {
            get {
                return ResourceManager.GetString("DownloadState_PreReset", resourceCulture);
            }
        }
        
        public static string DownloadState_Resetting {
            get {
                return ResourceManager.GetString("DownloadState_Resetting", resourceCulture);
            }
        }
        
        public static string DownloadState_RestartIrrigation {
            get {
                return ResourceManager.GetString("DownloadState_RestartIrrigation", resourceCulture);
            }
        }
        
        public static string DownloadState_SampleBeforeReset {
            get {
                return ResourceManager.GetString("DownloadState_SampleBeforeReset", resourceCulture);
            }
        }
        
        public static string DownloadState_SampleIrrigationGroupsStatus {
            get {
                return ResourceManager.GetString("DownloadState_SampleIrrigationGroupsStatus", resourceCulture);
            }
        }
        
        public static string DownloadState_SampleIrrigationProgramsStatus {
            get {
                return ResourceManager.GetString("DownloadState_SampleIrrigationProgramsStatus", resourceCulture);
            }
        }
        
        public static string DownloadState_SendClock {
            get {
                return ResourceManager.GetString("DownloadState_SendClock", resourceCulture);
            }
        }
        
        public static string DownloadState_StartMainLines {
            get {
                return ResourceManager.GetString("DownloadState_StartMainLines", resourceCulture);
            }
        }
        
        public static string DownloadState_WaitCloseAllValves {
            get {
                return ResourceManager.GetString("DownloadState_WaitCloseAllValves", resourceCulture);
            }
        }
        
        public static string DownloadState_WaitForColdRestart {
            get {
                return ResourceManager.GetString("DownloadState_WaitForColdRestart", resourceCulture);
            }
        }
        
        public static string DoYouWantToCloseICC {
            get {
                return ResourceManager.GetString("DoYouWantToCloseICC", resourceCulture);
            }
        }
        
        public static string DriverActivated {
            get {
                return ResourceManager.GetString("DriverActivated", resourceCulture);
            }
        }
        
        public static string DriverDef_DateField {
            get {
                return ResourceManager.GetString("DriverDef_DateField", resourceCulture);
            }
        }
        
        public static string DriverDef_FieldNum {
            get {
                return ResourceManager.GetString("DriverDef_FieldNum", resourceCulture);
            }
        }
        
        public static string DriverDef_FileName {
            get {
                return ResourceManager.GetString("DriverDef_FileName", resourceCulture);
            }
        }
        
        public static string DriverDef_FirstDataRow {
            get {
                return ResourceManager.GetString("DriverDef_FirstDataRow", resourceCulture);
            }
        }
        
        public static string DriverDef_Folder {
            get {
                return ResourceManager.GetString("DriverDef_Folder", resourceCulture);
            }
        }
        
        public static string DriverDef_Gateway {
            get {
                return ResourceManager.GetString("DriverDef_Gateway", resourceCulture);
            }
        }
        
        public static string DriverDef_StartDate {
            get {
                return ResourceManager.GetString("DriverDef_StartDate", resourceCulture);
            }
        }
        
        public static string DriverDef_StationId {
            get {
                return ResourceManager.GetString("DriverDef_StationId", resourceCulture);
            }
        }
        
        public static string DriverDef_UnitId {
            get {
                return ResourceManager.GetString("DriverDef_UnitId", resourceCulture);
            }
        }
    }
}
