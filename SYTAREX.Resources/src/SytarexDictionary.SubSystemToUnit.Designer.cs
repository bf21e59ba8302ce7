namespace SYTAREX.Resources {
    public partial class SytarexDictionary {
        
        public static string SubSystem_IrrigationProgramNotActive {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramNotActive", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramStop {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramStop", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramTotal {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramUnitDisabled {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramUnitDisabled", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramWaiting {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramWaiting", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramWaitToRelease {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramWaitToRelease", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramWatering {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramWatering", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesAlarms {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesAlarms", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesFailures {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesFailures", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesHWComm {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesHWComm", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesRun {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesRun", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesStop {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesStop", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesTotal {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesWithManualOpen {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesWithManualOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_MainLinesWithProgramOpen {
            get {
                return ResourceManager.GetString("SubSystem_MainLinesWithProgramOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_MonthAcc {
            get {
                return ResourceManager.GetString("SubSystem_MonthAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_MonthFertAcc {
            get {
                return ResourceManager.GetString("SubSystem_MonthFertAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_MSlavesTotal {
            get {
                return ResourceManager.GetString("SubSystem_MSlavesTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_MsTotal {
            get {
                return ResourceManager.GetString("SubSystem_MsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_PIUsTotal {
            get {
                return ResourceManager.GetString("SubSystem_PIUsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_SCCommsTotal {
            get {
                return ResourceManager.GetString("SubSystem_SCCommsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_ScorpiosTotal {
            get {
                return ResourceManager.GetString("SubSystem_ScorpiosTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_SrcDecAdaptersTotal {
            get {
                return ResourceManager.GetString("SubSystem_SrcDecAdaptersTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_SrcDecsTotal {
            get {
                return ResourceManager.GetString("SubSystem_SrcDecsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_TodayAcc {
            get {
                return ResourceManager.GetString("SubSystem_TodayAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_TodayFertAcc {
            get {
                return ResourceManager.GetString("SubSystem_TodayFertAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_ValvesClosed {
            get {
                return ResourceManager.GetString("SubSystem_ValvesClosed", resourceCulture);
            }
        }
        
        public static string SubSystem_ValvesCommFail {
            get {
                return ResourceManager.GetString("SubSystem_ValvesCommFail", resourceCulture);
            }
        }
        
        public static string SubSystem_ValvesHWFail {
            get {
                return ResourceManager.GetString("SubSystem_ValvesHWFail", resourceCulture);
            }
        }
        
        public static string SubSystem_ValvesManualOpen {
            get {
                return ResourceManager.GetString("SubSystem_ValvesManualOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_ValvesProgramOpen {
            get {
                return ResourceManager.GetString("SubSystem_ValvesProgramOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_ValvesTotal {
            get {
                return ResourceManager.GetString("SubSystem_ValvesTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_WeekAcc {
            get {
                return ResourceManager.GetString("SubSystem_WeekAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_WeekFertAcc {
            get {
                return ResourceManager.GetString("SubSystem_WeekFertAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_XLsTotal {
            get {
                return ResourceManager.GetString("SubSystem_XLsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_XMsTotal {
            get {
                return ResourceManager.GetString("SubSystem_XMsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_XRsTotal {
            get {
                return ResourceManager.GetString("SubSystem_XRsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_YearAcc {
            get {
                return ResourceManager.GetString("SubSystem_YearAcc", resourceCulture);
            }
        }
        
        public static string SubSystem_YearFertAcc {
            get {
                return ResourceManager.GetString("SubSystem_YearFertAcc", resourceCulture);
            }
        }
        
        public static string SubSystemSummary_EditSettings_Header {
            get {
                return ResourceManager.GetString("SubSystemSummary_EditSettings_Header", resourceCulture);
            }
        }
        
        public static string SubSystemSummaryDef_ToolBar_EditSettings_ToolTip {
            get {
                return ResourceManager.GetString("SubSystemSummaryDef_ToolBar_EditSettings_ToolTip", resourceCulture);
            }
        }
        
        public static string SuccessfullyDone {
            get {
                return ResourceManager.GetString("SuccessfullyDone", resourceCulture);
            }
        }
        
        public static string SuspendCalculation {
            get {
                return ResourceManager.GetString("SuspendCalculation", resourceCulture);
            }
        }
        
        public static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }
        
        public static string SystemType_Agriculture {
            get {
                return ResourceManager.GetString("SystemType_Agriculture", resourceCulture);
            }
        }
        
        public static string SystemType_MunicipalIrrigation {
            get {
                return ResourceManager.GetString("SystemType_MunicipalIrrigation", resourceCulture);
            }
        }
        
        public static string SystemType_WaterSourceribution {
            get {
                return ResourceManager.GetString("SystemType_WaterSourceribution", resourceCulture);
            }
        }
        
        public static string systemType_WaterSupply {
            get {
                return ResourceManager.GetString("systemType_WaterSupply", resourceCulture);
            }
        }
        
        public static string TabAccumulation {
            get {
                return ResourceManager.GetString("TabAccumulation", resourceCulture);
            }
        }
        
        public static string TabAuthorization {
            get {
                return ResourceManager.GetString("TabAuthorization", resourceCulture);
            }
        }
        
        public static string TabControlNextButton_ToolTip {
            get {
                return ResourceManager.GetString("TabControlNextButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TabControlPreviewButton_ToolTip {
            get {
                return ResourceManager.GetString("TabControlPreviewButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TabControlPreviousButton_ToolTip {
            get {
                return ResourceManager.GetString("TabControlPreviousButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TabCurrent {
            get {
                return ResourceManager.GetString("TabCurrent", resourceCulture);
            }
        }
        
        public static string TabDataLogger {
            get {
                return ResourceManager.GetString("TabDataLogger", resourceCulture);
            }
        }
        
        public static string TabDiag {
            get {
                return ResourceManager.GetString("TabDiag", resourceCulture);
            }
        }
        
        public static string TabExtraData {
            get {
                return ResourceManager.GetString("TabExtraData", resourceCulture);
            }
        }
        
        public static string TabGeneral {
            get {
                return ResourceManager.GetString("TabGeneral", resourceCulture);
            }
        }
        
        public static string TabInstallation {
            get {
                return ResourceManager.GetString("TabInstallation", resourceCulture);
            }
        }
        
        public static string TabIrrigation {
            get {
                return ResourceManager.GetString("TabIrrigation", resourceCulture);
            }
        }
        
        public static string TabMap {
            get {
                return ResourceManager.GetString("TabMap", resourceCulture);
            }
        }
        
        public static string TabMessages {
            get {
                return ResourceManager.GetString("TabMessages", resourceCulture);
            }
        }
        
        public static string TabMoreInfo {
            get {
                return ResourceManager.GetString("TabMoreInfo", resourceCulture);
            }
        }
        
        public static string TabPhysicalConnection {
            get {
                return ResourceManager.GetString("TabPhysicalConnection", resourceCulture);
            }
        }
        
        public static string TabProgramsView {
            get {
                return ResourceManager.GetString("TabProgramsView", resourceCulture);
            }
        }
        
        public static string TabScaling {
            get {
                return ResourceManager.GetString("TabScaling", resourceCulture);
            }
        }
        
        public static string TabStatus {
            get {
                return ResourceManager.GetString("TabStatus", resourceCulture);
            }
        }
        
        public static string TabTestValves {
            get {
                return ResourceManager.GetString("TabTestValves", resourceCulture);
            }
        }
        
        public static string Temperature {
            get {
                return ResourceManager.GetString("Temperature", resourceCulture);
            }
        }
        
        public static string Terminal_ProjectReady {
            get {
                return ResourceManager.GetString("Terminal_ProjectReady", resourceCulture);
            }
        }
        
        public static string TerminalCannotStartWhenServiceRunning {
            get {
                return ResourceManager.GetString("TerminalCannotStartWhenServiceRunning", resourceCulture);
            }
        }
        
        public static string TerminalCannotStartWhenServiceRunningStopServiceQuestion {
            get {
                return ResourceManager.GetString("TerminalCannotStartWhenServiceRunningStopServiceQuestion", resourceCulture);
            }
        }
        
        public static string TestValves_Finished {
            get {
                return ResourceManager.GetString("TestValves_Finished", resourceCulture);
            }
        }
        
        public static string TestValves_NextValve {
            get {
                return ResourceManager.GetString("TestValves_NextValve", resourceCulture);
            }
        }
        
        public static string TestValves_PreviousValve {
            get {
                return ResourceManager.GetString("TestValves_PreviousValve", resourceCulture);
            }
        }
        
        public static string TestValves_StartTest {
            get {
                return ResourceManager.GetString("TestValves_StartTest", resourceCulture);
            }
        }
        
        public static string TestValves_Stopped {
            get {
                return ResourceManager.GetString("TestValves_Stopped", resourceCulture);
            }
        }
        
        public static string TestValves_StopTest {
            get {
                return ResourceManager.GetString("TestValves_StopTest", resourceCulture);
            }
        }
        
        public static string ThereAreUnsavedTabsPleaseSaveOrRevert {
            get {
                return ResourceManager.GetString("ThereAreUnsavedTabsPleaseSaveOrRevert", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string Times_Hours {
            get {
                return ResourceManager.GetString("Times_Hours", resourceCulture);
            }
        }
        
        public static string Times_HoursShort {
            get {
                return ResourceManager.GetString("Times_HoursShort", resourceCulture);
            }
        }
        
        public static string Times_Minutes {
            get {
                return ResourceManager.GetString("Times_Minutes", resourceCulture);
            }
        }
        
        public static string Times_MinutesShort {
            get {
                return ResourceManager.GetString("Times_MinutesShort", resourceCulture);
            }
        }
        
        public static string Times_mSec {
            get {
                return ResourceManager.GetString("Times_mSec", resourceCulture);
            }
        }
        
        public static string Times_Seconds {
            get {
                return ResourceManager.GetString("Times_Seconds", resourceCulture);
            }
        }
        
        public static string Times_SecondShort {
            get {
                return ResourceManager.GetString("Times_SecondShort", resourceCulture);
            }
        }
        
        public static string TimingReport_DistributionList {
            get {
                return ResourceManager.GetString("TimingReport_DistributionList", resourceCulture);
            }
        }
        
        public static string TimingReport_GenerateReportAt {
            get {
                return ResourceManager.GetString("TimingReport_GenerateReportAt", resourceCulture);
            }
        }
        
        public static string TimingReport_MonthlyReportingDays {
            get {
                return ResourceManager.GetString("TimingReport_MonthlyReportingDays", resourceCulture);
            }
        }
        
        public static string TimingReport_UsersAssignment {
            get {
                return ResourceManager.GetString("TimingReport_UsersAssignment", resourceCulture);
            }
        }
        
        public static string TimingReport_WeeklyReportingDays {
            get {
                return ResourceManager.GetString("TimingReport_WeeklyReportingDays", resourceCulture);
            }
        }
        
        public static string TimingReportView_DistributionList {
            get {
                return ResourceManager.GetString("TimingReportView_DistributionList", resourceCulture);
            }
        }
        
        public static string TimingReportView_GenerateReportAt {
            get {
                return ResourceManager.GetString("TimingReportView_GenerateReportAt", resourceCulture);
            }
        }
        
        public static string TimingReportView_MonthlyReportDays {
            get {
                return ResourceManager.GetString("TimingReportView_MonthlyReportDays", resourceCulture);
            }
        }
        
        public static string TimingReportView_WeeklyReportDays {
            get {
                return ResourceManager.GetString("TimingReportView_WeeklyReportDays", resourceCulture);
            }
        }
        
        public static string ToggleCheck_ToolTip {
            get {
                return ResourceManager.GetString("ToggleCheck_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Add_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Add_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_ApplicationDay_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_ApplicationDay_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Copy_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Copy_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_CopyApiPasswordToClipboard_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_CopyApiPasswordToClipboard_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Cut_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Cut_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Delete_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Delete_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_EditSettings_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_EditSettings_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_GenerateApiPassword_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_GenerateApiPassword_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_IrrigateNow {
            get {
                return ResourceManager.GetString("ToolBar_IrrigateNow", resourceCulture);
            }
        }
        
        public static string ToolBar_IrrigateNow_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_IrrigateNow_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_IrrigateToday {
            get {
                return ResourceManager.GetString("ToolBar_IrrigateToday", resourceCulture);
            }
        }
        
        public static string ToolBar_IrrigateToday_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_IrrigateToday_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_MoveInListButton_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_MoveInListButton_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_MoveMainLineButton_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_MoveMainLineButton_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Paste_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Paste_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Refresh {
            get {
                return ResourceManager.GetString("ToolBar_Refresh", resourceCulture);
            }
        }
        
        public static string ToolBar_ResetPassword_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_ResetPassword_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Revert_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Revert_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Run_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Run_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Sample {
            get {
                return ResourceManager.GetString("ToolBar_Sample", resourceCulture);
            }
        }
        
        public static string ToolBar_Save_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Save_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_SendTwoFactorData_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_SendTwoFactorData_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_SendUserWebInfo_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_SendUserWebInfo_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_Stop_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_Stop_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_StopIrrigation {
            get {
                return ResourceManager.GetString("ToolBar_StopIrrigation", resourceCulture);
            }
        }
        
        public static string ToolBar_StopIrrigation_ToolTip {
            get {
                return ResourceManager.GetString("ToolBar_StopIrrigation_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolBar_UpdatePrograms {
            get {
                return ResourceManager.GetString("ToolBar_UpdatePrograms", resourceCulture);
            }
        }
        
        public static string TurnOff {
            get {
                return ResourceManager.GetString("TurnOff", resourceCulture);
            }
        }
        
        public static string TurnOn {
            get {
                return ResourceManager.GetString("TurnOn", resourceCulture);
            }
        }
        
        public static string TW_Current {
            get {
                return ResourceManager.GetString("TW_Current", resourceCulture);
            }
        }
        
        public static string TW_Voltage {
            get {
                return ResourceManager.GetString("TW_Voltage", resourceCulture);
            }
        }
        
        public static string TwoWire_Failure {
            get {
                return ResourceManager.GetString("TwoWire_Failure", resourceCulture);
            }
        }
        
        public static string UncheckAll {
            get {
                return ResourceManager.GetString("UncheckAll", resourceCulture);
            }
        }
        
        public static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_1 {
            get {
                return ResourceManager.GetString("Unit_Abbr_1", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_10 {
            get {
                return ResourceManager.GetString("Unit_Abbr_10", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_100 {
            get {
                return ResourceManager.GetString("Unit_Abbr_100", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_1005 {
            get {
                return ResourceManager.GetString("Unit_Abbr_1005", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_1006 {
            get {
                return ResourceManager.GetString("Unit_Abbr_1006", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_1007 {
            get {
                return ResourceManager.GetString("Unit_Abbr_1007", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_101 {
            get {
                return ResourceManager.GetString("Unit_Abbr_101", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_102 {
            get {
                return ResourceManager.GetString("Unit_Abbr_102", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_103 {
            get {
                return ResourceManager.GetString("Unit_Abbr_103", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_104 {
            get {
                return ResourceManager.GetString("Unit_Abbr_104", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_105 {
            get {
                return ResourceManager.GetString("Unit_Abbr_105", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_106 {
            get {
                return ResourceManager.GetString("Unit_Abbr_106", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_107 {
            get {
                return ResourceManager.GetString("Unit_Abbr_107", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_108 {
            get {
                return ResourceManager.GetString("Unit_Abbr_108", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_109 {
            get {
                return ResourceManager.GetString("Unit_Abbr_109", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_11 {
            get {
                return ResourceManager.GetString("Unit_Abbr_11", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_110 {
            get {
                return ResourceManager.GetString("Unit_Abbr_110", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_12 {
            get {
                return ResourceManager.GetString("Unit_Abbr_12", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_13 {
            get {
                return ResourceManager.GetString("Unit_Abbr_13", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_14 {
            get {
                return ResourceManager.GetString("Unit_Abbr_14", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_15 {
            get {
                return ResourceManager.GetString("Unit_Abbr_15", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_150 {
            get {
                return ResourceManager.GetString("Unit_Abbr_150", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_151 {
            get {
                return ResourceManager.GetString("Unit_Abbr_151", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_152 {
            get {
                return ResourceManager.GetString("Unit_Abbr_152", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_153 {
            get {
                return ResourceManager.GetString("Unit_Abbr_153", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_154 {
            get {
                return ResourceManager.GetString("Unit_Abbr_154", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_155 {
            get {
                return ResourceManager.GetString("Unit_Abbr_155", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_156 {
            get {
                return ResourceManager.GetString("Unit_Abbr_156", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_157 {
            get {
                return ResourceManager.GetString("Unit_Abbr_157", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_16 {
            get {
                return ResourceManager.GetString("Unit_Abbr_16", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_17 {
            get {
                return ResourceManager.GetString("Unit_Abbr_17", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_18 {
            get {
                return ResourceManager.GetString("Unit_Abbr_18", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_19 {
            get {
                return ResourceManager.GetString("Unit_Abbr_19", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_2 {
            get {
                return ResourceManager.GetString("Unit_Abbr_2", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_20 {
            get {
                return ResourceManager.GetString("Unit_Abbr_20", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_200 {
            get {
                return ResourceManager.GetString("Unit_Abbr_200", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_201 {
            get {
                return ResourceManager.GetString("Unit_Abbr_201", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_202 {
            get {
                return ResourceManager.GetString("Unit_Abbr_202", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_203 {
            get {
                return ResourceManager.GetString("Unit_Abbr_203", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_204 {
            get {
                return ResourceManager.GetString("Unit_Abbr_204", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_205 {
            get {
                return ResourceManager.GetString("Unit_Abbr_205", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_206 {
            get {
                return ResourceManager.GetString("Unit_Abbr_206", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_207 {
            get {
                return ResourceManager.GetString("Unit_Abbr_207", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_208 {
            get {
                return ResourceManager.GetString("Unit_Abbr_208", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_21 {
            get {
                return ResourceManager.GetString("Unit_Abbr_21", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_250 {
            get {
                return ResourceManager.GetString("Unit_Abbr_250", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_251 {
            get {
                return ResourceManager.GetString("Unit_Abbr_251", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_252 {
            get {
                return ResourceManager.GetString("Unit_Abbr_252", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_253 {
            get {
                return ResourceManager.GetString("Unit_Abbr_253", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_254 {
            get {
                return ResourceManager.GetString("Unit_Abbr_254", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_255 {
            get {
                return ResourceManager.GetString("Unit_Abbr_255", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_256 {
            get {
                return ResourceManager.GetString("Unit_Abbr_256", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_257 {
            get {
                return ResourceManager.GetString("Unit_Abbr_257", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_258 {
            get {
                return ResourceManager.GetString("Unit_Abbr_258", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_259 {
            get {
                return ResourceManager.GetString("Unit_Abbr_259", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_260 {
            get {
                return ResourceManager.GetString("Unit_Abbr_260", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_3 {
            get {
                return ResourceManager.GetString("Unit_Abbr_3", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_300 {
            get {
                return ResourceManager.GetString("Unit_Abbr_300", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_301 {
            get {
                return ResourceManager.GetString("Unit_Abbr_301", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_302 {
            get {
                return ResourceManager.GetString("Unit_Abbr_302", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_350 {
            get {
                return ResourceManager.GetString("Unit_Abbr_350", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_4 {
            get {
                return ResourceManager.GetString("Unit_Abbr_4", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_400 {
            get {
                return ResourceManager.GetString("Unit_Abbr_400", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_401 {
            get {
                return ResourceManager.GetString("Unit_Abbr_401", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_402 {
            get {
                return ResourceManager.GetString("Unit_Abbr_402", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_403 {
            get {
                return ResourceManager.GetString("Unit_Abbr_403", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_404 {
            get {
                return ResourceManager.GetString("Unit_Abbr_404", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_405 {
            get {
                return ResourceManager.GetString("Unit_Abbr_405", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_406 {
            get {
                return ResourceManager.GetString("Unit_Abbr_406", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_407 {
            get {
                return ResourceManager.GetString("Unit_Abbr_407", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_41 {
            get {
                return ResourceManager.GetString("Unit_Abbr_41", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_42 {
            get {
                return ResourceManager.GetString("Unit_Abbr_42", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_43 {
            get {
                return ResourceManager.GetString("Unit_Abbr_43", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_44 {
            get {
                return ResourceManager.GetString("Unit_Abbr_44", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_45 {
            get {
                return ResourceManager.GetString("Unit_Abbr_45", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_450 {
            get {
                return ResourceManager.GetString("Unit_Abbr_450", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_46 {
            get {
                return ResourceManager.GetString("Unit_Abbr_46", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_5 {
            get {
                return ResourceManager.GetString("Unit_Abbr_5", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_50 {
            get {
                return ResourceManager.GetString("Unit_Abbr_50", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_500 {
            get {
                return ResourceManager.GetString("Unit_Abbr_500", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_501 {
            get {
                return ResourceManager.GetString("Unit_Abbr_501", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_51 {
            get {
                return ResourceManager.GetString("Unit_Abbr_51", resourceCulture);
            }
        }
    }
}
