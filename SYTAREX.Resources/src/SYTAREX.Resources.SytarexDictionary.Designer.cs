namespace SYTAREX.Resources {
    public partial class SytarexDictionary {
        
        public static string IrrigationProgramDef_DeleteWaterValvesDueMainLineChange {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_DeleteWaterValvesDueMainLineChange", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Description {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Description", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_EditProgramOrder {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_EditProgramOrder", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ExpectedEndOfIrrigation {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ExpectedEndOfIrrigation", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ExpectedFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ExpectedFlow", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Extra1_FieldUnitId_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Extra1_FieldUnitId_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Extra1_MainLineId_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Extra1_MainLineId_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Extra2_FieldUnitId_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Extra2_FieldUnitId_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Absolute {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Absolute", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Basis {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Basis", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Calc {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Calc", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Fert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Fert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertDebt {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertDebt", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertMoreInfo_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertMoreInfo_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertPerArea {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertPerArea", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertPerAreaCalc {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertPerAreaCalc", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertPumps {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertPumps", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertQuantity {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertQuantity", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertUnit {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertUnit", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertUnitPerArea {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertUnitPerArea", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_FertUnitPerAreaCalc {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_FertUnitPerAreaCalc", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Flow {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Flow", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_PostFertWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_PostFertWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_PreFertWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_PreFertWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Proportional {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Proportional", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Quantity {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Quantity", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_RemainingFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_RemainingFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_RemainingPreFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_RemainingPreFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_RemainingQuantity {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_RemainingQuantity", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_SelectAdvFertPump {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_SelectAdvFertPump", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_SelectCurrentFertPump {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_SelectCurrentFertPump", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_SelectFertPump {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_SelectFertPump", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Type {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Type", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_Volume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_Volume", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_WaterFertRatio {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_WaterFertRatio", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Fert_WaterFertRatioCalc {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Fert_WaterFertRatioCalc", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_FertQuantityRangeProblem {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_FertQuantityRangeProblem", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_FieldUnitId {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_FieldUnitId", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_GroundArea {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_GroundArea", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_AccessId {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_AccessId", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_ActionOnCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_ActionOnCommFail", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_GroupSuspend {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_GroupSuspend", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IntervalBetweenCycles {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IntervalBetweenCycles", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IntervalType {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IntervalType", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IrrigationDays {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IrrigationDays", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IrrigationDays_ColumnHeader {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IrrigationDays_ColumnHeader", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IrrigationDaysInterval {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IrrigationDaysInterval", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IrrigationDaysType {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IrrigationDaysType", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IsBurst {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IsBurst", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_IsBurst_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_IsBurst_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_Name {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_Name", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_NextStartTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_NextStartTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_NumberOfCycles {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_NumberOfCycles", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_ReadyStartTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_ReadyStartTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_RemainingCycles {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_RemainingCycles", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_RemainingDays {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_RemainingDays", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_StartCond {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_StartCond", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_StartTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_StartTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_StopCond {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_StopCond", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_StopTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_StopTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Group_WaitCond {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Group_WaitCond", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_GroupProgramIndex {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_GroupProgramIndex", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_GroupProgramIndexFormat {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_GroupProgramIndexFormat", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Header {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Header", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_HighFlowDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_HighFlowDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_HighFlowDelay_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_HighFlowDelay_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_HighFlowPercent {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_HighFlowPercent", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Id {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Id", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_InfoText {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_InfoText", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrDaysByLastStartTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrDaysByLastStartTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrDaysByLastStartTime_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrDaysByLastStartTime_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationBasis {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationBasis", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationClosingDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationClosingDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationProgramDummyFlags {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationProgramDummyFlags", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationProgramFreeValves {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationProgramFreeValves", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationProgramMainLineValves {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationProgramMainLineValves", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationValves {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationValves", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationValves_CloseDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationValves_CloseDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationValves_Name {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationValves_Name", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrigationValves_OpenDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrigationValves_OpenDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IrrProgHeader {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IrrProgHeader", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IsBurst {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IsBurst", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_IsBurst_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_IsBurst_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LastAvgFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LastAvgFlow", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LastFinishTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LastFinishTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LastQuantity {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LastQuantity", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LastSample {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LastSample", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LastStartTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LastStartTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LastWateringTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LastWateringTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LowFlowDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LowFlowDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LowFlowDelay_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LowFlowDelay_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_LowFlowPercent {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_LowFlowPercent", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MainLineID {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MainLineID", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MainLineName {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MainLineName", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MainValveInIrrigationValvesError {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MainValveInIrrigationValvesError", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MaxWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MaxWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MaxWater_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MaxWater_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MinWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MinWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_MinWater_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_MinWater_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Name {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Name", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NetFertilize {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NetFertilize", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NetFertilize_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NetFertilize_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NewName {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NewName", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NoIrrigationBasis {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NoIrrigationBasis", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NoItemsChooseMainLine {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NoItemsChooseMainLine", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NoMainLineValve {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NoMainLineValve", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NoMeterFound {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NoMeterFound", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_NoQuantityOption {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_NoQuantityOption", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_PasteProgramHere {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_PasteProgramHere", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_PasteProgramHere_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_PasteProgramHere_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_PostFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_PostFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_PostFertPerPump {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_PostFertPerPump", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_PostFertPerPump_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_PostFertPerPump_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ProgramFullId {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ProgramFullId", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ProgramId {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ProgramId", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ProgramIndex {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ProgramIndex", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ProgramName {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ProgramName", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ProgramStatus {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ProgramStatus", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ProgramStopTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ProgramStopTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_RemainingCycles {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_RemainingCycles", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_RemainingWater {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_RemainingWater", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_RemainWaterDepth {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_RemainWaterDepth", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_RemainWaterDuration {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_RemainWaterDuration", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_RemainWaterVolume {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_RemainWaterVolume", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_SearchForMainLineCaption {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_SearchForMainLineCaption", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_SearchForValveCaption {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_SearchForValveCaption", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_Selected {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_Selected", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_SelectProgramToMove {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_SelectProgramToMove", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_SelectProgramToMove_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_SelectProgramToMove_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusHighFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusHighFlow", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusLowFlow {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusLowFlow", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusReady {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusReady", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusStopCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusStopCommFail", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusStopCondition {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusStopCondition", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusStopHWFail {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusStopHWFail", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusStopTime {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusStopTime", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusStopUnopenFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusStopUnopenFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusUncontrolFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusUncontrolFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusUnOpen {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusUnOpen", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusWaitCommFail {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusWaitCommFail", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusWaitHWFail {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusWaitHWFail", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StatusWatering {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StatusWatering", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_StopIrrUnopenFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_StopIrrUnopenFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_SupportFertFactor {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_SupportFertFactor", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabAccs {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabAccs", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabActivates {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabActivates", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabActiveDays {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabActiveDays", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabAdvancedCurrentWaterData {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabAdvancedCurrentWaterData", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabAdvancedFertData {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabAdvancedFertData", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabAdvancedWaterData {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabAdvancedWaterData", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabConditions {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabConditions", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabFert {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabFert", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabFertStatus {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabFertStatus", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabGeneral {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabGeneral", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabIrrigationValvesDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabIrrigationValvesDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabMainLineView {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabMainLineView", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabStatus1 {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabStatus1", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabStatus2 {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabStatus2", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabTiming {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabTiming", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabValvesDelay {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabValvesDelay", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_TabWateringData {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_TabWateringData", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ToolBar_AddProgramButton_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ToolBar_AddProgramButton_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_ToolBar_ClearAllAlarms_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_ToolBar_ClearAllAlarms_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_UpdatePrograms {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_UpdatePrograms", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_UpdatePrograms_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_UpdatePrograms_ToolTip", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_UserFactor {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_UserFactor", resourceCulture);
            }
        }
        
        public static string IrrigationProgramDef_UserFactor_ToolTip {
            get {
                return ResourceManager.GetString("IrrigationProgramDef_UserFactor_ToolTip", resourceCulture);
            }
        }
    }
}
