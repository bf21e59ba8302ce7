namespace SYTAREX.Resources {
    public partial class SytarexDictionary {
        
        public static string SMS_CME_ERROR_20 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_20", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_21 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_21", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_22 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_22", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_23 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_23", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_24 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_24", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_25 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_25", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_256 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_256", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_257 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_257", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_258 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_258", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_259 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_259", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_26 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_26", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_260 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_260", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_261 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_261", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_262 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_262", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_263 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_263", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_27 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_27", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_3 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_3", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_30 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_30", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_31 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_31", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_32 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_32", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_4 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_4", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_40 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_40", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_41 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_41", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_42 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_42", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_43 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_43", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_44 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_44", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_45 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_45", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_46 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_46", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_47 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_47", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_48 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_48", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_5 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_5", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_6 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_6", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_7 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_7", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_772 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_772", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_300 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_300", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_301 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_301", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_302 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_302", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_303 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_303", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_304 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_304", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_305 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_305", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_310 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_310", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_311 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_311", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_312 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_312", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_313 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_313", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_314 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_314", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_315 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_315", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_316 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_316", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_317 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_317", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_318 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_318", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_320 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_320", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_321 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_321", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_322 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_322", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_330 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_330", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_331 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_331", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_332 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_332", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_500 {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_500", resourceCulture);
            }
        }
        
        public static string SMS_CMS_ERROR_500_Details {
            get {
                return ResourceManager.GetString("SMS_CMS_ERROR_500_Details", resourceCulture);
            }
        }
        
        public static string SMS_DI_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_DI_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_DI_NotFound {
            get {
                return ResourceManager.GetString("SMS_DI_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_DI_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_DI_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_DI_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_DI_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_DO_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_DO_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_DO_NotFound {
            get {
                return ResourceManager.GetString("SMS_DO_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_DO_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_DO_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_DO_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_DO_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_ExternalFlag_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_ExternalFlag_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_ExternalFlag_NotFound {
            get {
                return ResourceManager.GetString("SMS_ExternalFlag_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_ExternalFlag_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_ExternalFlag_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_ExternalFlag_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_ExternalFlag_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_FertPump_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_FertPump_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_FertPump_NotFound {
            get {
                return ResourceManager.GetString("SMS_FertPump_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_FertPump_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_FertPump_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_FertPump_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_FertPump_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_FieldUnit_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_FieldUnit_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_FieldUnit_NotFound {
            get {
                return ResourceManager.GetString("SMS_FieldUnit_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_FieldUnit_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_FieldUnit_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_FieldUnit_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_FieldUnit_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_FilterProgram_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_FilterProgram_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_FilterProgram_NotFound {
            get {
                return ResourceManager.GetString("SMS_FilterProgram_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_FilterProgram_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_FilterProgram_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_FilterProgram_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_FilterProgram_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_InternalFlag_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_InternalFlag_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_InternalFlag_NotFound {
            get {
                return ResourceManager.GetString("SMS_InternalFlag_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_InternalFlag_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_InternalFlag_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_InternalFlag_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_InternalFlag_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_InvalidItemId {
            get {
                return ResourceManager.GetString("SMS_InvalidItemId", resourceCulture);
            }
        }
        
        public static string SMS_InvalidRequest {
            get {
                return ResourceManager.GetString("SMS_InvalidRequest", resourceCulture);
            }
        }
        
        public static string SMS_IrigationProgram_NotFound {
            get {
                return ResourceManager.GetString("SMS_IrigationProgram_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_IrrigationProgram_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_IrrigationProgram_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_IrrigationProgram_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_IrrigationProgram_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_IrrigationProgram_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_IrrigationProgram_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_LogicFlag_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_LogicFlag_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_LogicFlag_NotFound {
            get {
                return ResourceManager.GetString("SMS_LogicFlag_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_LogicFlag_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_LogicFlag_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_LogicFlag_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_LogicFlag_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_MainLine_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_MainLine_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_MainLine_NotFound {
            get {
                return ResourceManager.GetString("SMS_MainLine_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_MainLine_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_MainLine_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_MainLine_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_MainLine_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_Message_excelentRSS {
            get {
                return ResourceManager.GetString("SMS_Message_excelentRSS", resourceCulture);
            }
        }
        
        public static string SMS_Message_goodRSS {
            get {
                return ResourceManager.GetString("SMS_Message_goodRSS", resourceCulture);
            }
        }
        
        public static string SMS_Message_InitializeModem {
            get {
                return ResourceManager.GetString("SMS_Message_InitializeModem", resourceCulture);
            }
        }
        
        public static string SMS_Message_ModemReady {
            get {
                return ResourceManager.GetString("SMS_Message_ModemReady", resourceCulture);
            }
        }
        
        public static string SMS_Message_okRSS {
            get {
                return ResourceManager.GetString("SMS_Message_okRSS", resourceCulture);
            }
        }
        
        public static string SMS_Message_OpenPort {
            get {
                return ResourceManager.GetString("SMS_Message_OpenPort", resourceCulture);
            }
        }
        
        public static string SMS_Message_poorRSS {
            get {
                return ResourceManager.GetString("SMS_Message_poorRSS", resourceCulture);
            }
        }
        
        public static string SMS_Message_SendingMessage {
            get {
                return ResourceManager.GetString("SMS_Message_SendingMessage", resourceCulture);
            }
        }
        
        public static string SMS_Message_UnknownRSS {
            get {
                return ResourceManager.GetString("SMS_Message_UnknownRSS", resourceCulture);
            }
        }
        
        public static string SMS_Meter_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_Meter_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_Meter_NotFound {
            get {
                return ResourceManager.GetString("SMS_Meter_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_Meter_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_Meter_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_Meter_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_Meter_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_Sensor_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_Sensor_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_Sensor_NotFound {
            get {
                return ResourceManager.GetString("SMS_Sensor_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_Sensor_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_Sensor_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_VAI_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_VAI_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_VAI_NotFound {
            get {
                return ResourceManager.GetString("SMS_VAI_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_VAI_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_VAI_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_VAI_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_VAI_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_VirtualMeter_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_VirtualMeter_NoAuthority", resourceCulture);
            }
        }
        
        public static string SMS_VirtualMeter_NotFound {
            get {
                return ResourceManager.GetString("SMS_VirtualMeter_NotFound", resourceCulture);
            }
        }
        
        public static string SMS_VirtualMeter_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_VirtualMeter_StatusMessage", resourceCulture);
            }
        }
        
        public static string SMS_VirtualMeter_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_VirtualMeter_UnknownCommand", resourceCulture);
            }
        }
        
        public static string SMS_Warning_EquipmentError {
            get {
                return ResourceManager.GetString("SMS_Warning_EquipmentError", resourceCulture);
            }
        }
        
        public static string SMS_Warning_MessageServiceError {
            get {
                return ResourceManager.GetString("SMS_Warning_MessageServiceError", resourceCulture);
            }
        }
        
        public static string SMS_Warning_ModemNotRegisteredWithCellularNetwork {
            get {
                return ResourceManager.GetString("SMS_Warning_ModemNotRegisteredWithCellularNetwork", resourceCulture);
            }
        }
        
        public static string SMS_Warning_ModemNotResponding {
            get {
                return ResourceManager.GetString("SMS_Warning_ModemNotResponding", resourceCulture);
            }
        }
        
        public static string SMSC {
            get {
                return ResourceManager.GetString("SMSC", resourceCulture);
            }
        }
        
        public static string SMSSentSuccessfuly {
            get {
                return ResourceManager.GetString("SMSSentSuccessfuly", resourceCulture);
            }
        }
        
        public static string SMTPServerDisplayName {
            get {
                return ResourceManager.GetString("SMTPServerDisplayName", resourceCulture);
            }
        }
        
        public static string SMTPServerLogin {
            get {
                return ResourceManager.GetString("SMTPServerLogin", resourceCulture);
            }
        }
        
        public static string SMTPServerMailAddress {
            get {
                return ResourceManager.GetString("SMTPServerMailAddress", resourceCulture);
            }
        }
        
        public static string SMTPServerPassword {
            get {
                return ResourceManager.GetString("SMTPServerPassword", resourceCulture);
            }
        }
        
        public static string SMTPServerRequireAuthentication {
            get {
                return ResourceManager.GetString("SMTPServerRequireAuthentication", resourceCulture);
            }
        }
        
        public static string SMTPServerServerAddress {
            get {
                return ResourceManager.GetString("SMTPServerServerAddress", resourceCulture);
            }
        }
        
        public static string SMTPServerServerPort {
            get {
                return ResourceManager.GetString("SMTPServerServerPort", resourceCulture);
            }
        }
        
        public static string SMTPServerUseSLL {
            get {
                return ResourceManager.GetString("SMTPServerUseSLL", resourceCulture);
            }
        }
        
        public static string SolenoidType {
            get {
                return ResourceManager.GetString("SolenoidType", resourceCulture);
            }
        }
        
        public static string SpecificUsers {
            get {
                return ResourceManager.GetString("SpecificUsers", resourceCulture);
            }
        }
        
        public static string Specified {
            get {
                return ResourceManager.GetString("Specified", resourceCulture);
            }
        }
        
        public static string SrcDec {
            get {
                return ResourceManager.GetString("SrcDec", resourceCulture);
            }
        }
        
        public static string SrcDec_NoData {
            get {
                return ResourceManager.GetString("SrcDec_NoData", resourceCulture);
            }
        }
        
        public static string SrcDecAdapter {
            get {
                return ResourceManager.GetString("SrcDecAdapter", resourceCulture);
            }
        }
        
        public static string SrcDecAdapter_ResetAdapterQuestion {
            get {
                return ResourceManager.GetString("SrcDecAdapter_ResetAdapterQuestion", resourceCulture);
            }
        }
        
        public static string SrcDecAdapter_ResetAdapterQuestionDetails {
            get {
                return ResourceManager.GetString("SrcDecAdapter_ResetAdapterQuestionDetails", resourceCulture);
            }
        }
        
        public static string SrcDecAdapter_StartDiscoverQuestion {
            get {
                return ResourceManager.GetString("SrcDecAdapter_StartDiscoverQuestion", resourceCulture);
            }
        }
        
        public static string SrcDecAdapter_StartDiscoverQuestionDetails {
            get {
                return ResourceManager.GetString("SrcDecAdapter_StartDiscoverQuestionDetails", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterCommFailure {
            get {
                return ResourceManager.GetString("SrcDecAdapterCommFailure", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterCount {
            get {
                return ResourceManager.GetString("SrcDecAdapterCount", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterDef_Discover {
            get {
                return ResourceManager.GetString("SrcDecAdapterDef_Discover", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterDef_LinkId {
            get {
                return ResourceManager.GetString("SrcDecAdapterDef_LinkId", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterDef_LinkType {
            get {
                return ResourceManager.GetString("SrcDecAdapterDef_LinkType", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterDef_ResetAdapter {
            get {
                return ResourceManager.GetString("SrcDecAdapterDef_ResetAdapter", resourceCulture);
            }
        }
        
        public static string SrcDecAdapterStatus_QuickInfo {
            get {
                return ResourceManager.GetString("SrcDecAdapterStatus_QuickInfo", resourceCulture);
            }
        }
        
        public static string SrcDecDef_AdapterId {
            get {
                return ResourceManager.GetString("SrcDecDef_AdapterId", resourceCulture);
            }
        }
        
        public static string SrcDecDef_Address {
            get {
                return ResourceManager.GetString("SrcDecDef_Address", resourceCulture);
            }
        }
        
        public static string SrcDecDef_IOModuleTypeId {
            get {
                return ResourceManager.GetString("SrcDecDef_IOModuleTypeId", resourceCulture);
            }
        }
        
        public static string SrcDecFastMeter {
            get {
                return ResourceManager.GetString("SrcDecFastMeter", resourceCulture);
            }
        }
        
        public static string SrcDecFastMeterDescription {
            get {
                return ResourceManager.GetString("SrcDecFastMeterDescription", resourceCulture);
            }
        }
        
        public static string SrcDecNormalMeter {
            get {
                return ResourceManager.GetString("SrcDecNormalMeter", resourceCulture);
            }
        }
        
        public static string SrcDecNormalMeterDescription {
            get {
                return ResourceManager.GetString("SrcDecNormalMeterDescription", resourceCulture);
            }
        }
        
        public static string SrcDecsCount {
            get {
                return ResourceManager.GetString("SrcDecsCount", resourceCulture);
            }
        }
        
        public static string SrcDecStatus_QuickInfo {
            get {
                return ResourceManager.GetString("SrcDecStatus_QuickInfo", resourceCulture);
            }
        }
        
        public static string StabilityTime {
            get {
                return ResourceManager.GetString("StabilityTime", resourceCulture);
            }
        }
        
        public static string StabilityTimeOff {
            get {
                return ResourceManager.GetString("StabilityTimeOff", resourceCulture);
            }
        }
        
        public static string StabilityTimeOn {
            get {
                return ResourceManager.GetString("StabilityTimeOn", resourceCulture);
            }
        }
        
        public static string StableState {
            get {
                return ResourceManager.GetString("StableState", resourceCulture);
            }
        }
        
        public static string StartWhen {
            get {
                return ResourceManager.GetString("StartWhen", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string StatusAccessId {
            get {
                return ResourceManager.GetString("StatusAccessId", resourceCulture);
            }
        }
        
        public static string StatusFailures {
            get {
                return ResourceManager.GetString("StatusFailures", resourceCulture);
            }
        }
        
        public static string StatusOK {
            get {
                return ResourceManager.GetString("StatusOK", resourceCulture);
            }
        }
        
        public static string StatusText {
            get {
                return ResourceManager.GetString("StatusText", resourceCulture);
            }
        }
        
        public static string StopAllGroupsNoGroup {
            get {
                return ResourceManager.GetString("StopAllGroupsNoGroup", resourceCulture);
            }
        }
        
        public static string StopAllProgramsQuestion {
            get {
                return ResourceManager.GetString("StopAllProgramsQuestion", resourceCulture);
            }
        }
        
        public static string StopMainLine {
            get {
                return ResourceManager.GetString("StopMainLine", resourceCulture);
            }
        }
        
        public static string StopMainLineAndAutoStart {
            get {
                return ResourceManager.GetString("StopMainLineAndAutoStart", resourceCulture);
            }
        }
        
        public static string StopWhen {
            get {
                return ResourceManager.GetString("StopWhen", resourceCulture);
            }
        }
        
        public static string StoreOpenTabsButton_ToolTip {
            get {
                return ResourceManager.GetString("StoreOpenTabsButton_ToolTip", resourceCulture);
            }
        }
        
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        public static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        public static string String3 {
            get {
                return ResourceManager.GetString("String3", resourceCulture);
            }
        }
        
        public static string SubSystem_Accumulations {
            get {
                return ResourceManager.GetString("SubSystem_Accumulations", resourceCulture);
            }
        }
        
        public static string SubSystem_AcesTotal {
            get {
                return ResourceManager.GetString("SubSystem_AcesTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_ClearAccWarns {
            get {
                return ResourceManager.GetString("SubSystem_ClearAccWarns", resourceCulture);
            }
        }
        
        public static string SubSystem_ClearAccWarns_ToolTip {
            get {
                return ResourceManager.GetString("SubSystem_ClearAccWarns_ToolTip", resourceCulture);
            }
        }
        
        public static string SubSystem_EdgesTotal {
            get {
                return ResourceManager.GetString("SubSystem_EdgesTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsAlarms {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsAlarms", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsClosed {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsClosed", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsInUse {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsInUse", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsStopped {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsStopped", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsTotal {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsWithManualOpen {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsWithManualOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_FertPumpsWithProgramOpen {
            get {
                return ResourceManager.GetString("SubSystem_FertPumpsWithProgramOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_FilterProgramsClosed {
            get {
                return ResourceManager.GetString("SubSystem_FilterProgramsClosed", resourceCulture);
            }
        }
        
        public static string SubSystem_FilterProgramsFlushing {
            get {
                return ResourceManager.GetString("SubSystem_FilterProgramsFlushing", resourceCulture);
            }
        }
        
        public static string SubSystem_FilterProgramsTotal {
            get {
                return ResourceManager.GetString("SubSystem_FilterProgramsTotal", resourceCulture);
            }
        }
        
        public static string SubSystem_FilterProgramsWithManualOpen {
            get {
                return ResourceManager.GetString("SubSystem_FilterProgramsWithManualOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_FilterProgramsWithProgramOpen {
            get {
                return ResourceManager.GetString("SubSystem_FilterProgramsWithProgramOpen", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramAlarms {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramAlarms", resourceCulture);
            }
        }
        
        public static string SubSystem_IrrigationProgramInProgram {
            get {
                return ResourceManager.GetString("SubSystem_IrrigationProgramInProgram", resourceCulture);
            }
        }
    }
}
