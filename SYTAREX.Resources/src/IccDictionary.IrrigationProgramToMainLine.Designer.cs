namespace SYTAREX.Resources {
    #pragma warning disable 1591
    
    public partial class IccDictionary {

        public static string IrrigationProgramDef_Water {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Water", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterDebt {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterDebt", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterDepth", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterDummyFlags {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterDummyFlags", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterDuration {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterDuration", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterFreeValves {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterFreeValves", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WateringTimeTooLong {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WateringTimeTooLong", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterLineValves {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterLineValves", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterQuantityRangeProblem {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterQuantityRangeProblem", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterValves {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterValves", resourceCulture);
            }
        }

        public static string IrrigationProgramDef_WaterVolume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_WaterVolume", resourceCulture);
            }
        }

        public static string IrrigationProgramOperationalDomainStopped {
            get {
                return ResourceManager.GetString("IrrigationProgramOperationalDomainStopped", resourceCulture);
            }
        }

        public static string IrrigationPrograms_ChangeActiveSuspendFlagsConfirm {
            get {
                return ResourceManager.GetString("IrrigationPrograms_ChangeActiveSuspendFlagsConfirm", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_Debt {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_Debt", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_Finished {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_Finished", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_GroupStopped {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_GroupStopped", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_GroupWaiting {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_GroupWaiting", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_GroupWatering {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_GroupWatering", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_HighFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_HighFlow", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_InProgram {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_InProgram", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_LowFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_LowFlow", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_Regular {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_Regular", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_RemainWaterToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_RemainWaterToolTip", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_Selected {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_Selected", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopACFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopACFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopACOverCurrent {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopACOverCurrent", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopFertMeterCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopFertMeterCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopFertOutputCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopFertOutputCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopFertUnControl {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopFertUnControl", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopMainValveCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopMainValveCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopMeterCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopMeterCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopStopCondition {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopStopCondition", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopStopTime {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopStopTime", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopUnopenFert {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopUnopenFert", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_StopWaterValveCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_StopWaterValveCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_UnOpen {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_UnOpen", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_UnOpenFert {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_UnOpenFert", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitACFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitACFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitACOverCurrent {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitACOverCurrent", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitFertMeterCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitFertMeterCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitFertOutputCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitFertOutputCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitForRelease {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitForRelease", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitMainValveCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitMainValveCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitMeterCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitMeterCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_WaitWaterValveCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_WaitWaterValveCommFail", resourceCulture);
            }
        }

        public static string IrrigationProgramStatus_Watering {
            get {
                return ResourceManager.GetString("IrrigationProgramStatus_Watering", resourceCulture);
            }
        }

        public static string IrrigationProgramView_Activate {
            get {
                return ResourceManager.GetString("IrrigationProgramView_Activate", resourceCulture);
            }
        }

        public static string IrrigationProgramView_ActivateDeactivate {
            get {
                return ResourceManager.GetString("IrrigationProgramView_ActivateDeactivate", resourceCulture);
            }
        }

        public static string IrrigationProgramView_ActivateProgram {
            get {
                return ResourceManager.GetString("IrrigationProgramView_ActivateProgram", resourceCulture);
            }
        }

        public static string IrrigationProgramView_ActivateProgramDetails {
            get {
                return ResourceManager.GetString("IrrigationProgramView_ActivateProgramDetails", resourceCulture);
            }
        }

        public static string IrrigationProgramView_CencelIrrigateDebtsAfterIrrigation {
            get {
                return ResourceManager.GetString("IrrigationProgramView_CencelIrrigateDebtsAfterIrrigation", resourceCulture);
            }
        }

        public static string IrrigationProgramView_CencelIrrigateDebtsAfterIrrigationDetailes {
            get {
                return ResourceManager.GetString("IrrigationProgramView_CencelIrrigateDebtsAfterIrrigationDetailes", resourceCulture);
            }
        }

        public static string IrrigationProgramView_CencelPendingIrrigateRemaining {
            get {
                return ResourceManager.GetString("IrrigationProgramView_CencelPendingIrrigateRemaining", resourceCulture);
            }
        }

        public static string IrrigationProgramView_CencelPendingIrrigateRemainingDetails {
            get {
                return ResourceManager.GetString("IrrigationProgramView_CencelPendingIrrigateRemainingDetails", resourceCulture);
            }
        }

        public static string IrrigationProgramView_DeActivate {
            get {
                return ResourceManager.GetString("IrrigationProgramView_DeActivate", resourceCulture);
            }
        }

        public static string IrrigationProgramView_DeactivateProgram {
            get {
                return ResourceManager.GetString("IrrigationProgramView_DeactivateProgram", resourceCulture);
            }
        }

        public static string IrrigationProgramView_DeactivateProgramDetails {
            get {
                return ResourceManager.GetString("IrrigationProgramView_DeactivateProgramDetails", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_Alarms {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_Alarms", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_All {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_All", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_Finished {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_Finished", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_HasRemaining {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_HasRemaining", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_InProgram {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_InProgram", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_NotActive {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_NotActive", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_Stop {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_Stop", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_ToolTip", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_UnitDisabled {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_UnitDisabled", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_WaitForRelease {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_WaitForRelease", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_Waiting {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_Waiting", resourceCulture);
            }
        }

        public static string IrrigationProgramView_FilterOptions_Watering {
            get {
                return ResourceManager.GetString("IrrigationProgramView_FilterOptions_Watering", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateNow {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateNow", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateNowDebts {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateNowDebts", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateNowSelected {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateNowSelected", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateRemaining {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateRemaining", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateRemaining_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateRemaining_ToolTip", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateToday {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateToday", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateTodayDebts {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateTodayDebts", resourceCulture);
            }
        }

        public static string IrrigationProgramView_IrrigateTodaySelected {
            get {
                return ResourceManager.GetString("IrrigationProgramView_IrrigateTodaySelected", resourceCulture);
            }
        }

        public static string IrrigationProgramView_NoFilterOptionSelected {
            get {
                return ResourceManager.GetString("IrrigationProgramView_NoFilterOptionSelected", resourceCulture);
            }
        }

        public static string IrrigationProgramView_NoMainLine {
            get {
                return ResourceManager.GetString("IrrigationProgramView_NoMainLine", resourceCulture);
            }
        }

        public static string IrrigationProgramView_ResetAlarm {
            get {
                return ResourceManager.GetString("IrrigationProgramView_ResetAlarm", resourceCulture);
            }
        }

        public static string IrrigationProgramView_Resume {
            get {
                return ResourceManager.GetString("IrrigationProgramView_Resume", resourceCulture);
            }
        }

        public static string IrrigationProgramView_ResumeGroup {
            get {
                return ResourceManager.GetString("IrrigationProgramView_ResumeGroup", resourceCulture);
            }
        }

        public static string IrrigationProgramView_ResumeGroupDetails {
            get {
                return ResourceManager.GetString("IrrigationProgramView_ResumeGroupDetails", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SelectProgram {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SelectProgram", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SelectProgramsToIrrigate {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SelectProgramsToIrrigate", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SelectProgramsToIrrigateDebts {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SelectProgramsToIrrigateDebts", resourceCulture);
            }
        }

        public static string IrrigationProgramView_Suspend {
            get {
                return ResourceManager.GetString("IrrigationProgramView_Suspend", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SuspendGroup {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SuspendGroup", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SuspendGroupDetails {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SuspendGroupDetails", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SuspendResume {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SuspendResume", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SuspendUntil {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SuspendUntil", resourceCulture);
            }
        }

        public static string IrrigationProgramView_SuspenGroup {
            get {
                return ResourceManager.GetString("IrrigationProgramView_SuspenGroup", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Address {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Address", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Failure_ACFailure {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Failure_ACFailure", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Failure_BatteryLow {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Failure_BatteryLow", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Failure_CommFailure {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Failure_CommFailure", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Failure_DCFailure {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Failure_DCFailure", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Failure_OverCurrent {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Failure_OverCurrent", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Failure_VSOLNotValid {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Failure_VSOLNotValid", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_IsRouter {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_IsRouter", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_Link {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_Link", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_ModuleType {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_ModuleType", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_SiteID {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_SiteID", resourceCulture);
            }
        }

        public static string IRRInetMSlaveDef_StatusText {
            get {
                return ResourceManager.GetString("IRRInetMSlaveDef_StatusText", resourceCulture);
            }
        }

        public static string IRRInetMSlaveMdlc {
            get {
                return ResourceManager.GetString("IRRInetMSlaveMdlc", resourceCulture);
            }
        }

        public static string IRRInetMSlaveStatus_QuickInfo {
            get {
                return ResourceManager.GetString("IRRInetMSlaveStatus_QuickInfo", resourceCulture);
            }
        }

        public static string IsBurst {
            get {
                return ResourceManager.GetString("IsBurst", resourceCulture);
            }
        }

        public static string IsBurst_ToolTip {
            get {
                return ResourceManager.GetString("IsBurst_ToolTip", resourceCulture);
            }
        }

        public static string Items {
            get {
                return ResourceManager.GetString("Items", resourceCulture);
            }
        }

        public static string ItemsCountLabel {
            get {
                return ResourceManager.GetString("ItemsCountLabel", resourceCulture);
            }
        }

        public static string LanguageSelectionForm_Header {
            get {
                return ResourceManager.GetString("LanguageSelectionForm_Header", resourceCulture);
            }
        }

        public static string LastSample {
            get {
                return ResourceManager.GetString("LastSample", resourceCulture);
            }
        }

        public static string LastUpdate {
            get {
                return ResourceManager.GetString("LastUpdate", resourceCulture);
            }
        }

        public static string LastUpdate_Old {
            get {
                return ResourceManager.GetString("LastUpdate_Old", resourceCulture);
            }
        }

        public static string Latitude {
            get {
                return ResourceManager.GetString("Latitude", resourceCulture);
            }
        }

        public static string Leak {
            get {
                return ResourceManager.GetString("Leak", resourceCulture);
            }
        }

        public static string License_NotHaveWebSite {
            get {
                return ResourceManager.GetString("License_NotHaveWebSite", resourceCulture);
            }
        }

        public static string LicenseValidUntil {
            get {
                return ResourceManager.GetString("LicenseValidUntil", resourceCulture);
            }
        }

        public static string ListBoxFilter_Display {
            get {
                return ResourceManager.GetString("ListBoxFilter_Display", resourceCulture);
            }
        }

        public static string LocalModule {
            get {
                return ResourceManager.GetString("LocalModule", resourceCulture);
            }
        }

        public static string LocalModuleDef_ConcurrentlyOutputs {
            get {
                return ResourceManager.GetString("LocalModuleDef_ConcurrentlyOutputs", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_AIFailure {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_AIFailure", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_DIFailure {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_DIFailure", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_DOFailure {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_DOFailure", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_Failure {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_Failure", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_NoAck {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_NoAck", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_SC_40V_Fail {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_SC_40V_Fail", resourceCulture);
            }
        }

        public static string LocalModuleDef_Failure_SC_LineSenseFail {
            get {
                return ResourceManager.GetString("LocalModuleDef_Failure_SC_LineSenseFail", resourceCulture);
            }
        }

        public static string LocalModuleDef_LastUpdate {
            get {
                return ResourceManager.GetString("LocalModuleDef_LastUpdate", resourceCulture);
            }
        }

        public static string LocalModuleDef_ModuleFailure {
            get {
                return ResourceManager.GetString("LocalModuleDef_ModuleFailure", resourceCulture);
            }
        }

        public static string LocalModuleDef_ModuleType {
            get {
                return ResourceManager.GetString("LocalModuleDef_ModuleType", resourceCulture);
            }
        }

        public static string LocalModuleDef_NoModule {
            get {
                return ResourceManager.GetString("LocalModuleDef_NoModule", resourceCulture);
            }
        }

        public static string LocalModuleDef_Rack {
            get {
                return ResourceManager.GetString("LocalModuleDef_Rack", resourceCulture);
            }
        }

        public static string LocalModuleDef_Sample_ToolTip {
            get {
                return ResourceManager.GetString("LocalModuleDef_Sample_ToolTip", resourceCulture);
            }
        }

        public static string LocalModuleDef_Slot {
            get {
                return ResourceManager.GetString("LocalModuleDef_Slot", resourceCulture);
            }
        }

        public static string LocalModuleDef_Status_1_ToolTip {
            get {
                return ResourceManager.GetString("LocalModuleDef_Status_1_ToolTip", resourceCulture);
            }
        }

        public static string LocalModuleDef_Status_2_ToolTip {
            get {
                return ResourceManager.GetString("LocalModuleDef_Status_2_ToolTip", resourceCulture);
            }
        }

        public static string LocalModuleDef_StatusText {
            get {
                return ResourceManager.GetString("LocalModuleDef_StatusText", resourceCulture);
            }
        }

        public static string LocalModulesCount {
            get {
                return ResourceManager.GetString("LocalModulesCount", resourceCulture);
            }
        }

        public static string LocationUpdatedByGPS {
            get {
                return ResourceManager.GetString("LocationUpdatedByGPS", resourceCulture);
            }
        }

        public static string LockWorkstation_OnlyLoggedUserCanUnlock {
            get {
                return ResourceManager.GetString("LockWorkstation_OnlyLoggedUserCanUnlock", resourceCulture);
            }
        }

        public static string LogicalFlag {
            get {
                return ResourceManager.GetString("LogicalFlag", resourceCulture);
            }
        }

        public static string LogicFlag {
            get {
                return ResourceManager.GetString("LogicFlag", resourceCulture);
            }
        }

        public static string LogicFlagDef_AddLogicFlagVariable {
            get {
                return ResourceManager.GetString("LogicFlagDef_AddLogicFlagVariable", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition1Element {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition1Element", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition1Type {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition1Type", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition1Value {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition1Value", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition2Element {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition2Element", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition2Type {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition2Type", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition2Value {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition2Value", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition3Element {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition3Element", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition3Type {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition3Type", resourceCulture);
            }
        }

        public static string LogicFlagDef_Condition3Value {
            get {
                return ResourceManager.GetString("LogicFlagDef_Condition3Value", resourceCulture);
            }
        }

        public static string LogicFlagDef_EditLogicFlagVariable {
            get {
                return ResourceManager.GetString("LogicFlagDef_EditLogicFlagVariable", resourceCulture);
            }
        }

        public static string LogicFlagStatus_Closed {
            get {
                return ResourceManager.GetString("LogicFlagStatus_Closed", resourceCulture);
            }
        }

        public static string LogicFlagStatus_Opened {
            get {
                return ResourceManager.GetString("LogicFlagStatus_Opened", resourceCulture);
            }
        }

        public static string LogicFlagStatus_QuickInfo {
            get {
                return ResourceManager.GetString("LogicFlagStatus_QuickInfo", resourceCulture);
            }
        }

        public static string LoginViaWebHeader {
            get {
                return ResourceManager.GetString("LoginViaWebHeader", resourceCulture);
            }
        }

        public static string LogoutButton_ToolTip {
            get {
                return ResourceManager.GetString("LogoutButton_ToolTip", resourceCulture);
            }
        }

        public static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }

        public static string LowDayAcc {
            get {
                return ResourceManager.GetString("LowDayAcc", resourceCulture);
            }
        }

        public static string LowMonthAcc {
            get {
                return ResourceManager.GetString("LowMonthAcc", resourceCulture);
            }
        }

        public static string LowWeekAcc {
            get {
                return ResourceManager.GetString("LowWeekAcc", resourceCulture);
            }
        }

        public static string LowYearAcc {
            get {
                return ResourceManager.GetString("LowYearAcc", resourceCulture);
            }
        }

        public static string MailSentSuccessfuly {
            get {
                return ResourceManager.GetString("MailSentSuccessfuly", resourceCulture);
            }
        }

        public static string MainLine {
            get {
                return ResourceManager.GetString("MainLine", resourceCulture);
            }
        }

        public static string MainLine_QuickInfo {
            get {
                return ResourceManager.GetString("MainLine_QuickInfo", resourceCulture);
            }
        }

        public static string MainLineAlarms {
            get {
                return ResourceManager.GetString("MainLineAlarms", resourceCulture);
            }
        }

        public static string MainLineDef_Accumulation {
            get {
                return ResourceManager.GetString("MainLineDef_Accumulation", resourceCulture);
            }
        }

        public static string MainLineDef_AssetNumber {
            get {
                return ResourceManager.GetString("MainLineDef_AssetNumber", resourceCulture);
            }
        }

        public static string MainLineDef_BurstControl {
            get {
                return ResourceManager.GetString("MainLineDef_BurstControl", resourceCulture);
            }
        }

        public static string MainLineDef_BurstControl_ToolTip {
            get {
                return ResourceManager.GetString("MainLineDef_BurstControl_ToolTip", resourceCulture);
            }
        }

        public static string MainLineDef_CentralFertMainLineId {
            get {
                return ResourceManager.GetString("MainLineDef_CentralFertMainLineId", resourceCulture);
            }
        }

        public static string MainLineDef_DisplayAlarm {
            get {
                return ResourceManager.GetString("MainLineDef_DisplayAlarm", resourceCulture);
            }
        }

        public static string MainLineDef_DisplayStatus {
            get {
                return ResourceManager.GetString("MainLineDef_DisplayStatus", resourceCulture);
            }
        }

        public static string MainLineDef_ErrorQuantityBaseFilterProgramCannotAssignToTwoLines {
            get {
                return ResourceManager.GetString("MainLineDef_ErrorQuantityBaseFilterProgramCannotAssignToTwoLines", resourceCulture);
            }
        }

        public static string MainLineDef_ErrorQuantityBaseFilterProgramConnected {
            get {
                return ResourceManager.GetString("MainLineDef_ErrorQuantityBaseFilterProgramConnected", resourceCulture);
            }
        }

        public static string MainLineDef_ErrorQuantityBaseFilterProgramRequireMeter {
            get {
                return ResourceManager.GetString("MainLineDef_ErrorQuantityBaseFilterProgramRequireMeter", resourceCulture);
            }
        }

        public static string MainLineDef_FertFarmId {
            get {
                return ResourceManager.GetString("MainLineDef_FertFarmId", resourceCulture);
            }
        }

        public static string MainLineDef_FertFarmId_ToolTip {
            get {
                return ResourceManager.GetString("MainLineDef_FertFarmId_ToolTip", resourceCulture);
            }
        }

        public static string MainLineDef_FertFarmText {
            get {
                return ResourceManager.GetString("MainLineDef_FertFarmText", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
