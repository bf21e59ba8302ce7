/*
 * Each static property returns one localized string. It passes a fixed key, equal to the
 * property's own name, together with resourceCulture to the class's ResourceManager, and returns
 * GetString's result unchanged. Nothing is cached in these properties, so every read looks the key
 * up again under the current resourceCulture. Because this is one part of a partial class, its
 * properties share ResourceManager and resourceCulture with the other parts, and a property
 * declared in two parts fails to compile.
 */
namespace SYTAREX.Resources {
    // Keys that callers read and that no designer file of the dictionary declared; their strings
    // are in IccDictionary.resx with the rest, so SytarexDictionary reads them too.
    public partial class IccDictionary {
        
        /// <summary>
        /// The lookup uses the key literal, not the property name. Renaming AbortCommand keeps it
        /// working, while changing the literal without changing the resx makes GetString return
        /// null.
        /// </summary>
        public static string AbortCommand {
            get {
                return ResourceManager.GetString("AbortCommand", resourceCulture);
            }
        }
        
        /// <summary>
        /// AccountingMode and the two AM_ properties below are separate keys. Each needs its own
        /// entry in the resx, and none is derived from another.
        /// </summary>
        public static string AccountingMode {
            get {
                return ResourceManager.GetString("AccountingMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// ResourceManager lookups are case-sensitive unless its IgnoreCase is set, so
        /// "AM_Accumulated" does not match a resx key written "Am_Accumulated".
        /// </summary>
        public static string AM_Accumulated {
            get {
                return ResourceManager.GetString("AM_Accumulated", resourceCulture);
            }
        }
        
        public static string AM_Continuous {
            get {
                return ResourceManager.GetString("AM_Continuous", resourceCulture);
            }
        }
        
        /// <summary>
        /// BatteryLow is a standalone key. The PiccoloDef_ and VelvetroDef_ families below have
        /// their own battery keys, and reading one never falls back to another.
        /// </summary>
        public static string BatteryLow {
            get {
                return ResourceManager.GetString("BatteryLow", resourceCulture);
            }
        }
        
        public static string CloseInvalid {
            get {
                return ResourceManager.GetString("CloseInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        /// When resourceCulture is null, ResourceManager uses the current thread's
        /// CurrentUICulture. When that culture's resources lack the key, the lookup falls back
        /// through the parent cultures to the neutral resx.
        /// </summary>
        public static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        /// <summary>
        /// CurrentState and its four suffixed keys (Close, Off, On, Open) are five independent
        /// lookups. No key is built from a value here, so a caller choosing among them by state
        /// must map each state to a property itself.
        /// </summary>
        public static string CurrentState {
            get {
                return ResourceManager.GetString("CurrentState", resourceCulture);
            }
        }
        
        public static string CurrentState_Close {
            get {
                return ResourceManager.GetString("CurrentState_Close", resourceCulture);
            }
        }
        
        public static string CurrentState_Off {
            get {
                return ResourceManager.GetString("CurrentState_Off", resourceCulture);
            }
        }
        
        public static string CurrentState_On {
            get {
                return ResourceManager.GetString("CurrentState_On", resourceCulture);
            }
        }
        
        public static string CurrentState_Open {
            get {
                return ResourceManager.GetString("CurrentState_Open", resourceCulture);
            }
        }
        
        /// <summary>
        /// CurrentStatus is a different key from CurrentState above. The two differ only in their
        /// last word, and each resolves only its own entry.
        /// </summary>
        public static string CurrentStatus {
            get {
                return ResourceManager.GetString("CurrentStatus", resourceCulture);
            }
        }
        
        public static string DigitalInputGroup {
            get {
                return ResourceManager.GetString("DigitalInputGroup", resourceCulture);
            }
        }
        
        public static string DigitalOutputGroup {
            get {
                return ResourceManager.GetString("DigitalOutputGroup", resourceCulture);
            }
        }
        
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        /// FertPump1 to FertPump4 are four fixed keys, and no property builds a key from a pump
        /// number. A number outside 1 to 4 has no string here, and a fifth pump would need both a
        /// new property and a new resx entry.
        /// </summary>
        public static string FertPump1 {
            get {
                return ResourceManager.GetString("FertPump1", resourceCulture);
            }
        }
        
        public static string FertPump2 {
            get {
                return ResourceManager.GetString("FertPump2", resourceCulture);
            }
        }
        
        public static string FertPump3 {
            get {
                return ResourceManager.GetString("FertPump3", resourceCulture);
            }
        }
        
        public static string FertPump4 {
            get {
                return ResourceManager.GetString("FertPump4", resourceCulture);
            }
        }
        
        /// <summary>
        /// FieldUnitType_FertPump and IrrigationSystem_FertPump further down are separate keys.
        /// Changing the text of one in the resx leaves the other as it was.
        /// </summary>
        public static string FieldUnitType_FertPump {
            get {
                return ResourceManager.GetString("FieldUnitType_FertPump", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is only a resource key: the property returns the text the resx stores under it and
        /// neither takes nor checks a password itself.
        /// </summary>
        public static string ICC_Service_WrongPassword {
            get {
                return ResourceManager.GetString("ICC_Service_WrongPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// The IFIDef_ keys (CommPort, Password, ScorpioSystemAddress, StsUserPassword,
        /// SystemAddress) are looked up separately. When one culture lacks an entry for one of
        /// them, only that key falls back to the neutral text.
        /// </summary>
        public static string IFIDef_CommPort {
            get {
                return ResourceManager.GetString("IFIDef_CommPort", resourceCulture);
            }
        }
        
        public static string IFIDef_Password {
            get {
                return ResourceManager.GetString("IFIDef_Password", resourceCulture);
            }
        }
        
        public static string IFIDef_ScorpioSystemAddress {
            get {
                return ResourceManager.GetString("IFIDef_ScorpioSystemAddress", resourceCulture);
            }
        }
        
        public static string IFIDef_StsUserPassword {
            get {
                return ResourceManager.GetString("IFIDef_StsUserPassword", resourceCulture);
            }
        }
        
        public static string IFIDef_SystemAddress {
            get {
                return ResourceManager.GetString("IFIDef_SystemAddress", resourceCulture);
            }
        }
        
        /// <summary>
        /// IFIStatus_UnknownFailure and IFIStatus_UnknownStatus differ only in their last word.
        /// When resources exist but hold neither key, both properties return null rather than
        /// throwing.
        /// </summary>
        public static string IFIStatus_UnknownFailure {
            get {
                return ResourceManager.GetString("IFIStatus_UnknownFailure", resourceCulture);
            }
        }
        
        public static string IFIStatus_UnknownStatus {
            get {
                return ResourceManager.GetString("IFIStatus_UnknownStatus", resourceCulture);
            }
        }
        
        public static string ImageFileLocation {
            get {
                return ResourceManager.GetString("ImageFileLocation", resourceCulture);
            }
        }
        
        public static string Impact {
            get {
                return ResourceManager.GetString("Impact", resourceCulture);
            }
        }
        
        /// <summary>
        /// ImpactDef_Address and ImpactDef_RouterId sit beside the Impact key. Like
        /// VelvetroDef_RouterId further down, each router id key belongs to its own family and is
        /// read only through its own property.
        /// </summary>
        public static string ImpactDef_Address {
            get {
                return ResourceManager.GetString("ImpactDef_Address", resourceCulture);
            }
        }
        
        public static string ImpactDef_RouterId {
            get {
                return ResourceManager.GetString("ImpactDef_RouterId", resourceCulture);
            }
        }
        
        public static string InvalidDriverLicense {
            get {
                return ResourceManager.GetString("InvalidDriverLicense", resourceCulture);
            }
        }
        
        /// <summary>
        /// InvalidValue and Messages_ErrorInvalidString are distinct entries, and neither falls
        /// back to the other when one is absent.
        /// </summary>
        public static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }
        
        public static string IOConnection_MomentaryOff {
            get {
                return ResourceManager.GetString("IOConnection_MomentaryOff", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each AutoNameStart key belongs to one IO kind (analog input, analog output or digital
        /// input) and is read only by the property of that name. NetProtectAutoNameStart further
        /// down follows the same naming but is again a separate key.
        /// </summary>
        public static string IOConnectionDef_AnalogInputAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_AnalogInputAutoNameStart", resourceCulture);
            }
        }
        
        public static string IOConnectionDef_AnalogOutputAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_AnalogOutputAutoNameStart", resourceCulture);
            }
        }
        
        public static string IOConnectionDef_Channel {
            get {
                return ResourceManager.GetString("IOConnectionDef_Channel", resourceCulture);
            }
        }
        
        public static string IOConnectionDef_DigitalInputAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_DigitalInputAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three IODef_DI_Group_ keys and IODef_DO_Group_Value share prefixes but not entries.
        /// The DI and DO prefixes differ by one letter, so a key typed with the wrong one looks up
        /// a different entry or none.
        /// </summary>
        public static string IODef_DI_Group_CommFail {
            get {
                return ResourceManager.GetString("IODef_DI_Group_CommFail", resourceCulture);
            }
        }
        
        public static string IODef_DI_Group_HardwareFailures {
            get {
                return ResourceManager.GetString("IODef_DI_Group_HardwareFailures", resourceCulture);
            }
        }
        
        public static string IODef_DI_Group_Value {
            get {
                return ResourceManager.GetString("IODef_DI_Group_Value", resourceCulture);
            }
        }
        
        public static string IODef_DO_Group_Value {
            get {
                return ResourceManager.GetString("IODef_DO_Group_Value", resourceCulture);
            }
        }
        
        public static string IODef_DO_ManualModeLong {
            get {
                return ResourceManager.GetString("IODef_DO_ManualModeLong", resourceCulture);
            }
        }
        
        public static string IODef_DO_OutOfScanLong {
            get {
                return ResourceManager.GetString("IODef_DO_OutOfScanLong", resourceCulture);
            }
        }
        
        public static string IODef_DO_OverCurrent {
            get {
                return ResourceManager.GetString("IODef_DO_OverCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is written in capitals, and with the default case-sensitive lookup the resx
        /// entry has to be written the same way.
        /// </summary>
        public static string IODef_FILTER_PUMP_ALARMFERT {
            get {
                return ResourceManager.GetString("IODef_FILTER_PUMP_ALARMFERT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four IODef_Meter_Accum keys differ only after that prefix, for example AccumCounter
        /// against AccumCountersSince. Each property names its full key, so a shortened key would
        /// resolve a different entry or none.
        /// </summary>
        public static string IODef_Meter_AccumCounter {
            get {
                return ResourceManager.GetString("IODef_Meter_AccumCounter", resourceCulture);
            }
        }
        
        public static string IODef_Meter_AccumCountersSince {
            get {
                return ResourceManager.GetString("IODef_Meter_AccumCountersSince", resourceCulture);
            }
        }
        
        public static string IODef_Meter_AccumTotalAllSites {
            get {
                return ResourceManager.GetString("IODef_Meter_AccumTotalAllSites", resourceCulture);
            }
        }
        
        public static string IODef_Meter_AccumTotalHere {
            get {
                return ResourceManager.GetString("IODef_Meter_AccumTotalHere", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps its capital S in "FlowOffSet". A resx entry written "FlowOffset" would not
        /// be found by the default case-sensitive lookup, and this property would return null.
        /// </summary>
        public static string IODef_Meter_FlowOffSet {
            get {
                return ResourceManager.GetString("IODef_Meter_FlowOffSet", resourceCulture);
            }
        }
        
        public static string IrrigationPoint_WarningSensor {
            get {
                return ResourceManager.GetString("IrrigationPoint_WarningSensor", resourceCulture);
            }
        }
        
        public static string IrrigationSystem_FertPump {
            get {
                return ResourceManager.GetString("IrrigationSystem_FertPump", resourceCulture);
            }
        }
        
        /// <summary>
        /// IrrigationSystem_MainLine and UserView_Enum_VisualTypes_MainLine further down are
        /// separate keys, so the same word can be given different texts in the two places.
        /// </summary>
        public static string IrrigationSystem_MainLine {
            get {
                return ResourceManager.GetString("IrrigationSystem_MainLine", resourceCulture);
            }
        }
        
        /// <summary>
        /// LastCommand and its four suffixed keys repeat the CurrentState suffixes Close, Off, On
        /// and Open, yet each of the ten keys is its own resx entry.
        /// </summary>
        public static string LastCommand {
            get {
                return ResourceManager.GetString("LastCommand", resourceCulture);
            }
        }
        
        public static string LastCommand_Close {
            get {
                return ResourceManager.GetString("LastCommand_Close", resourceCulture);
            }
        }
        
        public static string LastCommand_Off {
            get {
                return ResourceManager.GetString("LastCommand_Off", resourceCulture);
            }
        }
        
        public static string LastCommand_On {
            get {
                return ResourceManager.GetString("LastCommand_On", resourceCulture);
            }
        }
        
        public static string LastCommand_Open {
            get {
                return ResourceManager.GetString("LastCommand_Open", resourceCulture);
            }
        }
        
        /// <summary>
        /// LastCommandTime, LastStatus and LastStatusTime, like NextCommand, NextCommandTime and
        /// NextStatus further down, are plain keys; no property here puts a time into the text.
        /// </summary>
        public static string LastCommandTime {
            get {
                return ResourceManager.GetString("LastCommandTime", resourceCulture);
            }
        }
        
        public static string LastStatus {
            get {
                return ResourceManager.GetString("LastStatus", resourceCulture);
            }
        }
        
        public static string LastStatusTime {
            get {
                return ResourceManager.GetString("LastStatusTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainLineDef_ keys and the MainLineStatus_ keys below are two distinct families, so a
        /// text changed in one is not reflected in the other.
        /// </summary>
        public static string MainLineDef_InRun {
            get {
                return ResourceManager.GetString("MainLineDef_InRun", resourceCulture);
            }
        }
        
        public static string MainLineDef_InStop {
            get {
                return ResourceManager.GetString("MainLineDef_InStop", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key spells "Uncontrol" as written here, while the MainLineStatus_ keys below use
        /// "Uncontroled". Each literal must match its resx entry letter for letter.
        /// </summary>
        public static string MainLineDef_InUncontrolFertAlarm {
            get {
                return ResourceManager.GetString("MainLineDef_InUncontrolFertAlarm", resourceCulture);
            }
        }
        
        public static string MainLineDef_InUncontrolWaterAlarm {
            get {
                return ResourceManager.GetString("MainLineDef_InUncontrolWaterAlarm", resourceCulture);
            }
        }
        
        public static string MainLineDef_NoAlarms {
            get {
                return ResourceManager.GetString("MainLineDef_NoAlarms", resourceCulture);
            }
        }
        
        public static string MainLineDef_UnknownStatus {
            get {
                return ResourceManager.GetString("MainLineDef_UnknownStatus", resourceCulture);
            }
        }
        
        public static string MainLineStatus_Burst {
            get {
                return ResourceManager.GetString("MainLineStatus_Burst", resourceCulture);
            }
        }
        
        public static string MainLineStatus_InvalidStopTime {
            get {
                return ResourceManager.GetString("MainLineStatus_InvalidStopTime", resourceCulture);
            }
        }
        
        public static string MainLineStatus_Run {
            get {
                return ResourceManager.GetString("MainLineStatus_Run", resourceCulture);
            }
        }
        
        public static string MainLineStatus_Stop {
            get {
                return ResourceManager.GetString("MainLineStatus_Stop", resourceCulture);
            }
        }
        
        public static string MainLineStatus_StopMainLine {
            get {
                return ResourceManager.GetString("MainLineStatus_StopMainLine", resourceCulture);
            }
        }
        
        public static string MainLineStatus_StopRunAfterTime {
            get {
                return ResourceManager.GetString("MainLineStatus_StopRunAfterTime", resourceCulture);
            }
        }
        
        public static string MainLineStatus_UncontroledFert {
            get {
                return ResourceManager.GetString("MainLineStatus_UncontroledFert", resourceCulture);
            }
        }
        
        public static string MainLineStatus_UncontroledWater {
            get {
                return ResourceManager.GetString("MainLineStatus_UncontroledWater", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainMenu_ keys are looked up one by one. The five MainMenu_WD keys and the
        /// Message_WDRequest keys below share "WD", but no lookup depends on those shared parts.
        /// </summary>
        public static string MainMenu_CropType {
            get {
                return ResourceManager.GetString("MainMenu_CropType", resourceCulture);
            }
        }
        
        public static string MainMenu_WDConsumerPoints {
            get {
                return ResourceManager.GetString("MainMenu_WDConsumerPoints", resourceCulture);
            }
        }
        
        public static string MainMenu_WDDistNodes {
            get {
                return ResourceManager.GetString("MainMenu_WDDistNodes", resourceCulture);
            }
        }
        
        public static string MainMenu_WDWaterAssoc {
            get {
                return ResourceManager.GetString("MainMenu_WDWaterAssoc", resourceCulture);
            }
        }
        
        public static string MainMenu_WDWaterSources {
            get {
                return ResourceManager.GetString("MainMenu_WDWaterSources", resourceCulture);
            }
        }
        
        public static string MainMenu_WeatherStation {
            get {
                return ResourceManager.GetString("MainMenu_WeatherStation", resourceCulture);
            }
        }
        
        public static string MaxDaysNoChange {
            get {
                return ResourceManager.GetString("MaxDaysNoChange", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key begins with "Message_" in the singular, as do the Message_WDRequest keys after
        /// it, while most message keys below begin with "Messages_". Adding or dropping the s makes
        /// GetString return null.
        /// </summary>
        public static string Message_ErrorFutureIsNotValid {
            get {
                return ResourceManager.GetString("Message_ErrorFutureIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Message_WDRequest keys are one key per limit or count case. A caller reporting
        /// several cases reads several properties, because no property combines them.
        /// </summary>
        public static string Message_WDRequestBlockedError {
            get {
                return ResourceManager.GetString("Message_WDRequestBlockedError", resourceCulture);
            }
        }
        
        public static string Message_WDRequestConsumerPointFlowLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestConsumerPointFlowLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestConsumerPointQuotaLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestConsumerPointQuotaLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestCropTypeQuotaLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestCropTypeQuotaLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestDayRequestCountError {
            get {
                return ResourceManager.GetString("Message_WDRequestDayRequestCountError", resourceCulture);
            }
        }
        
        public static string Message_WDRequestDistNodeFlowLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestDistNodeFlowLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestMonthRequestCountError {
            get {
                return ResourceManager.GetString("Message_WDRequestMonthRequestCountError", resourceCulture);
            }
        }
        
        public static string Message_WDRequestWaterAssocLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestWaterAssocLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestWaterSourceFlowLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestWaterSourceFlowLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestWaterSourceQuotaLimit {
            get {
                return ResourceManager.GetString("Message_WDRequestWaterSourceQuotaLimit", resourceCulture);
            }
        }
        
        public static string Message_WDRequestWaterSourceTimeError {
            get {
                return ResourceManager.GetString("Message_WDRequestWaterSourceTimeError", resourceCulture);
            }
        }
        
        public static string Message_WDRequestWeekRequestCountError {
            get {
                return ResourceManager.GetString("Message_WDRequestWeekRequestCountError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Messages_ family runs from AbortChanges to UsedAsRouter.
        /// Messages_CannotAddMoreElementsContent and Messages_CannotAddMoreElementsHeader are two
        /// keys, so showing both means reading two properties.
        /// </summary>
        public static string Messages_AbortChanges {
            get {
                return ResourceManager.GetString("Messages_AbortChanges", resourceCulture);
            }
        }
        
        public static string Messages_CannotAddMoreElementsContent {
            get {
                return ResourceManager.GetString("Messages_CannotAddMoreElementsContent", resourceCulture);
            }
        }
        
        public static string Messages_CannotAddMoreElementsHeader {
            get {
                return ResourceManager.GetString("Messages_CannotAddMoreElementsHeader", resourceCulture);
            }
        }
        
        public static string Messages_CannotDeleteRecord {
            get {
                return ResourceManager.GetString("Messages_CannotDeleteRecord", resourceCulture);
            }
        }
        
        public static string Messages_ErrorDuplicateValue {
            get {
                return ResourceManager.GetString("Messages_ErrorDuplicateValue", resourceCulture);
            }
        }
        
        public static string Messages_ErrorEmailNotValid {
            get {
                return ResourceManager.GetString("Messages_ErrorEmailNotValid", resourceCulture);
            }
        }
        
        public static string Messages_ErrorEmptyValue {
            get {
                return ResourceManager.GetString("Messages_ErrorEmptyValue", resourceCulture);
            }
        }
        
        public static string Messages_ErrorInvalidString {
            get {
                return ResourceManager.GetString("Messages_ErrorInvalidString", resourceCulture);
            }
        }
        
        public static string Messages_ErrorMeterNotSelected_RequireForIrrigationProgram {
            get {
                return ResourceManager.GetString("Messages_ErrorMeterNotSelected_RequireForIrrigationProgram", resourceCulture);
            }
        }
        
        public static string Messages_ErrorMinMaxRange {
            get {
                return ResourceManager.GetString("Messages_ErrorMinMaxRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// The value comes back exactly as stored, because these properties never call
        /// string.Format. A caller that needs numbers such as a minimum and a maximum inserted
        /// formats the text itself, with the culture it chooses.
        /// </summary>
        public static string Messages_ErrorRange {
            get {
                return ResourceManager.GetString("Messages_ErrorRange", resourceCulture);
            }
        }
        
        public static string Messages_ErrorStringLength {
            get {
                return ResourceManager.GetString("Messages_ErrorStringLength", resourceCulture);
            }
        }
        
        public static string Messages_FormattedDurationRangeError {
            get {
                return ResourceManager.GetString("Messages_FormattedDurationRangeError", resourceCulture);
            }
        }
        
        /// <summary>
        /// Messages_InvalidElementCannotSaveChangesWarning and
        /// Messages_InvalidElementRevertChangesQuestion share a stem with Messages_InvalidElements,
        /// but each is a whole key and none is found by prefix.
        /// </summary>
        public static string Messages_InvalidElementCannotSaveChangesWarning {
            get {
                return ResourceManager.GetString("Messages_InvalidElementCannotSaveChangesWarning", resourceCulture);
            }
        }
        
        public static string Messages_InvalidElementRevertChangesQuestion {
            get {
                return ResourceManager.GetString("Messages_InvalidElementRevertChangesQuestion", resourceCulture);
            }
        }
        
        public static string Messages_InvalidElements {
            get {
                return ResourceManager.GetString("Messages_InvalidElements", resourceCulture);
            }
        }
        
        public static string Messages_ItemNotFound {
            get {
                return ResourceManager.GetString("Messages_ItemNotFound", resourceCulture);
            }
        }
        
        public static string Messages_NegativeValueError {
            get {
                return ResourceManager.GetString("Messages_NegativeValueError", resourceCulture);
            }
        }
        
        public static string Messages_NoItemInList {
            get {
                return ResourceManager.GetString("Messages_NoItemInList", resourceCulture);
            }
        }
        
        public static string Messages_PIULinkUseInSrcDec {
            get {
                return ResourceManager.GetString("Messages_PIULinkUseInSrcDec", resourceCulture);
            }
        }
        
        public static string Messages_RevertChangesQuestion {
            get {
                return ResourceManager.GetString("Messages_RevertChangesQuestion", resourceCulture);
            }
        }
        
        public static string Messages_RouterRequired {
            get {
                return ResourceManager.GetString("Messages_RouterRequired", resourceCulture);
            }
        }
        
        public static string Messages_SaveChangesQuestion {
            get {
                return ResourceManager.GetString("Messages_SaveChangesQuestion", resourceCulture);
            }
        }
        
        public static string Messages_SaveFailed {
            get {
                return ResourceManager.GetString("Messages_SaveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Messages_ServiceFault keys are eight separate entries, CannotResolveFieldUnitType
        /// through UnknownException. Reading one never reads another, so each needs an entry in the
        /// neutral resx for the fallback to reach.
        /// </summary>
        public static string Messages_ServiceFaultCannotResolveFieldUnitType {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultCannotResolveFieldUnitType", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultCannotUpdateIRRInetServer {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultCannotUpdateIRRInetServer", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultCommunicationProblem {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultCommunicationProblem", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultDatabaseUpdate {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultDatabaseUpdate", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultInvalidParameter {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultInvalidParameter", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultNoFreeRowInFieldUnit {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultNoFreeRowInFieldUnit", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultNullParameter {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultNullParameter", resourceCulture);
            }
        }
        
        public static string Messages_ServiceFaultUnknownException {
            get {
                return ResourceManager.GetString("Messages_ServiceFaultUnknownException", resourceCulture);
            }
        }
        
        public static string Messages_UnsavedElements {
            get {
                return ResourceManager.GetString("Messages_UnsavedElements", resourceCulture);
            }
        }
        
        public static string Messages_UseByList {
            get {
                return ResourceManager.GetString("Messages_UseByList", resourceCulture);
            }
        }
        
        public static string Messages_UsedAsRouter {
            get {
                return ResourceManager.GetString("Messages_UsedAsRouter", resourceCulture);
            }
        }
        
        /// <summary>
        /// Meter, MeterAccChangeDetails and MeterDigitalInput start with the same word. Each
        /// property names its full key, so they cannot be confused at lookup time.
        /// </summary>
        public static string Meter {
            get {
                return ResourceManager.GetString("Meter", resourceCulture);
            }
        }
        
        public static string MeterAccChangeDetails {
            get {
                return ResourceManager.GetString("MeterAccChangeDetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// MeterDef_HWDefective and MeterDef_MeterHWFail are separate keys, as are
        /// MeterDef_MeterCommFail and the CommFailure keys of the PIU, Piccolo and Velvetro
        /// families.
        /// </summary>
        public static string MeterDef_HWDefective {
            get {
                return ResourceManager.GetString("MeterDef_HWDefective", resourceCulture);
            }
        }
        
        public static string MeterDef_MeterCommFail {
            get {
                return ResourceManager.GetString("MeterDef_MeterCommFail", resourceCulture);
            }
        }
        
        public static string MeterDef_MeterHWFail {
            get {
                return ResourceManager.GetString("MeterDef_MeterHWFail", resourceCulture);
            }
        }
        
        public static string MeterDigitalInput {
            get {
                return ResourceManager.GetString("MeterDigitalInput", resourceCulture);
            }
        }
        
        public static string MomentaryState {
            get {
                return ResourceManager.GetString("MomentaryState", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NetProtectAutoNameStart {
            get {
                return ResourceManager.GetString("NetProtectAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        /// The five NetProtectStatus_ keys are Alarm, Alarm_CommFailure, NotActive, Warning and
        /// Warning_CommFailure. A caller choosing among them by a rule's state must do that mapping
        /// itself.
        /// </summary>
        public static string NetProtectStatus_Alarm {
            get {
                return ResourceManager.GetString("NetProtectStatus_Alarm", resourceCulture);
            }
        }
        
        public static string NetProtectStatus_Alarm_CommFailure {
            get {
                return ResourceManager.GetString("NetProtectStatus_Alarm_CommFailure", resourceCulture);
            }
        }
        
        public static string NetProtectStatus_NotActive {
            get {
                return ResourceManager.GetString("NetProtectStatus_NotActive", resourceCulture);
            }
        }
        
        public static string NetProtectStatus_Warning {
            get {
                return ResourceManager.GetString("NetProtectStatus_Warning", resourceCulture);
            }
        }
        
        public static string NetProtectStatus_Warning_CommFailure {
            get {
                return ResourceManager.GetString("NetProtectStatus_Warning_CommFailure", resourceCulture);
            }
        }
        
        public static string NextCommand {
            get {
                return ResourceManager.GetString("NextCommand", resourceCulture);
            }
        }
        
        public static string NextCommandTime {
            get {
                return ResourceManager.GetString("NextCommandTime", resourceCulture);
            }
        }
        
        public static string NextStatus {
            get {
                return ResourceManager.GetString("NextStatus", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        /// NoAuthorityForTheOperation and the four No...Assignment keys begin with No, as does the
        /// key No itself. Each property names its whole key, so the short key No is never matched
        /// by prefix.
        /// </summary>
        public static string NoAuthorityForTheOperation {
            get {
                return ResourceManager.GetString("NoAuthorityForTheOperation", resourceCulture);
            }
        }
        
        public static string NoCropTypeAssignment {
            get {
                return ResourceManager.GetString("NoCropTypeAssignment", resourceCulture);
            }
        }
        
        public static string NoDomainAssignment {
            get {
                return ResourceManager.GetString("NoDomainAssignment", resourceCulture);
            }
        }
        
        public static string NoFieldUnitAssignment {
            get {
                return ResourceManager.GetString("NoFieldUnitAssignment", resourceCulture);
            }
        }
        
        public static string NoMainLineAssignment {
            get {
                return ResourceManager.GetString("NoMainLineAssignment", resourceCulture);
            }
        }
        
        public static string NormalRange {
            get {
                return ResourceManager.GetString("NormalRange", resourceCulture);
            }
        }
        
        public static string NumMeter {
            get {
                return ResourceManager.GetString("NumMeter", resourceCulture);
            }
        }
        
        public static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }
        
        /// <summary>
        /// Short common keys such as Name, No, Off, OK, On and Unknown are still exact,
        /// case-sensitive keys; under the default lookup, "Ok" would not find the OK entry.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string On {
            get {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }
        
        /// <summary>
        /// OpenFor, OpenInvalid and CloseInvalid above are separate entries, as are WrongOpen and
        /// WrongClosed at the end; none is built from another.
        /// </summary>
        public static string OpenFor {
            get {
                return ResourceManager.GetString("OpenFor", resourceCulture);
            }
        }
        
        public static string OpenInvalid {
            get {
                return ResourceManager.GetString("OpenInvalid", resourceCulture);
            }
        }
        
        public static string Operate {
            get {
                return ResourceManager.GetString("Operate", resourceCulture);
            }
        }
        
        public static string PhysicalConnectionPreview {
            get {
                return ResourceManager.GetString("PhysicalConnectionPreview", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PiccoloDef_ keys are an address key, six Failure_ keys and a module type key. The
        /// VelvetroDef_ keys below are a separate set, and matching suffixes do not make the two
        /// families share an entry.
        /// </summary>
        public static string PiccoloDef_Address {
            get {
                return ResourceManager.GetString("PiccoloDef_Address", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_ACFailure {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_ACFailure", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_BatteryLow {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_BatteryLow", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_CommFailure {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_CommFailure", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_DCFailure {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_DCFailure", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_OverCurrent {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_OverCurrent", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_SecondaryCommFailure {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_SecondaryCommFailure", resourceCulture);
            }
        }
        
        public static string PiccoloDef_Failure_VSOLNotValid {
            get {
                return ResourceManager.GetString("PiccoloDef_Failure_VSOLNotValid", resourceCulture);
            }
        }
        
        public static string PiccoloDef_ModuleType {
            get {
                return ResourceManager.GetString("PiccoloDef_ModuleType", resourceCulture);
            }
        }
        
        public static string PiccoloXR {
            get {
                return ResourceManager.GetString("PiccoloXR", resourceCulture);
            }
        }
        
        public static string PiccoloXR_Automatic {
            get {
                return ResourceManager.GetString("PiccoloXR_Automatic", resourceCulture);
            }
        }
        
        /// <summary>
        /// PIU and PIUCommFailure are written in capitals, while PiuDef_Address and
        /// PiuDef_Failure_CommFailure use mixed case. With the default case-sensitive lookup, each
        /// must match its resx key exactly as written here.
        /// </summary>
        public static string PIU {
            get {
                return ResourceManager.GetString("PIU", resourceCulture);
            }
        }
        
        public static string PIUCommFailure {
            get {
                return ResourceManager.GetString("PIUCommFailure", resourceCulture);
            }
        }
        
        public static string PiuDef_Address {
            get {
                return ResourceManager.GetString("PiuDef_Address", resourceCulture);
            }
        }
        
        public static string PiuDef_Failure_CommFailure {
            get {
                return ResourceManager.GetString("PiuDef_Failure_CommFailure", resourceCulture);
            }
        }
        
        /// <summary>
        /// PleaseWait, PleaseWaitForOtpMessage and PleaseWaitForOtpMessageByEmail are three whole
        /// keys; the longer ones are not built by appending to the shorter one.
        /// </summary>
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
        
        public static string PleaseWaitForOtpMessage {
            get {
                return ResourceManager.GetString("PleaseWaitForOtpMessage", resourceCulture);
            }
        }
        
        public static string PleaseWaitForOtpMessageByEmail {
            get {
                return ResourceManager.GetString("PleaseWaitForOtpMessageByEmail", resourceCulture);
            }
        }
        
        public static string Precipitation {
            get {
                return ResourceManager.GetString("Precipitation", resourceCulture);
            }
        }
        
        /// <summary>
        /// PrivateKey and PublicKey are only resource keys. Each property returns the text the resx
        /// stores under that key and holds no key material of its own.
        /// </summary>
        public static string PrivateKey {
            get {
                return ResourceManager.GetString("PrivateKey", resourceCulture);
            }
        }
        
        public static string ProblemInSYTAREXApplication {
            get {
                return ResourceManager.GetString("ProblemInSYTAREXApplication", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four ProjectDef_ keys are looked up singly. ProjectDef_WeekNumber is text like the
        /// rest, and no number is put into it here.
        /// </summary>
        public static string ProjectDef_SMS_Warning_NotEnabled {
            get {
                return ResourceManager.GetString("ProjectDef_SMS_Warning_NotEnabled", resourceCulture);
            }
        }
        
        public static string ProjectDef_SMSModemPort {
            get {
                return ResourceManager.GetString("ProjectDef_SMSModemPort", resourceCulture);
            }
        }
        
        public static string ProjectDef_Warning_EMailDefinition {
            get {
                return ResourceManager.GetString("ProjectDef_Warning_EMailDefinition", resourceCulture);
            }
        }
        
        public static string ProjectDef_WeekNumber {
            get {
                return ResourceManager.GetString("ProjectDef_WeekNumber", resourceCulture);
            }
        }
        
        public static string PublicKey {
            get {
                return ResourceManager.GetString("PublicKey", resourceCulture);
            }
        }
        
        public static string PulseUnit {
            get {
                return ResourceManager.GetString("PulseUnit", resourceCulture);
            }
        }
        
        public static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        
        public static string RainField {
            get {
                return ResourceManager.GetString("RainField", resourceCulture);
            }
        }
        
        /// <summary>
        /// RemoteSystem, RemoteSystem_On, RemoteSystem_Unknown and RemoteSystemStatus share a stem.
        /// RemoteFlagName is a separate key that happens to share the word Remote.
        /// </summary>
        public static string RemoteFlagName {
            get {
                return ResourceManager.GetString("RemoteFlagName", resourceCulture);
            }
        }
        
        public static string RemoteSystem {
            get {
                return ResourceManager.GetString("RemoteSystem", resourceCulture);
            }
        }
        
        public static string RemoteSystem_On {
            get {
                return ResourceManager.GetString("RemoteSystem_On", resourceCulture);
            }
        }
        
        public static string RemoteSystem_Unknown {
            get {
                return ResourceManager.GetString("RemoteSystem_Unknown", resourceCulture);
            }
        }
        
        public static string RemoteSystemStatus {
            get {
                return ResourceManager.GetString("RemoteSystemStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// State is a separate key from CurrentState and MomentaryState, and the shorter key is not
        /// a fallback for the longer ones.
        /// </summary>
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unknown is a separate entry from the longer unknown keys such as IFIStatus_UnknownStatus
        /// and RemoteSystem_Unknown, so changing one text leaves the others as they were.
        /// </summary>
        public static string Synced {
            get {
                return ResourceManager.GetString("Synced", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        public static string UserView_Enum_VisualTypes_MainLine {
            get {
                return ResourceManager.GetString("UserView_Enum_VisualTypes_MainLine", resourceCulture);
            }
        }
        
        /// <summary>
        /// The VelvetroDef_ keys include RouterId, as the ImpactDef_ keys do; each family's router
        /// id is its own entry.
        /// </summary>
        public static string VelvetroDef_Address {
            get {
                return ResourceManager.GetString("VelvetroDef_Address", resourceCulture);
            }
        }
        
        public static string VelvetroDef_Failure_ACFailure {
            get {
                return ResourceManager.GetString("VelvetroDef_Failure_ACFailure", resourceCulture);
            }
        }
        
        public static string VelvetroDef_Failure_BatteryLow {
            get {
                return ResourceManager.GetString("VelvetroDef_Failure_BatteryLow", resourceCulture);
            }
        }
        
        public static string VelvetroDef_Failure_CommFailure {
            get {
                return ResourceManager.GetString("VelvetroDef_Failure_CommFailure", resourceCulture);
            }
        }
        
        public static string VelvetroDef_Failure_DCFailure {
            get {
                return ResourceManager.GetString("VelvetroDef_Failure_DCFailure", resourceCulture);
            }
        }
        
        public static string VelvetroDef_Failure_OverCurrent {
            get {
                return ResourceManager.GetString("VelvetroDef_Failure_OverCurrent", resourceCulture);
            }
        }
        
        public static string VelvetroDef_Failure_VSOLNotValid {
            get {
                return ResourceManager.GetString("VelvetroDef_Failure_VSOLNotValid", resourceCulture);
            }
        }
        
        public static string VelvetroDef_ModuleType {
            get {
                return ResourceManager.GetString("VelvetroDef_ModuleType", resourceCulture);
            }
        }
        
        public static string VelvetroDef_RouterId {
            get {
                return ResourceManager.GetString("VelvetroDef_RouterId", resourceCulture);
            }
        }
        
        public static string WaterLevel {
            get {
                return ResourceManager.GetString("WaterLevel", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every property here, a key absent from the chosen culture's resources and from
        /// the neutral resx makes this property return null, which a caller showing the text must
        /// handle.
        /// </summary>
        public static string WrongClosed {
            get {
                return ResourceManager.GetString("WrongClosed", resourceCulture);
            }
        }
        
        public static string WrongOpen {
            get {
                return ResourceManager.GetString("WrongOpen", resourceCulture);
            }
        }
    }
}
