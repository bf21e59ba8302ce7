namespace SYTAREX.Resources {
    using System;
    
    
    public partial class IccDictionary {

        /// <summary>
        ///   Looks up a localized string similar to Set digital output at {0} availability {1}% for {2} seconds.
        /// </summary>
        public static string ScheduledTask_Action_DigitalOutputChangeEfficiency {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_DigitalOutputChangeEfficiency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear alarms at domain {0}.
        /// </summary>
        public static string ScheduledTask_Action_DomainClearAlarms {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_DomainClearAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear alarms at field unit {0}.
        /// </summary>
        public static string ScheduledTask_Action_FieldUnitClearAlarms {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_FieldUnitClearAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Irrigate group {0} for {1} days.
        /// </summary>
        public static string ScheduledTask_Action_IrrigateGroup {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_IrrigateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Irrigate program {0} for {1} days.
        /// </summary>
        public static string ScheduledTask_Action_IrrigateProgram {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_IrrigateProgram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change control type at domain {0} to {1}.
        /// </summary>
        public static string ScheduledTask_Action_OpDomainChangeUserFactor {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_OpDomainChangeUserFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open digital output {0} for {1} seconds.
        /// </summary>
        public static string ScheduledTask_Action_OpenDigitalOutput {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_OpenDigitalOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change control type for irrigation program {0} to {1}.
        /// </summary>
        public static string ScheduledTask_Action_ProgramChangeControlType {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_ProgramChangeControlType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start fertilization pump.
        /// </summary>
        public static string ScheduledTask_Action_ResumeFertPump {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_ResumeFertPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume domain {0}.
        /// </summary>
        public static string ScheduledTask_Action_ResumeOpDomain {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_ResumeOpDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open main line.
        /// </summary>
        public static string ScheduledTask_Action_RunMainLine {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_RunMainLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop fertilization pump.
        /// </summary>
        public static string ScheduledTask_Action_StopFertPump {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_StopFertPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop main line.
        /// </summary>
        public static string ScheduledTask_Action_StopMainLine {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_StopMainLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pause domain {0} for {1} minutes.
        /// </summary>
        public static string ScheduledTask_Action_StopOpDomain {
            get {
                return ResourceManager.GetString("ScheduledTask_Action_StopOpDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel schedule when the operator close the valve manually.
        /// </summary>
        public static string ScheduledTask_AutoCloseValveAfterManualOpen {
            get {
                return ResourceManager.GetString("ScheduledTask_AutoCloseValveAfterManualOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume fertilization pump after current programs completed.
        /// </summary>
        public static string ScheduledTask_AutoResumeFertPumpAfterPause {
            get {
                return ResourceManager.GetString("ScheduledTask_AutoResumeFertPumpAfterPause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resume main line valves after programs completion.
        /// </summary>
        public static string ScheduledTask_AutoRunMainLineAfterStop {
            get {
                return ResourceManager.GetString("ScheduledTask_AutoRunMainLineAfterStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run now.
        /// </summary>
        public static string ScheduledTask_RunNow {
            get {
                return ResourceManager.GetString("ScheduledTask_RunNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runs this task immediately, regardless of the schedules.
        /// </summary>
        public static string ScheduledTask_RunNow_ToolTip {
            get {
                return ResourceManager.GetString("ScheduledTask_RunNow_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An action for the task might have failed. Please check details in Event log by clicking on Show event or Show Event from the list item&apos;s context menu..
        /// </summary>
        public static string ScheduledTask_RunNowFailure {
            get {
                return ResourceManager.GetString("ScheduledTask_RunNowFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to run the selected task right now?.
        /// </summary>
        public static string ScheduledTask_SampleNowYesNoDetails {
            get {
                return ResourceManager.GetString("ScheduledTask_SampleNowYesNoDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The task will run shortly.
        /// </summary>
        public static string ScheduledTask_TaskWillRunShortly {
            get {
                return ResourceManager.GetString("ScheduledTask_TaskWillRunShortly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scheduling of {0}.
        /// </summary>
        public static string ScheduledTaskAutoNameStart {
            get {
                return ResourceManager.GetString("ScheduledTaskAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        public static string ScheduledTaskDef_ActionType {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_ActionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created:.
        /// </summary>
        public static string ScheduledTaskDef_Created {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily.
        /// </summary>
        public static string ScheduledTaskDef_Daily {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_Daily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scheduled Task Definition.
        /// </summary>
        public static string ScheduledTaskDef_Header {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Task is shortly running and a new task cannot be started..
        /// </summary>
        public static string ScheduledTaskDef_InfoText {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_InfoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Day.
        /// </summary>
        public static string ScheduledTaskDef_LastMonthDay {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_LastMonthDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Run:.
        /// </summary>
        public static string ScheduledTaskDef_LastRunTime {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_LastRunTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        public static string ScheduledTaskDef_Monthly {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Run:.
        /// </summary>
        public static string ScheduledTaskDef_NextRunTime {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_NextRunTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once.
        /// </summary>
        public static string ScheduledTaskDef_Once {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_Once", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run At:.
        /// </summary>
        public static string ScheduledTaskDef_RunAt {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_RunAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string ScheduledTaskDef_ScheduleType {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_ScheduleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        public static string ScheduledTaskDef_TabAction {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_TabAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string ScheduledTaskDef_TabSchedule {
            get {
                return ResourceManager.GetString("ScheduledTaskDef_TabSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Failure&gt;.
        /// </summary>
        public static string ScheduledTaskStatus_Failure {
            get {
                return ResourceManager.GetString("ScheduledTaskStatus_Failure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Failure - Invalid schedule&gt;.
        /// </summary>
        public static string ScheduledTaskStatus_FailureInvalidSchedule {
            get {
                return ResourceManager.GetString("ScheduledTaskStatus_FailureInvalidSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Invalid task&gt;.
        /// </summary>
        public static string ScheduledTaskStatus_InvalidTask {
            get {
                return ResourceManager.GetString("ScheduledTaskStatus_InvalidTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to run the selected task right now?.
        /// </summary>
        public static string ScheduleTask_RunNowYesNo {
            get {
                return ResourceManager.GetString("ScheduleTask_RunNowYesNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scheduled Task {0}.
        /// </summary>
        public static string ScheduleTaskDef_Header {
            get {
                return ResourceManager.GetString("ScheduleTaskDef_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scorpio.
        /// </summary>
        public static string Scorpio {
            get {
                return ResourceManager.GetString("Scorpio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search....
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No more matches found..
        /// </summary>
        public static string Search_NoMoreMatches {
            get {
                return ResourceManager.GetString("Search_NoMoreMatches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search.
        /// </summary>
        public static string SearchButton_ToolTip {
            get {
                return ResourceManager.GetString("SearchButton_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search next.
        /// </summary>
        public static string SearchNext {
            get {
                return ResourceManager.GetString("SearchNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search Options.
        /// </summary>
        public static string SearchOptions {
            get {
                return ResourceManager.GetString("SearchOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search previous.
        /// </summary>
        public static string SearchPrevious {
            get {
                return ResourceManager.GetString("SearchPrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select consumer point.
        /// </summary>
        public static string SelectConsumerPoint {
            get {
                return ResourceManager.GetString("SelectConsumerPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select crop type.
        /// </summary>
        public static string SelectCropType {
            get {
                return ResourceManager.GetString("SelectCropType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select distribution node.
        /// </summary>
        public static string SelectDistNode {
            get {
                return ResourceManager.GetString("SelectDistNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select field unit.
        /// </summary>
        public static string SelectFieldUnit {
            get {
                return ResourceManager.GetString("SelectFieldUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select irrigation type.
        /// </summary>
        public static string SelectIrrigationType {
            get {
                return ResourceManager.GetString("SelectIrrigationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select on map.
        /// </summary>
        public static string SelectOnMap {
            get {
                return ResourceManager.GetString("SelectOnMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select scope.
        /// </summary>
        public static string SelectScope {
            get {
                return ResourceManager.GetString("SelectScope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a scope from the drop down list.
        /// </summary>
        public static string SelectScope_ToolTip {
            get {
                return ResourceManager.GetString("SelectScope_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select statuses.
        /// </summary>
        public static string SelectStatuses {
            get {
                return ResourceManager.GetString("SelectStatuses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select water association.
        /// </summary>
        public static string SelectWaterAssoc {
            get {
                return ResourceManager.GetString("SelectWaterAssoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select water source.
        /// </summary>
        public static string SelectWaterSource {
            get {
                return ResourceManager.GetString("SelectWaterSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select water delivery association.
        /// </summary>
        public static string SelectWDWaterAssoc {
            get {
                return ResourceManager.GetString("SelectWDWaterAssoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the working folder we wat to proceed..
        /// </summary>
        public static string SelectWorkingFolderTooltip {
            get {
                return ResourceManager.GetString("SelectWorkingFolderTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send App Link For Android.
        /// </summary>
        public static string SendAppLinkForAndroid {
            get {
                return ResourceManager.GetString("SendAppLinkForAndroid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send App Link For IPhone.
        /// </summary>
        public static string SendAppLinkForIPhone {
            get {
                return ResourceManager.GetString("SendAppLinkForIPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send by.
        /// </summary>
        public static string SendBy {
            get {
                return ResourceManager.GetString("SendBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email.
        /// </summary>
        public static string SendEmail {
            get {
                return ResourceManager.GetString("SendEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email and sms.
        /// </summary>
        public static string SendEmailAndSms {
            get {
                return ResourceManager.GetString("SendEmailAndSms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bad command sequence.
        /// </summary>
        public static string SendMessage_Email_Error_BadCommandSequence {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_BadCommandSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host computer is not authorize to send an user message..
        /// </summary>
        public static string SendMessage_Email_Error_HostNotAuthorizeClient {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_HostNotAuthorizeClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A service to send email is not available..
        /// </summary>
        public static string SendMessage_Email_Error_HostNotAvailable {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_HostNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host not recognizes the command..
        /// </summary>
        public static string SendMessage_Email_Error_HostNotRecognizeCommand {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_HostNotRecognizeCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host not support the specified parameter..
        /// </summary>
        public static string SendMessage_Email_Error_HostNotSupportTheSpecifiedParameter {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_HostNotSupportTheSpecifiedParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host rejects client..
        /// </summary>
        public static string SendMessage_Email_Error_HostRejectClient {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_HostRejectClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TLS transaction are required to finish the transaction..
        /// </summary>
        public static string SendMessage_Email_Error_HostRequireTLS {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_HostRequireTLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mailbox is busy. Try again later..
        /// </summary>
        public static string SendMessage_Email_Error_MailboxBusy {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_MailboxBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mailbox is full..
        /// </summary>
        public static string SendMessage_Email_Error_MailboxFull {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_MailboxFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mailbox name is not valid..
        /// </summary>
        public static string SendMessage_Email_Error_MailboxNameNotValid {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_MailboxNameNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mailbox does not exists..
        /// </summary>
        public static string SendMessage_Email_Error_MailboxNotExists {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_MailboxNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mailbox was not found..
        /// </summary>
        public static string SendMessage_Email_Error_MailboxNotFound {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_MailboxNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp server address is not valid..
        /// </summary>
        public static string SendMessage_Email_Error_SmtpServerAddressIsInvalid {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SmtpServerAddressIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp server does not support the operation..
        /// </summary>
        public static string SendMessage_Email_Error_SmtpServerNotSupportTheOperation {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SmtpServerNotSupportTheOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp server port is not valid..
        /// </summary>
        public static string SendMessage_Email_Error_SmtpServerPortIsInvalid {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SmtpServerPortIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp server require authentication to send the message..
        /// </summary>
        public static string SendMessage_Email_Error_SmtpServerRequireLoginPassword {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SmtpServerRequireLoginPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp server does not have enough storage to process the command..
        /// </summary>
        public static string SendMessage_Email_Error_SmtpServiceInsufficientStorage {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SmtpServiceInsufficientStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smtp server not available..
        /// </summary>
        public static string SendMessage_Email_Error_SmtpServiceNotAvailable {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SmtpServiceNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Syntax error in parameters or arguments..
        /// </summary>
        public static string SendMessage_Email_Error_SyntaxError {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_SyntaxError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction failed..
        /// </summary>
        public static string SendMessage_Email_Error_TransactionFailed {
            get {
                return ResourceManager.GetString("SendMessage_Email_Error_TransactionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email for {0} failed. {1}.
        /// </summary>
        public static string SendMessage_Email_Failure {
            get {
                return ResourceManager.GetString("SendMessage_Email_Failure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid SMSC number..
        /// </summary>
        public static string SendMessage_SMS_Error_InvalidSMSC {
            get {
                return ResourceManager.GetString("SendMessage_SMS_Error_InvalidSMSC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid SMS Modem port..
        /// </summary>
        public static string SendMessage_SMS_Error_ModemPortInvalid {
            get {
                return ResourceManager.GetString("SendMessage_SMS_Error_ModemPortInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send sms for {0} failed. {1}.
        /// </summary>
        public static string SendMessage_SMS_Failure {
            get {
                return ResourceManager.GetString("SendMessage_SMS_Failure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send sms.
        /// </summary>
        public static string SendSms {
            get {
                return ResourceManager.GetString("SendSms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send user info.
        /// </summary>
        public static string SendUserInfo {
            get {
                return ResourceManager.GetString("SendUserInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor.
        /// </summary>
        public static string Sensor {
            get {
                return ResourceManager.GetString("Sensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defective hardware.
        /// </summary>
        public static string SensorDef_HWDefective {
            get {
                return ResourceManager.GetString("SensorDef_HWDefective", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication failure for meter.
        /// </summary>
        public static string SensorDef_MeterCommFail {
            get {
                return ResourceManager.GetString("SensorDef_MeterCommFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hardware failure for meter.
        /// </summary>
        public static string SensorDef_MeterHWFail {
            get {
                return ResourceManager.GetString("SensorDef_MeterHWFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor DI.
        /// </summary>
        public static string SensorDI {
            get {
                return ResourceManager.GetString("SensorDI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor Digital Input.
        /// </summary>
        public static string SensorDigitalInput {
            get {
                return ResourceManager.GetString("SensorDigitalInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor status for {0}.
        /// </summary>
        public static string SensorStatus_QuickInfo {
            get {
                return ResourceManager.GetString("SensorStatus_QuickInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensors.
        /// </summary>
        public static string SensorTable {
            get {
                return ResourceManager.GetString("SensorTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter: Radial hall type.
        /// </summary>
        public static string SensorType_0 {
            get {
                return ResourceManager.GetString("SensorType_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter: Rikkeb type.
        /// </summary>
        public static string SensorType_1 {
            get {
                return ResourceManager.GetString("SensorType_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital input pulse counter value.
        /// </summary>
        public static string SensorType_11 {
            get {
                return ResourceManager.GetString("SensorType_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital input state pulse counter value.
        /// </summary>
        public static string SensorType_12 {
            get {
                return ResourceManager.GetString("SensorType_12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure sensor.
        /// </summary>
        public static string SensorType_2 {
            get {
                return ResourceManager.GetString("SensorType_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Differential pressure sensor.
        /// </summary>
        public static string SensorType_21 {
            get {
                return ResourceManager.GetString("SensorType_21", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filtration pressure sensor.
        /// </summary>
        public static string SensorType_22 {
            get {
                return ResourceManager.GetString("SensorType_22", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature and humidity.
        /// </summary>
        public static string SensorType_3 {
            get {
                return ResourceManager.GetString("SensorType_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string SensorType_31 {
            get {
                return ResourceManager.GetString("SensorType_31", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Humidity.
        /// </summary>
        public static string SensorType_32 {
            get {
                return ResourceManager.GetString("SensorType_32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pH and EC.
        /// </summary>
        public static string SensorType_4 {
            get {
                return ResourceManager.GetString("SensorType_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Irrigation pH concentration.
        /// </summary>
        public static string SensorType_41 {
            get {
                return ResourceManager.GetString("SensorType_41", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Irrigation EC concentration.
        /// </summary>
        public static string SensorType_42 {
            get {
                return ResourceManager.GetString("SensorType_42", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filtration pH concentration.
        /// </summary>
        public static string SensorType_51 {
            get {
                return ResourceManager.GetString("SensorType_51", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filtration EC concentration.
        /// </summary>
        public static string SensorType_52 {
            get {
                return ResourceManager.GetString("SensorType_52", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil temperature sensor.
        /// </summary>
        public static string SensorType_61 {
            get {
                return ResourceManager.GetString("SensorType_61", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil water tension sensor.
        /// </summary>
        public static string SensorType_62 {
            get {
                return ResourceManager.GetString("SensorType_62", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil witter content sensor - FDR.
        /// </summary>
        public static string SensorType_63 {
            get {
                return ResourceManager.GetString("SensorType_63", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil witter content sensor.
        /// </summary>
        public static string SensorType_64 {
            get {
                return ResourceManager.GetString("SensorType_64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil EC.
        /// </summary>
        public static string SensorType_71 {
            get {
                return ResourceManager.GetString("SensorType_71", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil K.
        /// </summary>
        public static string SensorType_72 {
            get {
                return ResourceManager.GetString("SensorType_72", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soil NO3.
        /// </summary>
        public static string SensorType_73 {
            get {
                return ResourceManager.GetString("SensorType_73", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server address.
        /// </summary>
        public static string ServerAddress {
            get {
                return ResourceManager.GetString("ServerAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server configuration.
        /// </summary>
        public static string ServerConfiguration {
            get {
                return ResourceManager.GetString("ServerConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected folder is not compatible with software..
        /// </summary>
        public static string ServerConfiguration_CannotUpgradeFolder {
            get {
                return ResourceManager.GetString("ServerConfiguration_CannotUpgradeFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move the project. .
        /// </summary>
        public static string ServerConfiguration_MoveProject {
            get {
                return ResourceManager.GetString("ServerConfiguration_MoveProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected folder is not compatible with software and need an upgrade operation..
        /// </summary>
        public static string ServerConfiguration_MustUpgradeFolder {
            get {
                return ResourceManager.GetString("ServerConfiguration_MustUpgradeFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrade the project to a new version. .
        /// </summary>
        public static string ServerConfiguration_UpgradeProjectVersionTo {
            get {
                return ResourceManager.GetString("ServerConfiguration_UpgradeProjectVersionTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Administrator privileges required to manage server.
        /// </summary>
        public static string ServerControler_AdminRequire {
            get {
                return ResourceManager.GetString("ServerControler_AdminRequire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup project.
        /// </summary>
        public static string ServerControler_BackupProject {
            get {
                return ResourceManager.GetString("ServerControler_BackupProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot change server paraters while server is running.
        /// </summary>
        public static string ServerControler_CannotChangeParametersWhileServerRun {
            get {
                return ResourceManager.GetString("ServerControler_CannotChangeParametersWhileServerRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create Application Data folder.
        /// </summary>
        public static string ServerControler_CannotCreateApplicationDataFolder {
            get {
                return ResourceManager.GetString("ServerControler_CannotCreateApplicationDataFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client Parameters are incompatible with application version..
        /// </summary>
        public static string ServerControler_CannotReadClientParameters {
            get {
                return ResourceManager.GetString("ServerControler_CannotReadClientParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client Parameters is incompatible with application version..
        /// </summary>
        public static string ServerControler_CannotReadClientParametersRecreate {
            get {
                return ResourceManager.GetString("ServerControler_CannotReadClientParametersRecreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete logs.
        /// </summary>
        public static string ServerControler_DeleteEventLogs {
            get {
                return ResourceManager.GetString("ServerControler_DeleteEventLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete event logs older than selected period.
        /// </summary>
        public static string ServerControler_DeleteEventLogs_Tooltip {
            get {
                return ResourceManager.GetString("ServerControler_DeleteEventLogs_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure that you want to delete all events older than the selected period?.
        /// </summary>
        public static string ServerControler_DeleteEventLogsMessage {
            get {
                return ResourceManager.GetString("ServerControler_DeleteEventLogsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Project.
        /// </summary>
        public static string ServerControler_DeleteProject {
            get {
                return ResourceManager.GetString("ServerControler_DeleteProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete sensors history.
        /// </summary>
        public static string ServerControler_DeleteSensorsHistory {
            get {
                return ResourceManager.GetString("ServerControler_DeleteSensorsHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete data form sensor history dated before selected date.
        /// </summary>
        public static string ServerControler_DeleteSensorsHistory_tooltip {
            get {
                return ResourceManager.GetString("ServerControler_DeleteSensorsHistory_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to delete sensor history dated before {0}?.
        /// </summary>
        public static string ServerControler_DeleteSensorsHistoryMessage {
            get {
                return ResourceManager.GetString("ServerControler_DeleteSensorsHistoryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get database SQL script.
        /// </summary>
        public static string ServerControler_GetDatabaseScript {
            get {
                return ResourceManager.GetString("ServerControler_GetDatabaseScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maintenance project.
        /// </summary>
        public static string ServerControler_MaintenanceProject {
            get {
                return ResourceManager.GetString("ServerControler_MaintenanceProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pack points accumulation history.
        /// </summary>
        public static string ServerControler_PackAccumulationHistory {
            get {
                return ResourceManager.GetString("ServerControler_PackAccumulationHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pack meters and valves accumulation, keep on day sample for each day.
        /// </summary>
        public static string ServerControler_PackAccumulationHistory_Tooltip {
            get {
                return ResourceManager.GetString("ServerControler_PackAccumulationHistory_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to cumulate meters and valves accumulation history older than {0}?.
        /// </summary>
        public static string ServerControler_PackMetersAccumulationHistoryMessage {
            get {
                return ResourceManager.GetString("ServerControler_PackMetersAccumulationHistoryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pack History.
        /// </summary>
        public static string ServerControler_PackSensorsHistory {
            get {
                return ResourceManager.GetString("ServerControler_PackSensorsHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pack sensors history, keep sample at sample time.
        /// </summary>
        public static string ServerControler_PackSensorsHistory_Tooltip {
            get {
                return ResourceManager.GetString("ServerControler_PackSensorsHistory_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to delete sensor history older than {0} ?.
        /// </summary>
        public static string ServerControler_PackSensorsHistoryDeleteMessage {
            get {
                return ResourceManager.GetString("ServerControler_PackSensorsHistoryDeleteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to compact sensor history older than {0} ?.
        /// </summary>
        public static string ServerControler_PackSensorsHistoryMessage {
            get {
                return ResourceManager.GetString("ServerControler_PackSensorsHistoryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to cumulate valves accumulation history older than {0}?.
        /// </summary>
        public static string ServerControler_PackValvesAccumulationHistoryMessage {
            get {
                return ResourceManager.GetString("ServerControler_PackValvesAccumulationHistoryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore project.
        /// </summary>
        public static string ServerControler_RestoreProject {
            get {
                return ResourceManager.GetString("ServerControler_RestoreProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to create a new project information?.
        /// </summary>
        public static string ServerController_CreateProject {
            get {
                return ResourceManager.GetString("ServerController_CreateProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set as default.
        /// </summary>
        public static string SetAsDefault {
            get {
                return ResourceManager.GetString("SetAsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set value at.
        /// </summary>
        public static string SetValueAt {
            get {
                return ResourceManager.GetString("SetValueAt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set value to.
        /// </summary>
        public static string SetValueTo {
            get {
                return ResourceManager.GetString("SetValueTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show.
        /// </summary>
        public static string Show {
            get {
                return ResourceManager.GetString("Show", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show details.
        /// </summary>
        public static string ShowDetails {
            get {
                return ResourceManager.GetString("ShowDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show chart.
        /// </summary>
        public static string ShowElementChart {
            get {
                return ResourceManager.GetString("ShowElementChart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show a charts with trend of statuses or data samples.
        /// </summary>
        public static string ShowElementChart_ToolTip {
            get {
                return ResourceManager.GetString("ShowElementChart_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show more...
        /// </summary>
        public static string ShowMore {
            get {
                return ResourceManager.GetString("ShowMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show more fertilization status info.
        /// </summary>
        public static string ShowMoreFertStatus {
            get {
                return ResourceManager.GetString("ShowMoreFertStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show only problems.....
        /// </summary>
        public static string ShowOnlyProblems {
            get {
                return ResourceManager.GetString("ShowOnlyProblems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sim number.
        /// </summary>
        public static string SimNumber {
            get {
                return ResourceManager.GetString("SimNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Simple.
        /// </summary>
        public static string Simp {
            get {
                return ResourceManager.GetString("Simp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your SIM device does not have authority to send messages to AI devices..
        /// </summary>
        public static string SMS_AI_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_AI_NoAuthority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected AI device was not found..
        /// </summary>
        public static string SMS_AI_NotFound {
            get {
                return ResourceManager.GetString("SMS_AI_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report at {0} a {1:f2} maintains a {2}, Alarms summary level: {3}, Alarm status: {4}, Most severe alarm: {5}.
        /// </summary>
        public static string SMS_AI_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_AI_StatusMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your SIM device does not send a valid AI status message..
        /// </summary>
        public static string SMS_AI_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_AI_UnknownCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your SIM device does not have authority to send messages to AO devices..
        /// </summary>
        public static string SMS_AO_NoAuthority {
            get {
                return ResourceManager.GetString("SMS_AO_NoAuthority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected AO device was not found..
        /// </summary>
        public static string SMS_AO_NotFound {
            get {
                return ResourceManager.GetString("SMS_AO_NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report at {0} a {1:f2} maintains a {2}..
        /// </summary>
        public static string SMS_AO_StatusMessage {
            get {
                return ResourceManager.GetString("SMS_AO_StatusMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your SIM device does not send a valid AO status message..
        /// </summary>
        public static string SMS_AO_UnknownCommand {
            get {
                return ResourceManager.GetString("SMS_AO_UnknownCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone failure.
        /// </summary>
        public static string SMS_CME_ERROR_0 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No connection to phone.
        /// </summary>
        public static string SMS_CME_ERROR_1 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If equipment with PB is PH-SIM-Blocked.
        /// </summary>
        public static string SMS_CME_ERROR_10 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If cell broadcast message number deletion failed.
        /// </summary>
        public static string SMS_CME_ERROR_100 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_100", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If there are no network service.
        /// </summary>
        public static string SMS_CME_ERROR_101 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_101", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If network timeout.
        /// </summary>
        public static string SMS_CME_ERROR_102 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_102", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If there is a network to connect.
        /// </summary>
        public static string SMS_CME_ERROR_107 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_107", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If connected to the operator&apos;s information is not correct.
        /// </summary>
        public static string SMS_CME_ERROR_11 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If network allows the MM Communication.
        /// </summary>
        public static string SMS_CME_ERROR_111 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_111", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network and the neo-pseudo base station address out of range.
        /// </summary>
        public static string SMS_CME_ERROR_112 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_112", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network has not entered the service area.
        /// </summary>
        public static string SMS_CME_ERROR_113 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_113", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If there are no network SIM data transfer capabilities.
        /// </summary>
        public static string SMS_CME_ERROR_12 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_12", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If there are no SIM data message LLC.
        /// </summary>
        public static string SMS_CME_ERROR_126 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_126", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If network security not allow SIM card operation.
        /// </summary>
        public static string SMS_CME_ERROR_13 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network does not allow the SIM to send SMS.
        /// </summary>
        public static string SMS_CME_ERROR_132 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_132", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the SIM card container capacity is exceeded.
        /// </summary>
        public static string SMS_CME_ERROR_133 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_133", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the unknown error message.
        /// </summary>
        public static string SMS_CME_ERROR_134 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_134", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network does not support SIM phonebook type selection.
        /// </summary>
        public static string SMS_CME_ERROR_14 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_14", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network is not allowed to PH-SIM operations.
        /// </summary>
        public static string SMS_CME_ERROR_148 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_148", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network does not allow the PH-FSIM password.
        /// </summary>
        public static string SMS_CME_ERROR_149 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_149", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the network requires PU to manipulate.
        /// </summary>
        public static string SMS_CME_ERROR_15 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_15", resourceCulture);
            }
        }
        
        public static string SMS_CME_ERROR_150 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_150", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the vendor supports several Code 515.
        /// </summary>
        public static string SMS_CME_ERROR_16 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If network requires NP password.
        /// </summary>
        public static string SMS_CME_ERROR_17 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_17", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If network manufacturer support multiple codes.
        /// </summary>
        public static string SMS_CME_ERROR_18 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_18", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No connection to phone.
        /// </summary>
        public static string SMS_CME_ERROR_2 {
            get {
                return ResourceManager.GetString("SMS_CME_ERROR_2", resourceCulture);
            }
        }
    }
}
