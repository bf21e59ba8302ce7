namespace SYTAREX.Resources {
    public partial class IccDictionary {
        
        public static string IODef_Meter_IsAnalogInput {
            get {
                return ResourceManager.GetString("IODef_Meter_IsAnalogInput", resourceCulture);
            }
        }
        
        public static string IODef_Meter_IsAnalogInput_ToolTip {
            get {
                return ResourceManager.GetString("IODef_Meter_IsAnalogInput_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MaxDayAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MaxDayAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MaxMonthAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MaxMonthAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MaxWeekAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MaxWeekAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MaxYearAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MaxYearAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MinDayAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MinDayAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MinMonthAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MinMonthAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MinWeekAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MinWeekAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_MinYearAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_Meter_MinYearAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_Meter_ModuleId {
            get {
                return ResourceManager.GetString("IODef_Meter_ModuleId", resourceCulture);
            }
        }
        
        public static string IODef_Meter_ReportTable {
            get {
                return ResourceManager.GetString("IODef_Meter_ReportTable", resourceCulture);
            }
        }
        
        public static string IODef_Meter_ReportTable_ToolTip {
            get {
                return ResourceManager.GetString("IODef_Meter_ReportTable_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_Meter_ReportTableRow {
            get {
                return ResourceManager.GetString("IODef_Meter_ReportTableRow", resourceCulture);
            }
        }
        
        public static string IODef_Meter_ReportTableRow_ToolTip {
            get {
                return ResourceManager.GetString("IODef_Meter_ReportTableRow_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_Meter_TabAccAlarms {
            get {
                return ResourceManager.GetString("IODef_Meter_TabAccAlarms", resourceCulture);
            }
        }

        public static string IODef_Meter_ValueText {
            get {
                return ResourceManager.GetString("IODef_Meter_ValueText", resourceCulture);
            }
        }

        public static string IODef_Meters {
            get {
                return ResourceManager.GetString("IODef_Meters", resourceCulture);
            }
        }
        
        public static string IODef_ModuleNotValid {
            get {
                return ResourceManager.GetString("IODef_ModuleNotValid", resourceCulture);
            }
        }
        
        public static string IODef_NotValid {
            get {
                return ResourceManager.GetString("IODef_NotValid", resourceCulture);
            }
        }
        
        public static string IODef_OffStabilityTime {
            get {
                return ResourceManager.GetString("IODef_OffStabilityTime", resourceCulture);
            }
        }
        
        public static string IODef_OnStabiityTime {
            get {
                return ResourceManager.GetString("IODef_OnStabiityTime", resourceCulture);
            }
        }
        
        public static string IODef_PiccoloXR {
            get {
                return ResourceManager.GetString("IODef_PiccoloXR", resourceCulture);
            }
        }
        
        public static string IODef_RackSlotFormat {
            get {
                return ResourceManager.GetString("IODef_RackSlotFormat", resourceCulture);
            }
        }
        
        public static string IODef_Range_10to10V {
            get {
                return ResourceManager.GetString("IODef_Range_10to10V", resourceCulture);
            }
        }
        
        public static string IODef_Range_20to20mA {
            get {
                return ResourceManager.GetString("IODef_Range_20to20mA", resourceCulture);
            }
        }
        
        public static string IODef_Range_5to5V {
            get {
                return ResourceManager.GetString("IODef_Range_5to5V", resourceCulture);
            }
        }
        
        public static string IODef_Range0to10V {
            get {
                return ResourceManager.GetString("IODef_Range0to10V", resourceCulture);
            }
        }
        
        public static string IODef_Range0to20mA {
            get {
                return ResourceManager.GetString("IODef_Range0to20mA", resourceCulture);
            }
        }
        
        public static string IODef_Range0to5V {
            get {
                return ResourceManager.GetString("IODef_Range0to5V", resourceCulture);
            }
        }
        
        public static string IODef_Range1to5V {
            get {
                return ResourceManager.GetString("IODef_Range1to5V", resourceCulture);
            }
        }
        
        public static string IODef_Range4to20mA {
            get {
                return ResourceManager.GetString("IODef_Range4to20mA", resourceCulture);
            }
        }
        
        public static string IODef_RangeCustom {
            get {
                return ResourceManager.GetString("IODef_RangeCustom", resourceCulture);
            }
        }

        public static string IODef_RecordHistory {
            get {
                return ResourceManager.GetString("IODef_RecordHistory", resourceCulture);
            }
        }

        public static string IODef_RecordInFieldUnit {
            get {
                return ResourceManager.GetString("IODef_RecordInFieldUnit", resourceCulture);
            }
        }

        public static string IODef_RemoteModule {
            get {
                return ResourceManager.GetString("IODef_RemoteModule", resourceCulture);
            }
        }
        
        public static string IODef_SelectFieldUnit {
            get {
                return ResourceManager.GetString("IODef_SelectFieldUnit", resourceCulture);
            }
        }
        
        public static string IODef_SelectIOType {
            get {
                return ResourceManager.GetString("IODef_SelectIOType", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_Channel {
            get {
                return ResourceManager.GetString("IODef_Sensor_Channel", resourceCulture);
            }
        }

        public static string IODef_Sensor_FullId {
            get {
                return ResourceManager.GetString("IODef_Sensor_FullId", resourceCulture);
            }
        }

        public static string IODef_Sensor_IOType {
            get {
                return ResourceManager.GetString("IODef_Sensor_IOType", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_ModuleId {
            get {
                return ResourceManager.GetString("IODef_Sensor_ModuleId", resourceCulture);
            }
        }

        public static string IODef_Sensor_ReportTable {
            get {
                return ResourceManager.GetString("IODef_Sensor_ReportTable", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_ReportTable_ToolTip {
            get {
                return ResourceManager.GetString("IODef_Sensor_ReportTable_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_ReportTableRow {
            get {
                return ResourceManager.GetString("IODef_Sensor_ReportTableRow", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_ReportTableRow_ToolTip {
            get {
                return ResourceManager.GetString("IODef_Sensor_ReportTableRow_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_SensorType {
            get {
                return ResourceManager.GetString("IODef_Sensor_SensorType", resourceCulture);
            }
        }
        
        public static string IODef_Sensor_ValueText {
            get {
                return ResourceManager.GetString("IODef_Sensor_ValueText", resourceCulture);
            }
        }
        
        public static string IODef_Sensors {
            get {
                return ResourceManager.GetString("IODef_Sensors", resourceCulture);
            }
        }
        
        public static string IODef_SetFlagWhen {
            get {
                return ResourceManager.GetString("IODef_SetFlagWhen", resourceCulture);
            }
        }
        
        public static string IODef_SetPoints {
            get {
                return ResourceManager.GetString("IODef_SetPoints", resourceCulture);
            }
        }
        
        public static string IODef_SlotFormat {
            get {
                return ResourceManager.GetString("IODef_SlotFormat", resourceCulture);
            }
        }
        
        public static string IODef_StructureWillClear {
            get {
                return ResourceManager.GetString("IODef_StructureWillClear", resourceCulture);
            }
        }

        public static string IODef_UserTable {
            get {
                return ResourceManager.GetString("IODef_UserTable", resourceCulture);
            }
        }

        public static string IODef_UserTableColumn {
            get {
                return ResourceManager.GetString("IODef_UserTableColumn", resourceCulture);
            }
        }

        public static string IODef_UserTableRow {
            get {
                return ResourceManager.GetString("IODef_UserTableRow", resourceCulture);
            }
        }

        public static string IODef_VirtualAI {
            get {
                return ResourceManager.GetString("IODef_VirtualAI", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_AddAnalogInputs {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_AddAnalogInputs", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_FullId {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_FullId", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_SampleDelay {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_SampleDelay", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_SamplesDelay {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_SamplesDelay", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_SensorType {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_SensorType", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_SubtractAnalogInputs {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_SubtractAnalogInputs", resourceCulture);
            }
        }
        
        public static string IODef_VirtualAI_TabStructure {
            get {
                return ResourceManager.GetString("IODef_VirtualAI_TabStructure", resourceCulture);
            }
        }

        public static string IODef_VirtualMeter_Acc_Quantity {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_Acc_Quantity", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_AccDay_Quantity {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_AccDay_Quantity", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_AccMonth_Quantity {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_AccMonth_Quantity", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_AccWeek_Quantity {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_AccWeek_Quantity", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_AccYear_Quantity {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_AccYear_Quantity", resourceCulture);
            }
        }

        public static string IODef_VirtualMeter_FullId {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_FullId", resourceCulture);
            }
        }

        public static string IODef_VirtualMeter_IncludeInSum {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_IncludeInSum", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_IncludeInSum_ToolTip {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_IncludeInSum_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_InletMeters {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_InletMeters", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MaxDayAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MaxDayAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MaxMonthAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MaxMonthAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MaxWeekAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MaxWeekAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MaxYearAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MaxYearAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MinDayAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MinDayAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MinMonthAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MinMonthAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MinWeekAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MinWeekAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_MinYearAlarmLevel {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_MinYearAlarmLevel", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_OutletMeters {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_OutletMeters", resourceCulture);
            }
        }

        public static string IODef_VirtualMeter_PulseUnitType {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_PulseUnitType", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_ReportTable {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_ReportTable", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_ReportTable_ToolTip {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_ReportTable_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_ReportTableRow {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_ReportTableRow", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_ReportTableRow_ToolTip {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_ReportTableRow_ToolTip", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_TabAccAlarms {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_TabAccAlarms", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_TabStructure {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_TabStructure", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeter_ValueText {
            get {
                return ResourceManager.GetString("IODef_VirtualMeter_ValueText", resourceCulture);
            }
        }
        
        public static string IODef_VirtualMeters {
            get {
                return ResourceManager.GetString("IODef_VirtualMeters", resourceCulture);
            }
        }
        
        public static string IODef_WhenReachSetPoint {
            get {
                return ResourceManager.GetString("IODef_WhenReachSetPoint", resourceCulture);
            }
        }
        
        public static string IODef_WhenTimeChangeBy {
            get {
                return ResourceManager.GetString("IODef_WhenTimeChangeBy", resourceCulture);
            }
        }
        
        public static string IODef_WhenValueChangeBy {
            get {
                return ResourceManager.GetString("IODef_WhenValueChangeBy", resourceCulture);
            }
        }

        public static string IOStatus_CommStatus {
            get {
                return ResourceManager.GetString("IOStatus_CommStatus", resourceCulture);
            }
        }

        public static string IOStatus_HWStatus {
            get {
                return ResourceManager.GetString("IOStatus_HWStatus", resourceCulture);
            }
        }

        public static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }

        public static string IrrigateDebt_MustSelectProgramAndQuantities {
            get {
                return ResourceManager.GetString("IrrigateDebt_MustSelectProgramAndQuantities", resourceCulture);
            }
        }

        public static string IrrigateNowAllGroupsNoGroupToIrrigate {
            get {
                return ResourceManager.GetString("IrrigateNowAllGroupsNoGroupToIrrigate", resourceCulture);
            }
        }

        public static string IrrigateNowAllProgramsQuestion {
            get {
                return ResourceManager.GetString("IrrigateNowAllProgramsQuestion", resourceCulture);
            }
        }

        public static string IrrigateTodayAllGroupsNoGroupToIrrigate {
            get {
                return ResourceManager.GetString("IrrigateTodayAllGroupsNoGroupToIrrigate", resourceCulture);
            }
        }
        
        public static string IrrigateTodayAllProgramsQuestion {
            get {
                return ResourceManager.GetString("IrrigateTodayAllProgramsQuestion", resourceCulture);
            }
        }

        public static string IrrigationGroup {
            get {
                return ResourceManager.GetString("IrrigationGroup", resourceCulture);
            }
        }
        
        public static string IrrigationGroup_InvalidTime {
            get {
                return ResourceManager.GetString("IrrigationGroup_InvalidTime", resourceCulture);
            }
        }
        
        public static string IrrigationGroup_ResumeTimeValue {
            get {
                return ResourceManager.GetString("IrrigationGroup_ResumeTimeValue", resourceCulture);
            }
        }
        
        public static string IrrigationGroupDef_DayInterval {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_DayInterval", resourceCulture);
            }
        }

        public static string IrrigationGroupDef_DaysOfWeek {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_DaysOfWeek", resourceCulture);
            }
        }
        
        public static string IrrigationGroupDef_FreqDays {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_FreqDays", resourceCulture);
            }
        }

        public static string IrrigationGroupDef_FreqEvery {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_FreqEvery", resourceCulture);
            }
        }

        public static string IrrigationGroupDef_IgnoreOnCommFail {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_IgnoreOnCommFail", resourceCulture);
            }
        }
        
        public static string IrrigationGroupDef_IntervalTypeEndStart {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_IntervalTypeEndStart", resourceCulture);
            }
        }
        
        public static string IrrigationGroupDef_IntervalTypeStartStart {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_IntervalTypeStartStart", resourceCulture);
            }
        }

        public static string IrrigationGroupDef_IsIndividualFreq {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_IsIndividualFreq", resourceCulture);
            }
        }
        
        public static string IrrigationGroupDef_StopOnCommFail {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_StopOnCommFail", resourceCulture);
            }
        }
        
        public static string IrrigationGroupDef_WaitOnCommFail {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_WaitOnCommFail", resourceCulture);
            }
        }

        public static string IrrigationGroupDef_Week1 {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_Week1", resourceCulture);
            }
        }

        public static string IrrigationGroupDef_Week2 {
            get {
                return ResourceManager.GetString("IrrigationGroupDef_Week2", resourceCulture);
            }
        }

        public static string IrrigationGroupHoldUntil {
            get {
                return ResourceManager.GetString("IrrigationGroupHoldUntil", resourceCulture);
            }
        }
        
        public static string IrrigationGroupStatus {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus", resourceCulture);
            }
        }

        public static string IrrigationGroupStatus_Finished {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus_Finished", resourceCulture);
            }
        }
        
        public static string IrrigationGroupStatus_InProgram {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus_InProgram", resourceCulture);
            }
        }
        
        public static string IrrigationGroupStatus_Stopped {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus_Stopped", resourceCulture);
            }
        }

        public static string IrrigationGroupStatus_WaitForRelease {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus_WaitForRelease", resourceCulture);
            }
        }
        
        public static string IrrigationGroupStatus_Waiting {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus_Waiting", resourceCulture);
            }
        }
        
        public static string IrrigationGroupStatus_Watering {
            get {
                return ResourceManager.GetString("IrrigationGroupStatus_Watering", resourceCulture);
            }
        }

        public static string IrrigationProgram {
            get {
                return ResourceManager.GetString("IrrigationProgram", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_CycleNumber {
            get {
                return ResourceManager.GetString("IrrigationProgram_CycleNumber", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_Definition {
            get {
                return ResourceManager.GetString("IrrigationProgram_Definition", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_DoUpdateProgramsDetails {
            get {
                return ResourceManager.GetString("IrrigationProgram_DoUpdateProgramsDetails", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_NoExpectedFlow_CannotCalculateDuration {
            get {
                return ResourceManager.GetString("IrrigationProgram_NoExpectedFlow_CannotCalculateDuration", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_NoProgramToUpdate {
            get {
                return ResourceManager.GetString("IrrigationProgram_NoProgramToUpdate", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_NotActiveToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgram_NotActiveToolTip", resourceCulture);
            }
        }

        public static string IrrigationProgram_NotIrrigateWarning_AfterStopTime {
            get {
                return ResourceManager.GetString("IrrigationProgram_NotIrrigateWarning_AfterStopTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_QuickInfo {
            get {
                return ResourceManager.GetString("IrrigationProgram_QuickInfo", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_SuspendToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgram_SuspendToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_UpdateProgramsFail {
            get {
                return ResourceManager.GetString("IrrigationProgram_UpdateProgramsFail", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_UpdateProgramsSuccessful {
            get {
                return ResourceManager.GetString("IrrigationProgram_UpdateProgramsSuccessful", resourceCulture);
            }
        }
        
        public static string IrrigationProgram_WaterQuantity {
            get {
                return ResourceManager.GetString("IrrigationProgram_WaterQuantity", resourceCulture);
            }
        }
        
        public static string IrrigationProgramActualWaterInfoNotAvailable {
            get {
                return ResourceManager.GetString("IrrigationProgramActualWaterInfoNotAvailable", resourceCulture);
            }
        }
        
        public static string IrrigationProgramAlarm {
            get {
                return ResourceManager.GetString("IrrigationProgramAlarm", resourceCulture);
            }
        }
        
        public static string IrrigationProgramAlarms {
            get {
                return ResourceManager.GetString("IrrigationProgramAlarms", resourceCulture);
            }
        }

        public static string IrrigationProgramCalc_CropTypeUserFactor {
            get {
                return ResourceManager.GetString("IrrigationProgramCalc_CropTypeUserFactor", resourceCulture);
            }
        }

        public static string IrrigationProgramCalc_ETFactor {
            get {
                return ResourceManager.GetString("IrrigationProgramCalc_ETFactor", resourceCulture);
            }
        }

        public static string IrrigationProgramCalc_OpDomainFactor {
            get {
                return ResourceManager.GetString("IrrigationProgramCalc_OpDomainFactor", resourceCulture);
            }
        }

        public static string IrrigationProgramControlTypeWarn_MustSelectCropType {
            get {
                return ResourceManager.GetString("IrrigationProgramControlTypeWarn_MustSelectCropType", resourceCulture);
            }
        }
        
        public static string IrrigationProgramControlTypeWarn_MustSelectCropTypeAndOpDomain {
            get {
                return ResourceManager.GetString("IrrigationProgramControlTypeWarn_MustSelectCropTypeAndOpDomain", resourceCulture);
            }
        }
        
        public static string IrrigationProgramControlTypeWarn_MustSelectCropTypeAndOrOpDomain {
            get {
                return ResourceManager.GetString("IrrigationProgramControlTypeWarn_MustSelectCropTypeAndOrOpDomain", resourceCulture);
            }
        }
        
        public static string IrrigationProgramControlTypeWarn_NotAllProgramsInThisControlType {
            get {
                return ResourceManager.GetString("IrrigationProgramControlTypeWarn_NotAllProgramsInThisControlType", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_AccessId {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_AccessId", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_AccET {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_AccET", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_AccET_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_AccET_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Active {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Active", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualFactor {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualFactor", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualFlow", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualWater_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualWater_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualWaterDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualWaterDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualWaterDuration {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualWaterDuration", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ActualWaterVolume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ActualWaterVolume", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_BaseQuantity {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_BaseQuantity", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_BaseWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_BaseWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_BaseWaterDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_BaseWaterDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_BaseWaterDuration {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_BaseWaterDuration", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_BaseWaterVolume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_BaseWaterVolume", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_BasisChangedToTimeDueMainLineChange {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_BasisChangedToTimeDueMainLineChange", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_CalcRemainWaterDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_CalcRemainWaterDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_CalcRemainWaterDuration {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_CalcRemainWaterDuration", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_CalcRemainWaterVolume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_CalcRemainWaterVolume", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_CannotActivateOutputAsWaitCondition {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_CannotActivateOutputAsWaitCondition", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ChooseEntityType {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ChooseEntityType", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ChooseProgramToDropThisProgramAfter {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ChooseProgramToDropThisProgramAfter", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ControlType {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ControlType", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ControlType_Automatic {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ControlType_Automatic", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ControlType_DailyDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ControlType_DailyDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ControlType_Manual {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ControlType_Manual", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ControlType_OutsideDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ControlType_OutsideDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ControlType_SemiAutomatic {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ControlType_SemiAutomatic", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_DebtWaterDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_DebtWaterDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_DebtWaterDuration {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_DebtWaterDuration", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_DebtWaterVolume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_DebtWaterVolume", resourceCulture);
            }
        }
    }
}
