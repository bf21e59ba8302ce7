namespace SYTAREX.Resources {
    public partial class IccDictionary {
        
        public static string Unit_Abbr_52 {
            get {
                return ResourceManager.GetString("Unit_Abbr_52", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_53 {
            get {
                return ResourceManager.GetString("Unit_Abbr_53", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_54 {
            get {
                return ResourceManager.GetString("Unit_Abbr_54", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_55 {
            get {
                return ResourceManager.GetString("Unit_Abbr_55", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_550 {
            get {
                return ResourceManager.GetString("Unit_Abbr_550", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_551 {
            get {
                return ResourceManager.GetString("Unit_Abbr_551", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_56 {
            get {
                return ResourceManager.GetString("Unit_Abbr_56", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_57 {
            get {
                return ResourceManager.GetString("Unit_Abbr_57", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_58 {
            get {
                return ResourceManager.GetString("Unit_Abbr_58", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_59 {
            get {
                return ResourceManager.GetString("Unit_Abbr_59", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_6 {
            get {
                return ResourceManager.GetString("Unit_Abbr_6", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_600 {
            get {
                return ResourceManager.GetString("Unit_Abbr_600", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_601 {
            get {
                return ResourceManager.GetString("Unit_Abbr_601", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_650 {
            get {
                return ResourceManager.GetString("Unit_Abbr_650", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_651 {
            get {
                return ResourceManager.GetString("Unit_Abbr_651", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_7 {
            get {
                return ResourceManager.GetString("Unit_Abbr_7", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_700 {
            get {
                return ResourceManager.GetString("Unit_Abbr_700", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_701 {
            get {
                return ResourceManager.GetString("Unit_Abbr_701", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_720 {
            get {
                return ResourceManager.GetString("Unit_Abbr_720", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_721 {
            get {
                return ResourceManager.GetString("Unit_Abbr_721", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_722 {
            get {
                return ResourceManager.GetString("Unit_Abbr_722", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_723 {
            get {
                return ResourceManager.GetString("Unit_Abbr_723", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_724 {
            get {
                return ResourceManager.GetString("Unit_Abbr_724", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_725 {
            get {
                return ResourceManager.GetString("Unit_Abbr_725", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_726 {
            get {
                return ResourceManager.GetString("Unit_Abbr_726", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_750 {
            get {
                return ResourceManager.GetString("Unit_Abbr_750", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_751 {
            get {
                return ResourceManager.GetString("Unit_Abbr_751", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_752 {
            get {
                return ResourceManager.GetString("Unit_Abbr_752", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_753 {
            get {
                return ResourceManager.GetString("Unit_Abbr_753", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_754 {
            get {
                return ResourceManager.GetString("Unit_Abbr_754", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_755 {
            get {
                return ResourceManager.GetString("Unit_Abbr_755", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_8 {
            get {
                return ResourceManager.GetString("Unit_Abbr_8", resourceCulture);
            }
        }
        
        public static string Unit_Abbr_9 {
            get {
                return ResourceManager.GetString("Unit_Abbr_9", resourceCulture);
            }
        }
        
        public static string Unit_Full_1 {
            get {
                return ResourceManager.GetString("Unit_Full_1", resourceCulture);
            }
        }
        
        public static string Unit_Full_10 {
            get {
                return ResourceManager.GetString("Unit_Full_10", resourceCulture);
            }
        }
        
        public static string Unit_Full_100 {
            get {
                return ResourceManager.GetString("Unit_Full_100", resourceCulture);
            }
        }
        
        public static string Unit_Full_1005 {
            get {
                return ResourceManager.GetString("Unit_Full_1005", resourceCulture);
            }
        }
        
        public static string Unit_Full_1006 {
            get {
                return ResourceManager.GetString("Unit_Full_1006", resourceCulture);
            }
        }
        
        public static string Unit_Full_1007 {
            get {
                return ResourceManager.GetString("Unit_Full_1007", resourceCulture);
            }
        }
        
        public static string Unit_Full_101 {
            get {
                return ResourceManager.GetString("Unit_Full_101", resourceCulture);
            }
        }
        
        public static string Unit_Full_102 {
            get {
                return ResourceManager.GetString("Unit_Full_102", resourceCulture);
            }
        }
        
        public static string Unit_Full_103 {
            get {
                return ResourceManager.GetString("Unit_Full_103", resourceCulture);
            }
        }
        
        public static string Unit_Full_104 {
            get {
                return ResourceManager.GetString("Unit_Full_104", resourceCulture);
            }
        }
        
        public static string Unit_Full_105 {
            get {
                return ResourceManager.GetString("Unit_Full_105", resourceCulture);
            }
        }
        
        public static string Unit_Full_106 {
            get {
                return ResourceManager.GetString("Unit_Full_106", resourceCulture);
            }
        }
        
        public static string Unit_Full_107 {
            get {
                return ResourceManager.GetString("Unit_Full_107", resourceCulture);
            }
        }
        
        public static string Unit_Full_108 {
            get {
                return ResourceManager.GetString("Unit_Full_108", resourceCulture);
            }
        }
        
        public static string Unit_Full_109 {
            get {
                return ResourceManager.GetString("Unit_Full_109", resourceCulture);
            }
        }
        
        public static string Unit_Full_11 {
            get {
                return ResourceManager.GetString("Unit_Full_11", resourceCulture);
            }
        }
        
        public static string Unit_Full_110 {
            get {
                return ResourceManager.GetString("Unit_Full_110", resourceCulture);
            }
        }
        
        public static string Unit_Full_12 {
            get {
                return ResourceManager.GetString("Unit_Full_12", resourceCulture);
            }
        }
        
        public static string Unit_Full_13 {
            get {
                return ResourceManager.GetString("Unit_Full_13", resourceCulture);
            }
        }
        
        public static string Unit_Full_14 {
            get {
                return ResourceManager.GetString("Unit_Full_14", resourceCulture);
            }
        }
        
        public static string Unit_Full_15 {
            get {
                return ResourceManager.GetString("Unit_Full_15", resourceCulture);
            }
        }
        
        public static string Unit_Full_150 {
            get {
                return ResourceManager.GetString("Unit_Full_150", resourceCulture);
            }
        }
        
        public static string Unit_Full_151 {
            get {
                return ResourceManager.GetString("Unit_Full_151", resourceCulture);
            }
        }
        
        public static string Unit_Full_152 {
            get {
                return ResourceManager.GetString("Unit_Full_152", resourceCulture);
            }
        }
        
        public static string Unit_Full_153 {
            get {
                return ResourceManager.GetString("Unit_Full_153", resourceCulture);
            }
        }
        
        public static string Unit_Full_154 {
            get {
                return ResourceManager.GetString("Unit_Full_154", resourceCulture);
            }
        }
        
        public static string Unit_Full_155 {
            get {
                return ResourceManager.GetString("Unit_Full_155", resourceCulture);
            }
        }
        
        public static string Unit_Full_156 {
            get {
                return ResourceManager.GetString("Unit_Full_156", resourceCulture);
            }
        }
        
        public static string Unit_Full_157 {
            get {
                return ResourceManager.GetString("Unit_Full_157", resourceCulture);
            }
        }
        
        public static string Unit_Full_16 {
            get {
                return ResourceManager.GetString("Unit_Full_16", resourceCulture);
            }
        }
        
        public static string Unit_Full_17 {
            get {
                return ResourceManager.GetString("Unit_Full_17", resourceCulture);
            }
        }
        
        public static string Unit_Full_18 {
            get {
                return ResourceManager.GetString("Unit_Full_18", resourceCulture);
            }
        }
        
        public static string Unit_Full_19 {
            get {
                return ResourceManager.GetString("Unit_Full_19", resourceCulture);
            }
        }
        
        public static string Unit_Full_2 {
            get {
                return ResourceManager.GetString("Unit_Full_2", resourceCulture);
            }
        }
        
        public static string Unit_Full_20 {
            get {
                return ResourceManager.GetString("Unit_Full_20", resourceCulture);
            }
        }
        
        public static string Unit_Full_200 {
            get {
                return ResourceManager.GetString("Unit_Full_200", resourceCulture);
            }
        }
        
        public static string Unit_Full_201 {
            get {
                return ResourceManager.GetString("Unit_Full_201", resourceCulture);
            }
        }
        
        public static string Unit_Full_202 {
            get {
                return ResourceManager.GetString("Unit_Full_202", resourceCulture);
            }
        }
        
        public static string Unit_Full_203 {
            get {
                return ResourceManager.GetString("Unit_Full_203", resourceCulture);
            }
        }
        
        public static string Unit_Full_204 {
            get {
                return ResourceManager.GetString("Unit_Full_204", resourceCulture);
            }
        }
        
        public static string Unit_Full_205 {
            get {
                return ResourceManager.GetString("Unit_Full_205", resourceCulture);
            }
        }
        
        public static string Unit_Full_206 {
            get {
                return ResourceManager.GetString("Unit_Full_206", resourceCulture);
            }
        }
        
        public static string Unit_Full_207 {
            get {
                return ResourceManager.GetString("Unit_Full_207", resourceCulture);
            }
        }
        
        public static string Unit_Full_208 {
            get {
                return ResourceManager.GetString("Unit_Full_208", resourceCulture);
            }
        }
        
        public static string Unit_Full_21 {
            get {
                return ResourceManager.GetString("Unit_Full_21", resourceCulture);
            }
        }
        
        public static string Unit_Full_250 {
            get {
                return ResourceManager.GetString("Unit_Full_250", resourceCulture);
            }
        }
        
        public static string Unit_Full_251 {
            get {
                return ResourceManager.GetString("Unit_Full_251", resourceCulture);
            }
        }
        
        public static string Unit_Full_252 {
            get {
                return ResourceManager.GetString("Unit_Full_252", resourceCulture);
            }
        }
        
        public static string Unit_Full_253 {
            get {
                return ResourceManager.GetString("Unit_Full_253", resourceCulture);
            }
        }
        
        public static string Unit_Full_254 {
            get {
                return ResourceManager.GetString("Unit_Full_254", resourceCulture);
            }
        }
        
        public static string Unit_Full_255 {
            get {
                return ResourceManager.GetString("Unit_Full_255", resourceCulture);
            }
        }
        
        public static string Unit_Full_256 {
            get {
                return ResourceManager.GetString("Unit_Full_256", resourceCulture);
            }
        }
        
        public static string Unit_Full_257 {
            get {
                return ResourceManager.GetString("Unit_Full_257", resourceCulture);
            }
        }
        
        public static string Unit_Full_258 {
            get {
                return ResourceManager.GetString("Unit_Full_258", resourceCulture);
            }
        }
        
        public static string Unit_Full_259 {
            get {
                return ResourceManager.GetString("Unit_Full_259", resourceCulture);
            }
        }
        
        public static string Unit_Full_260 {
            get {
                return ResourceManager.GetString("Unit_Full_260", resourceCulture);
            }
        }
        
        public static string Unit_Full_3 {
            get {
                return ResourceManager.GetString("Unit_Full_3", resourceCulture);
            }
        }
        
        public static string Unit_Full_300 {
            get {
                return ResourceManager.GetString("Unit_Full_300", resourceCulture);
            }
        }
        
        public static string Unit_Full_301 {
            get {
                return ResourceManager.GetString("Unit_Full_301", resourceCulture);
            }
        }
        
        public static string Unit_Full_302 {
            get {
                return ResourceManager.GetString("Unit_Full_302", resourceCulture);
            }
        }
        
        public static string Unit_Full_350 {
            get {
                return ResourceManager.GetString("Unit_Full_350", resourceCulture);
            }
        }
        
        public static string Unit_Full_4 {
            get {
                return ResourceManager.GetString("Unit_Full_4", resourceCulture);
            }
        }
        
        public static string Unit_Full_400 {
            get {
                return ResourceManager.GetString("Unit_Full_400", resourceCulture);
            }
        }
        
        public static string Unit_Full_401 {
            get {
                return ResourceManager.GetString("Unit_Full_401", resourceCulture);
            }
        }
        
        public static string Unit_Full_402 {
            get {
                return ResourceManager.GetString("Unit_Full_402", resourceCulture);
            }
        }
        
        public static string Unit_Full_403 {
            get {
                return ResourceManager.GetString("Unit_Full_403", resourceCulture);
            }
        }
        
        public static string Unit_Full_404 {
            get {
                return ResourceManager.GetString("Unit_Full_404", resourceCulture);
            }
        }
        
        public static string Unit_Full_405 {
            get {
                return ResourceManager.GetString("Unit_Full_405", resourceCulture);
            }
        }
        
        public static string Unit_Full_406 {
            get {
                return ResourceManager.GetString("Unit_Full_406", resourceCulture);
            }
        }
        
        public static string Unit_Full_407 {
            get {
                return ResourceManager.GetString("Unit_Full_407", resourceCulture);
            }
        }
        
        public static string Unit_Full_41 {
            get {
                return ResourceManager.GetString("Unit_Full_41", resourceCulture);
            }
        }
        
        public static string Unit_Full_42 {
            get {
                return ResourceManager.GetString("Unit_Full_42", resourceCulture);
            }
        }
        
        public static string Unit_Full_43 {
            get {
                return ResourceManager.GetString("Unit_Full_43", resourceCulture);
            }
        }
        
        public static string Unit_Full_44 {
            get {
                return ResourceManager.GetString("Unit_Full_44", resourceCulture);
            }
        }
        
        public static string Unit_Full_45 {
            get {
                return ResourceManager.GetString("Unit_Full_45", resourceCulture);
            }
        }
        
        public static string Unit_Full_450 {
            get {
                return ResourceManager.GetString("Unit_Full_450", resourceCulture);
            }
        }
        
        public static string Unit_Full_46 {
            get {
                return ResourceManager.GetString("Unit_Full_46", resourceCulture);
            }
        }
        
        public static string Unit_Full_5 {
            get {
                return ResourceManager.GetString("Unit_Full_5", resourceCulture);
            }
        }
        
        public static string Unit_Full_50 {
            get {
                return ResourceManager.GetString("Unit_Full_50", resourceCulture);
            }
        }
        
        public static string Unit_Full_500 {
            get {
                return ResourceManager.GetString("Unit_Full_500", resourceCulture);
            }
        }
        
        public static string Unit_Full_501 {
            get {
                return ResourceManager.GetString("Unit_Full_501", resourceCulture);
            }
        }
        
        public static string Unit_Full_51 {
            get {
                return ResourceManager.GetString("Unit_Full_51", resourceCulture);
            }
        }
        
        public static string Unit_Full_52 {
            get {
                return ResourceManager.GetString("Unit_Full_52", resourceCulture);
            }
        }
        
        public static string Unit_Full_53 {
            get {
                return ResourceManager.GetString("Unit_Full_53", resourceCulture);
            }
        }
        
        public static string Unit_Full_54 {
            get {
                return ResourceManager.GetString("Unit_Full_54", resourceCulture);
            }
        }
        
        public static string Unit_Full_55 {
            get {
                return ResourceManager.GetString("Unit_Full_55", resourceCulture);
            }
        }
        
        public static string Unit_Full_550 {
            get {
                return ResourceManager.GetString("Unit_Full_550", resourceCulture);
            }
        }
        
        public static string Unit_Full_551 {
            get {
                return ResourceManager.GetString("Unit_Full_551", resourceCulture);
            }
        }
        
        public static string Unit_Full_56 {
            get {
                return ResourceManager.GetString("Unit_Full_56", resourceCulture);
            }
        }
        
        public static string Unit_Full_57 {
            get {
                return ResourceManager.GetString("Unit_Full_57", resourceCulture);
            }
        }
        
        public static string Unit_Full_58 {
            get {
                return ResourceManager.GetString("Unit_Full_58", resourceCulture);
            }
        }
        
        public static string Unit_Full_59 {
            get {
                return ResourceManager.GetString("Unit_Full_59", resourceCulture);
            }
        }
        
        public static string Unit_Full_6 {
            get {
                return ResourceManager.GetString("Unit_Full_6", resourceCulture);
            }
        }
        
        public static string Unit_Full_600 {
            get {
                return ResourceManager.GetString("Unit_Full_600", resourceCulture);
            }
        }
        
        public static string Unit_Full_601 {
            get {
                return ResourceManager.GetString("Unit_Full_601", resourceCulture);
            }
        }
        
        public static string Unit_Full_650 {
            get {
                return ResourceManager.GetString("Unit_Full_650", resourceCulture);
            }
        }
        
        public static string Unit_Full_651 {
            get {
                return ResourceManager.GetString("Unit_Full_651", resourceCulture);
            }
        }
        
        public static string Unit_Full_7 {
            get {
                return ResourceManager.GetString("Unit_Full_7", resourceCulture);
            }
        }
        
        public static string Unit_Full_700 {
            get {
                return ResourceManager.GetString("Unit_Full_700", resourceCulture);
            }
        }
        
        public static string Unit_Full_701 {
            get {
                return ResourceManager.GetString("Unit_Full_701", resourceCulture);
            }
        }
        
        public static string Unit_Full_720 {
            get {
                return ResourceManager.GetString("Unit_Full_720", resourceCulture);
            }
        }
        
        public static string Unit_Full_721 {
            get {
                return ResourceManager.GetString("Unit_Full_721", resourceCulture);
            }
        }
        
        public static string Unit_Full_722 {
            get {
                return ResourceManager.GetString("Unit_Full_722", resourceCulture);
            }
        }
        
        public static string Unit_Full_723 {
            get {
                return ResourceManager.GetString("Unit_Full_723", resourceCulture);
            }
        }
        
        public static string Unit_Full_724 {
            get {
                return ResourceManager.GetString("Unit_Full_724", resourceCulture);
            }
        }
        
        public static string Unit_Full_725 {
            get {
                return ResourceManager.GetString("Unit_Full_725", resourceCulture);
            }
        }
        
        public static string Unit_Full_726 {
            get {
                return ResourceManager.GetString("Unit_Full_726", resourceCulture);
            }
        }
        
        public static string Unit_Full_750 {
            get {
                return ResourceManager.GetString("Unit_Full_750", resourceCulture);
            }
        }
        
        public static string Unit_Full_751 {
            get {
                return ResourceManager.GetString("Unit_Full_751", resourceCulture);
            }
        }
        
        public static string Unit_Full_752 {
            get {
                return ResourceManager.GetString("Unit_Full_752", resourceCulture);
            }
        }
        
        public static string Unit_Full_753 {
            get {
                return ResourceManager.GetString("Unit_Full_753", resourceCulture);
            }
        }
        
        public static string Unit_Full_754 {
            get {
                return ResourceManager.GetString("Unit_Full_754", resourceCulture);
            }
        }
        
        public static string Unit_Full_755 {
            get {
                return ResourceManager.GetString("Unit_Full_755", resourceCulture);
            }
        }
        
        public static string Unit_Full_8 {
            get {
                return ResourceManager.GetString("Unit_Full_8", resourceCulture);
            }
        }
        
        public static string Unit_Full_9 {
            get {
                return ResourceManager.GetString("Unit_Full_9", resourceCulture);
            }
        }
        
        public static string Unit_ToolTip {
            get {
                return ResourceManager.GetString("Unit_ToolTip", resourceCulture);
            }
        }
        
        public static string UnitDef_Abbreviation {
            get {
                return ResourceManager.GetString("UnitDef_Abbreviation", resourceCulture);
            }
        }
        
        public static string UnitDef_Class {
            get {
                return ResourceManager.GetString("UnitDef_Class", resourceCulture);
            }
        }
        
        public static string UnitType_ElectricalConductivity {
            get {
                return ResourceManager.GetString("UnitType_ElectricalConductivity", resourceCulture);
            }
        }
        
        public static string UnitType_ElectricalCurrent {
            get {
                return ResourceManager.GetString("UnitType_ElectricalCurrent", resourceCulture);
            }
        }
        
        public static string UnitType_ElectricalEnergy {
            get {
                return ResourceManager.GetString("UnitType_ElectricalEnergy", resourceCulture);
            }
        }
        
        public static string UnitType_ElectricalPower {
            get {
                return ResourceManager.GetString("UnitType_ElectricalPower", resourceCulture);
            }
        }
        
        public static string UnitType_Flow {
            get {
                return ResourceManager.GetString("UnitType_Flow", resourceCulture);
            }
        }
        
        public static string UnitType_Length {
            get {
                return ResourceManager.GetString("UnitType_Length", resourceCulture);
            }
        }
        
        public static string UnitType_pH {
            get {
                return ResourceManager.GetString("UnitType_pH", resourceCulture);
            }
        }
        
        public static string UnitType_Pressure {
            get {
                return ResourceManager.GetString("UnitType_Pressure", resourceCulture);
            }
        }
        
        public static string UnitType_Speed {
            get {
                return ResourceManager.GetString("UnitType_Speed", resourceCulture);
            }
        }
        
        public static string UnitType_Temperature {
            get {
                return ResourceManager.GetString("UnitType_Temperature", resourceCulture);
            }
        }
        
        public static string UnitType_Time {
            get {
                return ResourceManager.GetString("UnitType_Time", resourceCulture);
            }
        }
        
        public static string UnitType_Voltage {
            get {
                return ResourceManager.GetString("UnitType_Voltage", resourceCulture);
            }
        }
        
        public static string UnitType_Volume {
            get {
                return ResourceManager.GetString("UnitType_Volume", resourceCulture);
            }
        }
        
        public static string UnitType_VolumePulseSize {
            get {
                return ResourceManager.GetString("UnitType_VolumePulseSize", resourceCulture);
            }
        }
        
        public static string UpdateAllProgramsOption {
            get {
                return ResourceManager.GetString("UpdateAllProgramsOption", resourceCulture);
            }
        }
        
        public static string UpdateAllProgramsQuestionToolTip {
            get {
                return ResourceManager.GetString("UpdateAllProgramsQuestionToolTip", resourceCulture);
            }
        }
        
        public static string UpdateAllProgramsQuestionWarning {
            get {
                return ResourceManager.GetString("UpdateAllProgramsQuestionWarning", resourceCulture);
            }
        }
        
        public static string UpdateCurrentProgram {
            get {
                return ResourceManager.GetString("UpdateCurrentProgram", resourceCulture);
            }
        }
        
        public static string UpdateCurrentProgramOnly {
            get {
                return ResourceManager.GetString("UpdateCurrentProgramOnly", resourceCulture);
            }
        }
        
        public static string UpdatedFert1Quantity {
            get {
                return ResourceManager.GetString("UpdatedFert1Quantity", resourceCulture);
            }
        }
        
        public static string UpdatedFert2Quantity {
            get {
                return ResourceManager.GetString("UpdatedFert2Quantity", resourceCulture);
            }
        }
        
        public static string UpdatedFert3Quantity {
            get {
                return ResourceManager.GetString("UpdatedFert3Quantity", resourceCulture);
            }
        }
        
        public static string UpdatedFert4Quantity {
            get {
                return ResourceManager.GetString("UpdatedFert4Quantity", resourceCulture);
            }
        }
        
        public static string UpdatedQuantity {
            get {
                return ResourceManager.GetString("UpdatedQuantity", resourceCulture);
            }
        }
        
        public static string UpdatedWaterQuantity {
            get {
                return ResourceManager.GetString("UpdatedWaterQuantity", resourceCulture);
            }
        }
        
        public static string UpdateLocationWithGPS {
            get {
                return ResourceManager.GetString("UpdateLocationWithGPS", resourceCulture);
            }
        }
        
        public static string UpdateZoom {
            get {
                return ResourceManager.GetString("UpdateZoom", resourceCulture);
            }
        }
        
        public static string UpgradeProject_EventLogData {
            get {
                return ResourceManager.GetString("UpgradeProject_EventLogData", resourceCulture);
            }
        }
        
        public static string UpgradeProject_IrrigationProgramData {
            get {
                return ResourceManager.GetString("UpgradeProject_IrrigationProgramData", resourceCulture);
            }
        }
        
        public static string UpgradeProject_ReadEventLogData {
            get {
                return ResourceManager.GetString("UpgradeProject_ReadEventLogData", resourceCulture);
            }
        }
        
        public static string UpgradeProject_ValvesData {
            get {
                return ResourceManager.GetString("UpgradeProject_ValvesData", resourceCulture);
            }
        }
        
        public static string UploadFailure_ApplDataNotExists {
            get {
                return ResourceManager.GetString("UploadFailure_ApplDataNotExists", resourceCulture);
            }
        }
        
        public static string UploadFailure_FieldUnitAppVersionIncompatible {
            get {
                return ResourceManager.GetString("UploadFailure_FieldUnitAppVersionIncompatible", resourceCulture);
            }
        }
        
        public static string UploadFailure_FieldUnitCDataVersionIncompatible {
            get {
                return ResourceManager.GetString("UploadFailure_FieldUnitCDataVersionIncompatible", resourceCulture);
            }
        }
        
        public static string UploadFailure_FieldUnitCommFail {
            get {
                return ResourceManager.GetString("UploadFailure_FieldUnitCommFail", resourceCulture);
            }
        }
        
        public static string UploadFailure_FieldUnitEmpty {
            get {
                return ResourceManager.GetString("UploadFailure_FieldUnitEmpty", resourceCulture);
            }
        }
        
        public static string UploadFailure_FieldUnitNotFound {
            get {
                return ResourceManager.GetString("UploadFailure_FieldUnitNotFound", resourceCulture);
            }
        }
        
        public static string UploadFailure_FieldUnitTypeMismatch {
            get {
                return ResourceManager.GetString("UploadFailure_FieldUnitTypeMismatch", resourceCulture);
            }
        }
        
        public static string UploadFailure_SpecialRowNotExists {
            get {
                return ResourceManager.GetString("UploadFailure_SpecialRowNotExists", resourceCulture);
            }
        }
        
        public static string UploadFailure_Unexpected {
            get {
                return ResourceManager.GetString("UploadFailure_Unexpected", resourceCulture);
            }
        }
        
        public static string UploadState_DataLoggers {
            get {
                return ResourceManager.GetString("UploadState_DataLoggers", resourceCulture);
            }
        }
        
        public static string UploadState_Err_FieldUnitTypeMismatch {
            get {
                return ResourceManager.GetString("UploadState_Err_FieldUnitTypeMismatch", resourceCulture);
            }
        }
        
        public static string UploadState_Err_FieldUnitVersionMismatch {
            get {
                return ResourceManager.GetString("UploadState_Err_FieldUnitVersionMismatch", resourceCulture);
            }
        }
        
        public static string UploadState_PrepareToUpload {
            get {
                return ResourceManager.GetString("UploadState_PrepareToUpload", resourceCulture);
            }
        }
        
        public static string UploadState_SampleBeforeUpload {
            get {
                return ResourceManager.GetString("UploadState_SampleBeforeUpload", resourceCulture);
            }
        }
        
        public static string UploadState_SampleGeneralParameters {
            get {
                return ResourceManager.GetString("UploadState_SampleGeneralParameters", resourceCulture);
            }
        }
        
        public static string UploadState_SendClock {
            get {
                return ResourceManager.GetString("UploadState_SendClock", resourceCulture);
            }
        }
        
        public static string UploadState_UpdateDatabase {
            get {
                return ResourceManager.GetString("UploadState_UpdateDatabase", resourceCulture);
            }
        }
        
        public static string UploadState_UploadAnalogInputs {
            get {
                return ResourceManager.GetString("UploadState_UploadAnalogInputs", resourceCulture);
            }
        }
        
        public static string UploadState_UploadAnalogOutputs {
            get {
                return ResourceManager.GetString("UploadState_UploadAnalogOutputs", resourceCulture);
            }
        }
        
        public static string UploadState_UploadDigitalInputs {
            get {
                return ResourceManager.GetString("UploadState_UploadDigitalInputs", resourceCulture);
            }
        }
        
        public static string UploadState_UploadDigitalOutputs {
            get {
                return ResourceManager.GetString("UploadState_UploadDigitalOutputs", resourceCulture);
            }
        }
        
        public static string UploadState_UploadExternalFlags {
            get {
                return ResourceManager.GetString("UploadState_UploadExternalFlags", resourceCulture);
            }
        }
        
        public static string UploadState_UploadFertPumps {
            get {
                return ResourceManager.GetString("UploadState_UploadFertPumps", resourceCulture);
            }
        }
        
        public static string UploadState_UploadFilterPrograms {
            get {
                return ResourceManager.GetString("UploadState_UploadFilterPrograms", resourceCulture);
            }
        }
        
        public static string UploadState_UploadImpacts {
            get {
                return ResourceManager.GetString("UploadState_UploadImpacts", resourceCulture);
            }
        }
        
        public static string UploadState_UploadInternalFlags {
            get {
                return ResourceManager.GetString("UploadState_UploadInternalFlags", resourceCulture);
            }
        }
        
        public static string UploadState_UploadIrrigationPrograms {
            get {
                return ResourceManager.GetString("UploadState_UploadIrrigationPrograms", resourceCulture);
            }
        }
        
        public static string UploadState_UploadLocalModules {
            get {
                return ResourceManager.GetString("UploadState_UploadLocalModules", resourceCulture);
            }
        }
        
        public static string UploadState_UploadLogicalFlags {
            get {
                return ResourceManager.GetString("UploadState_UploadLogicalFlags", resourceCulture);
            }
        }
        
        public static string UploadState_UploadMainLines {
            get {
                return ResourceManager.GetString("UploadState_UploadMainLines", resourceCulture);
            }
        }
        
        public static string UploadState_UploadMeters {
            get {
                return ResourceManager.GetString("UploadState_UploadMeters", resourceCulture);
            }
        }
        
        public static string UploadState_UploadRemoteModules {
            get {
                return ResourceManager.GetString("UploadState_UploadRemoteModules", resourceCulture);
            }
        }
        
        public static string UploadState_UploadVirtualAIs {
            get {
                return ResourceManager.GetString("UploadState_UploadVirtualAIs", resourceCulture);
            }
        }
        
        public static string UploadState_UploadVirtualMeters {
            get {
                return ResourceManager.GetString("UploadState_UploadVirtualMeters", resourceCulture);
            }
        }
        
        public static string UploadState_ValveAccumulation {
            get {
                return ResourceManager.GetString("UploadState_ValveAccumulation", resourceCulture);
            }
        }
        
        public static string UseIISExpress {
            get {
                return ResourceManager.GetString("UseIISExpress", resourceCulture);
            }
        }
        
        public static string UseIISExpress_Tooltip {
            get {
                return ResourceManager.GetString("UseIISExpress_Tooltip", resourceCulture);
            }
        }
        
        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        public static string UserAssignment_AssignedUsers {
            get {
                return ResourceManager.GetString("UserAssignment_AssignedUsers", resourceCulture);
            }
        }
        
        public static string UserAssignment_AssignToAllUsers {
            get {
                return ResourceManager.GetString("UserAssignment_AssignToAllUsers", resourceCulture);
            }
        }
        
        public static string UserBalanceFactorAutoNameStart {
            get {
                return ResourceManager.GetString("UserBalanceFactorAutoNameStart", resourceCulture);
            }
        }
    }
}
