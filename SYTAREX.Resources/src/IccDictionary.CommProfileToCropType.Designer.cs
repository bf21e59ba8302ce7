#pragma warning disable 1591

namespace SYTAREX.Resources {
    
    
    public partial class IccDictionary {
        
        public static string CommProfileDef_HandshakeCenter_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeCenter_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_HandshakeTime {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeTime", resourceCulture);
            }
        }
        
        public static string CommProfileDef_HandshakeTime_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeTime_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_HandshakeTimeoutCommFail {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeTimeoutCommFail", resourceCulture);
            }
        }
        
        public static string CommProfileDef_HandshakeTimeoutCommFail_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeTimeoutCommFail_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_HandshakeTimeoutCommOK {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeTimeoutCommOK", resourceCulture);
            }
        }
        
        public static string CommProfileDef_HandshakeTimeoutCommOK_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_HandshakeTimeoutCommOK_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactMaxOpenTime {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactMaxOpenTime", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactMaxOpenTime_ColumnHeader {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactMaxOpenTime_ColumnHeader", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactMaxOpenTime_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactMaxOpenTime_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactRetries {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactRetries", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactRetries_ResendDelay {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactRetries_ResendDelay", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactRetriesLevel {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactRetriesLevel", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactRetriesLevel_ColumnHeader {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactRetriesLevel_ColumnHeader", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ImpactRetriesLevel_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_ImpactRetriesLevel_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_PingRate {
            get {
                return ResourceManager.GetString("CommProfileDef_PingRate", resourceCulture);
            }
        }
        
        public static string CommProfileDef_PingRate_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_PingRate_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioLinkRetries {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioLinkRetries", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioLinkRetries_ColumnHeader {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioLinkRetries_ColumnHeader", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioLinkWaitAnswer {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioLinkWaitAnswer", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioLinkWaitAnswer_ToolTip {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioLinkWaitAnswer_ToolTip", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioRetries {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioRetries", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioRetries_ResendDelay {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioRetries_ResendDelay", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioRetriesLevel {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioRetriesLevel", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioRetriesLevel_ColumnHeader {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioRetriesLevel_ColumnHeader", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioTODRespondTime {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioTODRespondTime", resourceCulture);
            }
        }
        
        public static string CommProfileDef_ScorpioTODUpdateTime {
            get {
                return ResourceManager.GetString("CommProfileDef_ScorpioTODUpdateTime", resourceCulture);
            }
        }
        
        public static string CommProfileDef_TabCenter {
            get {
                return ResourceManager.GetString("CommProfileDef_TabCenter", resourceCulture);
            }
        }
        
        public static string CommProfileDef_TabEvent {
            get {
                return ResourceManager.GetString("CommProfileDef_TabEvent", resourceCulture);
            }
        }
        
        public static string CommProfileDef_TabGeneral {
            get {
                return ResourceManager.GetString("CommProfileDef_TabGeneral", resourceCulture);
            }
        }
        
        public static string CommProfileDef_TabHandshake {
            get {
                return ResourceManager.GetString("CommProfileDef_TabHandshake", resourceCulture);
            }
        }
        
        public static string CommProfileDef_TabImpact {
            get {
                return ResourceManager.GetString("CommProfileDef_TabImpact", resourceCulture);
            }
        }
        
        public static string CommProfileDef_TabVelvetro {
            get {
                return ResourceManager.GetString("CommProfileDef_TabVelvetro", resourceCulture);
            }
        }
        
        public static string CommProfilesHeader {
            get {
                return ResourceManager.GetString("CommProfilesHeader", resourceCulture);
            }
        }
        
        public static string ConditionDef {
            get {
                return ResourceManager.GetString("ConditionDef", resourceCulture);
            }
        }
        
        public static string ConditionDef_AnalogCalcValue {
            get {
                return ResourceManager.GetString("ConditionDef_AnalogCalcValue", resourceCulture);
            }
        }
        
        public static string ConditionDef_ConditionAutoNameStart {
            get {
                return ResourceManager.GetString("ConditionDef_ConditionAutoNameStart", resourceCulture);
            }
        }
        
        public static string ConditionDef_ConditionDefinition {
            get {
                return ResourceManager.GetString("ConditionDef_ConditionDefinition", resourceCulture);
            }
        }
        
        public static string ConditionDef_DigitalCalcValue {
            get {
                return ResourceManager.GetString("ConditionDef_DigitalCalcValue", resourceCulture);
            }
        }
        
        public static string ConditionGroupDef_ConditionGroupAutoNameStart {
            get {
                return ResourceManager.GetString("ConditionGroupDef_ConditionGroupAutoNameStart", resourceCulture);
            }
        }
        
        public static string ConditionGroupDef_ConfirmDeleteCondition {
            get {
                return ResourceManager.GetString("ConditionGroupDef_ConfirmDeleteCondition", resourceCulture);
            }
        }
        
        public static string ConditionGroupDef_ConfirmDeleteGroup {
            get {
                return ResourceManager.GetString("ConditionGroupDef_ConfirmDeleteGroup", resourceCulture);
            }
        }
        
        public static string ConditionGroupDef_ConfirmDeleteGroupAllConditionInGroupWillDelete {
            get {
                return ResourceManager.GetString("ConditionGroupDef_ConfirmDeleteGroupAllConditionInGroupWillDelete", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AddConditionToolTip {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AddConditionToolTip", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AddGroupToolTip {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AddGroupToolTip", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AfterDateTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AfterDateTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AfterTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AfterTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AND {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AND", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AroundSunRise {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AroundSunRise", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AroundSunSet {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AroundSunSet", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AtDateTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AtDateTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_AtTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_AtTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_BeforeDateTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_BeforeDateTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_BeforeTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_BeforeTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_BetweenDateTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_BetweenDateTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_BetweenTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_BetweenTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_DateTime {
            get {
                return ResourceManager.GetString("ConditionProgramDef_DateTime", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_DeleteGroupToolTip {
            get {
                return ResourceManager.GetString("ConditionProgramDef_DeleteGroupToolTip", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_EnterEditMode {
            get {
                return ResourceManager.GetString("ConditionProgramDef_EnterEditMode", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_EntityId {
            get {
                return ResourceManager.GetString("ConditionProgramDef_EntityId", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_ExecuteFor {
            get {
                return ResourceManager.GetString("ConditionProgramDef_ExecuteFor", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_ExecuteFor_ToolTip {
            get {
                return ResourceManager.GetString("ConditionProgramDef_ExecuteFor_ToolTip", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_ExecuteIfActiveFor {
            get {
                return ResourceManager.GetString("ConditionProgramDef_ExecuteIfActiveFor", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_ExecuteIfActiveFor_ToolTip {
            get {
                return ResourceManager.GetString("ConditionProgramDef_ExecuteIfActiveFor_ToolTip", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_ExitEditMode {
            get {
                return ResourceManager.GetString("ConditionProgramDef_ExitEditMode", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_If {
            get {
                return ResourceManager.GetString("ConditionProgramDef_If", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_IfType {
            get {
                return ResourceManager.GetString("ConditionProgramDef_IfType", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_IfType_ToolTip {
            get {
                return ResourceManager.GetString("ConditionProgramDef_IfType_ToolTip", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_IfTypeIf {
            get {
                return ResourceManager.GetString("ConditionProgramDef_IfTypeIf", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_IfTypeIfOnlyIf {
            get {
                return ResourceManager.GetString("ConditionProgramDef_IfTypeIfOnlyIf", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_InAlarm {
            get {
                return ResourceManager.GetString("ConditionProgramDef_InAlarm", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_InFailure {
            get {
                return ResourceManager.GetString("ConditionProgramDef_InFailure", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_InFailureOrAlarm {
            get {
                return ResourceManager.GetString("ConditionProgramDef_InFailureOrAlarm", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_IS {
            get {
                return ResourceManager.GetString("ConditionProgramDef_IS", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_NotInAlarm {
            get {
                return ResourceManager.GetString("ConditionProgramDef_NotInAlarm", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_NotInFailure {
            get {
                return ResourceManager.GetString("ConditionProgramDef_NotInFailure", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_NotInFailureOrAlarm {
            get {
                return ResourceManager.GetString("ConditionProgramDef_NotInFailureOrAlarm", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_OR {
            get {
                return ResourceManager.GetString("ConditionProgramDef_OR", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_PeriodAfterSunRise {
            get {
                return ResourceManager.GetString("ConditionProgramDef_PeriodAfterSunRise", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_PeriodAfterSunSet {
            get {
                return ResourceManager.GetString("ConditionProgramDef_PeriodAfterSunSet", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_PeriodBeforeSunRise {
            get {
                return ResourceManager.GetString("ConditionProgramDef_PeriodBeforeSunRise", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_PeriodBeforeSunSet {
            get {
                return ResourceManager.GetString("ConditionProgramDef_PeriodBeforeSunSet", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_Remaining {
            get {
                return ResourceManager.GetString("ConditionProgramDef_Remaining", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_SendMessage {
            get {
                return ResourceManager.GetString("ConditionProgramDef_SendMessage", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_Setpoint {
            get {
                return ResourceManager.GetString("ConditionProgramDef_Setpoint", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_SetTo {
            get {
                return ResourceManager.GetString("ConditionProgramDef_SetTo", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_StartAfterSunRise {
            get {
                return ResourceManager.GetString("ConditionProgramDef_StartAfterSunRise", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_StartAfterSunSet {
            get {
                return ResourceManager.GetString("ConditionProgramDef_StartAfterSunSet", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_StartBeforeSunRise {
            get {
                return ResourceManager.GetString("ConditionProgramDef_StartBeforeSunRise", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_StartBeforeSunSet {
            get {
                return ResourceManager.GetString("ConditionProgramDef_StartBeforeSunSet", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_Then {
            get {
                return ResourceManager.GetString("ConditionProgramDef_Then", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_Time {
            get {
                return ResourceManager.GetString("ConditionProgramDef_Time", resourceCulture);
            }
        }
        
        public static string ConditionProgramDef_To {
            get {
                return ResourceManager.GetString("ConditionProgramDef_To", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_ChangeAnalogOutputValue {
            get {
                return ResourceManager.GetString("ConditionProgramThen_ChangeAnalogOutputValue", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_ChangeDigitalOutputState {
            get {
                return ResourceManager.GetString("ConditionProgramThen_ChangeDigitalOutputState", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_ChangeExternalFlagState {
            get {
                return ResourceManager.GetString("ConditionProgramThen_ChangeExternalFlagState", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_ClearAlarms {
            get {
                return ResourceManager.GetString("ConditionProgramThen_ClearAlarms", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_DetailsButton {
            get {
                return ResourceManager.GetString("ConditionProgramThen_DetailsButton", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_LogEvent {
            get {
                return ResourceManager.GetString("ConditionProgramThen_LogEvent", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_LogFailureEvent {
            get {
                return ResourceManager.GetString("ConditionProgramThen_LogFailureEvent", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_Message {
            get {
                return ResourceManager.GetString("ConditionProgramThen_Message", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_MessageHeader {
            get {
                return ResourceManager.GetString("ConditionProgramThen_MessageHeader", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_SendEmail {
            get {
                return ResourceManager.GetString("ConditionProgramThen_SendEmail", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_SendMessage {
            get {
                return ResourceManager.GetString("ConditionProgramThen_SendMessage", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_SendSMS {
            get {
                return ResourceManager.GetString("ConditionProgramThen_SendSMS", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_Warning_EnterMessage {
            get {
                return ResourceManager.GetString("ConditionProgramThen_Warning_EnterMessage", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_Warning_SelectDomain {
            get {
                return ResourceManager.GetString("ConditionProgramThen_Warning_SelectDomain", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_Warning_SelectFieldUnit {
            get {
                return ResourceManager.GetString("ConditionProgramThen_Warning_SelectFieldUnit", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_Warning_SelectTarget {
            get {
                return ResourceManager.GetString("ConditionProgramThen_Warning_SelectTarget", resourceCulture);
            }
        }
        
        public static string ConditionProgramThen_Warning_SelectUser {
            get {
                return ResourceManager.GetString("ConditionProgramThen_Warning_SelectUser", resourceCulture);
            }
        }
        
        public static string CondtionProgramDef_DoDeleteCondition {
            get {
                return ResourceManager.GetString("CondtionProgramDef_DoDeleteCondition", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string ConfirmClearMultipleAlarms {
            get {
                return ResourceManager.GetString("ConfirmClearMultipleAlarms", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteSelectedItem {
            get {
                return ResourceManager.GetString("ConfirmDeleteSelectedItem", resourceCulture);
            }
        }
        
        public static string ConnectionInfo {
            get {
                return ResourceManager.GetString("ConnectionInfo", resourceCulture);
            }
        }
        
        public static string Constant {
            get {
                return ResourceManager.GetString("Constant", resourceCulture);
            }
        }
        
        public static string ConsumerPointColor_Brown {
            get {
                return ResourceManager.GetString("ConsumerPointColor_Brown", resourceCulture);
            }
        }
        
        public static string ConsumerPointColor_Fuchsia {
            get {
                return ResourceManager.GetString("ConsumerPointColor_Fuchsia", resourceCulture);
            }
        }
        
        public static string ConsumerPointColor_SkyBlue {
            get {
                return ResourceManager.GetString("ConsumerPointColor_SkyBlue", resourceCulture);
            }
        }
        
        public static string ConsumerPointColor_SlateBlue {
            get {
                return ResourceManager.GetString("ConsumerPointColor_SlateBlue", resourceCulture);
            }
        }
        
        public static string ConsumerPointColor_YellowGreen {
            get {
                return ResourceManager.GetString("ConsumerPointColor_YellowGreen", resourceCulture);
            }
        }
        
        public static string Consumption {
            get {
                return ResourceManager.GetString("Consumption", resourceCulture);
            }
        }
        
        public static string Controller {
            get {
                return ResourceManager.GetString("Controller", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CropType_ChangeFactorToolTip {
            get {
                return ResourceManager.GetString("CropType_ChangeFactorToolTip", resourceCulture);
            }
        }
        
        public static string CropType_DailyFactorUnits {
            get {
                return ResourceManager.GetString("CropType_DailyFactorUnits", resourceCulture);
            }
        }
        
        public static string CropType_DailyUserFactor {
            get {
                return ResourceManager.GetString("CropType_DailyUserFactor", resourceCulture);
            }
        }
        
        public static string CropType_DoUpdateAllProgramsDetails {
            get {
                return ResourceManager.GetString("CropType_DoUpdateAllProgramsDetails", resourceCulture);
            }
        }
        
        public static string CropType_DoUpdatePrograms {
            get {
                return ResourceManager.GetString("CropType_DoUpdatePrograms", resourceCulture);
            }
        }
        
        public static string CropType_DoUpdateProgramsDetails {
            get {
                return ResourceManager.GetString("CropType_DoUpdateProgramsDetails", resourceCulture);
            }
        }
        
        public static string CropType_DoUpdateRelevantPrograms {
            get {
                return ResourceManager.GetString("CropType_DoUpdateRelevantPrograms", resourceCulture);
            }
        }
        
        public static string CropType_SetFactor {
            get {
                return ResourceManager.GetString("CropType_SetFactor", resourceCulture);
            }
        }
        
        public static string CropType_UpdateAllProgramsFailed {
            get {
                return ResourceManager.GetString("CropType_UpdateAllProgramsFailed", resourceCulture);
            }
        }
        
        public static string CropType_UpdateAllProgramSuccessful {
            get {
                return ResourceManager.GetString("CropType_UpdateAllProgramSuccessful", resourceCulture);
            }
        }
        
        public static string CropType_UpdateProgramsFailed {
            get {
                return ResourceManager.GetString("CropType_UpdateProgramsFailed", resourceCulture);
            }
        }
        
        public static string CropTypeAutoNameStart {
            get {
                return ResourceManager.GetString("CropTypeAutoNameStart", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypePrograms {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypePrograms", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypePrograms_Description {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypePrograms_Description", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypePrograms_Name {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypePrograms_Name", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypeStations {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypeStations", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypeStations_Description {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypeStations_Description", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypeStations_Name {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypeStations_Name", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CropTypeUsersList {
            get {
                return ResourceManager.GetString("CropTypeDef_CropTypeUsersList", resourceCulture);
            }
        }
        
        public static string CropTypeDef_CurrentUserFactor {
            get {
                return ResourceManager.GetString("CropTypeDef_CurrentUserFactor", resourceCulture);
            }
        }
        
        public static string CropTypeDef_DefaultDepth {
            get {
                return ResourceManager.GetString("CropTypeDef_DefaultDepth", resourceCulture);
            }
        }
        
        public static string CropTypeDef_DepthText {
            get {
                return ResourceManager.GetString("CropTypeDef_DepthText", resourceCulture);
            }
        }
        
        public static string CropTypeDef_EditCropTypeUser {
            get {
                return ResourceManager.GetString("CropTypeDef_EditCropTypeUser", resourceCulture);
            }
        }
        
        public static string CropTypeDef_Enable {
            get {
                return ResourceManager.GetString("CropTypeDef_Enable", resourceCulture);
            }
        }
        
        public static string CropTypeDef_ErrorUserMaySelectOnlyOnce {
            get {
                return ResourceManager.GetString("CropTypeDef_ErrorUserMaySelectOnlyOnce", resourceCulture);
            }
        }
        
        public static string CropTypeDef_FormattedCurrentFactor {
            get {
                return ResourceManager.GetString("CropTypeDef_FormattedCurrentFactor", resourceCulture);
            }
        }
        
        public static string CropTypeDef_FormattedLastTimeFactorChanged {
            get {
                return ResourceManager.GetString("CropTypeDef_FormattedLastTimeFactorChanged", resourceCulture);
            }
        }
        
        public static string CropTypeDef_Header {
            get {
                return ResourceManager.GetString("CropTypeDef_Header", resourceCulture);
            }
        }
        
        public static string CropTypeDef_HoursToDefault {
            get {
                return ResourceManager.GetString("CropTypeDef_HoursToDefault", resourceCulture);
            }
        }
        
        public static string CropTypeDef_HoursToDefaultType {
            get {
                return ResourceManager.GetString("CropTypeDef_HoursToDefaultType", resourceCulture);
            }
        }
        
        public static string CropTypeDef_InfoText {
            get {
                return ResourceManager.GetString("CropTypeDef_InfoText", resourceCulture);
            }
        }
        
        public static string CropTypeDef_KcText {
            get {
                return ResourceManager.GetString("CropTypeDef_KcText", resourceCulture);
            }
        }
        
        public static string CropTypeDef_LastDepth {
            get {
                return ResourceManager.GetString("CropTypeDef_LastDepth", resourceCulture);
            }
        }
        
        public static string CropTypeDef_MaximumFactor {
            get {
                return ResourceManager.GetString("CropTypeDef_MaximumFactor", resourceCulture);
            }
        }
        
        public static string CropTypeDef_MinimumFactor {
            get {
                return ResourceManager.GetString("CropTypeDef_MinimumFactor", resourceCulture);
            }
        }
        
        public static string CropTypeDef_NoStations {
            get {
                return ResourceManager.GetString("CropTypeDef_NoStations", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthDefaultDayInterval {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthDefaultDayInterval", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthDescription {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthDescription", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthEnable {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthEnable", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthHoursToDefaultType {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthHoursToDefaultType", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthInDefault {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthInDefault", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthIntervalBetweenCycles {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthIntervalBetweenCycles", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthName {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthName", resourceCulture);
            }
        }
        
        public static string CropTypeDef_OutsideDepthNumberOfCycles {
            get {
                return ResourceManager.GetString("CropTypeDef_OutsideDepthNumberOfCycles", resourceCulture);
            }
        }
        
        public static string CropTypeDef_PeriodType_Days {
            get {
                return ResourceManager.GetString("CropTypeDef_PeriodType_Days", resourceCulture);
            }
        }
        
        public static string CropTypeDef_PeriodType_Hours {
            get {
                return ResourceManager.GetString("CropTypeDef_PeriodType_Hours", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabDepth {
            get {
                return ResourceManager.GetString("CropTypeDef_TabDepth", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabKc {
            get {
                return ResourceManager.GetString("CropTypeDef_TabKc", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabOutsideDepth {
            get {
                return ResourceManager.GetString("CropTypeDef_TabOutsideDepth", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabProgramsByControl {
            get {
                return ResourceManager.GetString("CropTypeDef_TabProgramsByControl", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabStations {
            get {
                return ResourceManager.GetString("CropTypeDef_TabStations", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabUserFactors {
            get {
                return ResourceManager.GetString("CropTypeDef_TabUserFactors", resourceCulture);
            }
        }
        
        public static string CropTypeDef_TabWaterDistributionQuota {
            get {
                return ResourceManager.GetString("CropTypeDef_TabWaterDistributionQuota", resourceCulture);
            }
        }
        
        public static string CropTypeFilter_100PercentOnly {
            get {
                return ResourceManager.GetString("CropTypeFilter_100PercentOnly", resourceCulture);
            }
        }
        
        public static string CropTypeFilter_Lower100Percent {
            get {
                return ResourceManager.GetString("CropTypeFilter_Lower100Percent", resourceCulture);
            }
        }
        
        public static string CropTypeFilter_More100Percent {
            get {
                return ResourceManager.GetString("CropTypeFilter_More100Percent", resourceCulture);
            }
        }
        
        public static string CropTypeName {
            get {
                return ResourceManager.GetString("CropTypeName", resourceCulture);
            }
        }
        
        public static string CropTypeStatus_SetFactor {
            get {
                return ResourceManager.GetString("CropTypeStatus_SetFactor", resourceCulture);
            }
        }
    }
}
