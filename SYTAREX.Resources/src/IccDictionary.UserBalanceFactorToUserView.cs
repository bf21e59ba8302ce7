#pragma warning disable 1591

namespace SYTAREX.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class IccDictionary {
        
        /// <summary>
        ///   Looks up a localized string similar to Balance factor per month of use.
        /// </summary>
        public static string UserBalanceFactorDef_Header {
            get {
                // Each getter goes back to ResourceManager on every read and nothing is cached
                // here, so a culture change takes effect on the next read. If resourceCulture is
                // null, the lookup uses the thread's CurrentUICulture. If the key is missing in
                // that culture and in all fallback cultures, GetString returns null, not an empty
                // string.
                return ResourceManager.GetString("UserBalanceFactorDef_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The matter would be described, but the field hadn&apos;t been initiated. Connect the site with LICENSE ONLINE to generate data (the generation is done automatically).
        /// </summary>
        public static string UserBalanceFactorDef_InfoText {
            get {
                // The key string must match the resource name exactly. Renaming the property
                // leaves the key unchanged, and changing only the key makes this getter return
                // null.
                return ResourceManager.GetString("UserBalanceFactorDef_InfoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Balance factors.
        /// </summary>
        public static string UserBalanceFactorDef_TabValues {
            get {
                return ResourceManager.GetString("UserBalanceFactorDef_TabValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password has been valid for the maximum time. The system is asking to change the password, when possible.
        /// </summary>
        public static string UserChangePassword_AgeProblem {
            get {
                // This is shown without a count argument, unlike the other password rule messages,
                // which carry a {0} placeholder.
                return ResourceManager.GetString("UserChangePassword_AgeProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current password.
        /// </summary>
        public static string UserChangePassword_CurrentPassword {
            get {
                return ResourceManager.GetString("UserChangePassword_CurrentPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password must contain at least {0} numbers. The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_DigitsProblem {
            get {
                // The text holds a {0} placeholder for the minimum count, so callers format it,
                // for example with string.Format. A missing argument throws a FormatException.
                // With a policy minimum of 2, the text reads "at least 2 numbers".
                return ResourceManager.GetString("UserChangePassword_DigitsProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Couldn&apos;t change a password.
        /// </summary>
        public static string UserChangePassword_Failed {
            get {
                return ResourceManager.GetString("UserChangePassword_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change a password.
        /// </summary>
        public static string UserChangePassword_Header {
            get {
                return ResourceManager.GetString("UserChangePassword_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password was already used as one of the recent {0} passwords. The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_HistoryProblem {
            get {
                // {0} is the number of recent passwords checked against the new one. With a
                // history of 5, the text reads "one of the recent 5 passwords".
                return ResourceManager.GetString("UserChangePassword_HistoryProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password must contain at least {0} characters. The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_LengthProblem {
            get {
                // {0} is the minimum password length. A policy value of 8 gives "at least 8
                // characters".
                return ResourceManager.GetString("UserChangePassword_LengthProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password must contain at least {0} lowercase character(s). The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_LowercaseProblem {
            get {
                // {0} is the minimum count of lowercase characters. The "(s)" suffix lets one text
                // cover both singular and plural, so no separate plural key exists.
                return ResourceManager.GetString("UserChangePassword_LowercaseProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New password.
        /// </summary>
        public static string UserChangePassword_NewPassword {
            get {
                return ResourceManager.GetString("UserChangePassword_NewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The new password and the retyped one should match..
        /// </summary>
        public static string UserChangePassword_NewPasswordNotMatchRetyped {
            get {
                // This is shown when the new password and the retyped one differ. The check itself
                // is done by the caller, not here.
                return ResourceManager.GetString("UserChangePassword_NewPasswordNotMatchRetyped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password changed successfuly.
        /// </summary>
        public static string UserChangePassword_PasswordChangedSuccessfuly {
            get {
                return ResourceManager.GetString("UserChangePassword_PasswordChangedSuccessfuly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password changed successfuly. New password will be used on the next application start.
        /// </summary>
        public static string UserChangePassword_PasswordChangedSuccessfulyUpdateInApp {
            get {
                // Use this variant instead of the plain success text when the stored credentials
                // are only picked up at the next application start.
                return ResourceManager.GetString("UserChangePassword_PasswordChangedSuccessfulyUpdateInApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password should be of minimum strength {0}aaa. The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_PasswordStrength {
            get {
                // {0} is filled with the required strength. Any text that follows the placeholder
                // stays literal and is not replaced.
                return ResourceManager.GetString("UserChangePassword_PasswordStrength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please login first.
        /// </summary>
        public static string UserChangePassword_PleaseLoginFirst {
            get {
                return ResourceManager.GetString("UserChangePassword_PleaseLoginFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retype new password.
        /// </summary>
        public static string UserChangePassword_RetypeNewPassword {
            get {
                return ResourceManager.GetString("UserChangePassword_RetypeNewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password must contain at least {0} special characters. The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_SpecialCharsProblem {
            get {
                // {0} is the minimum count of special characters required by the password policy.
                return ResourceManager.GetString("UserChangePassword_SpecialCharsProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password must contain at least {0} uppercase character(s). The system is asking to change it.
        /// </summary>
        public static string UserChangePassword_UppercaseProblem {
            get {
                // {0} is the minimum count of uppercase characters. Like the lowercase text, it
                // uses "(s)" in place of a plural form.
                return ResourceManager.GetString("UserChangePassword_UppercaseProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User login.
        /// </summary>
        public static string UserChangePassword_UserLogin {
            get {
                return ResourceManager.GetString("UserChangePassword_UserLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong current password.
        /// </summary>
        public static string UserChangePassword_WrongCurrentPassword {
            get {
                return ResourceManager.GetString("UserChangePassword_WrongCurrentPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account status.
        /// </summary>
        public static string UserDef_AccountStatus {
            get {
                return ResourceManager.GetString("UserDef_AccountStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active.
        /// </summary>
        public static string UserDef_Active {
            get {
                return ResourceManager.GetString("UserDef_Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The same domain may occure only once on the list!.
        /// </summary>
        public static string UserDef_AddEmailEventDomain {
            get {
                // The email and SMS domain lists have separate keys with the same English text, so
                // translations can differ per list without changing code.
                return ResourceManager.GetString("UserDef_AddEmailEventDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add scope of user/staff rights.
        /// </summary>
        public static string UserDef_AddRoleDomain {
            get {
                return ResourceManager.GetString("UserDef_AddRoleDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The same domain may occure only once on the list!.
        /// </summary>
        public static string UserDef_AddSMSEventDomain {
            get {
                // This is the SMS counterpart of the email duplicate-domain message. The key must
                // stay distinct from the email key even though the English text matches.
                return ResourceManager.GetString("UserDef_AddSMSEventDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All domains.
        /// </summary>
        public static string UserDef_AllDomains {
            get {
                return ResourceManager.GetString("UserDef_AllDomains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password and username were copied to the clipboard. You can paste them now (Ctrl+V) on your browser. The text will be pasted in two lines - first the username and then the password.
        /// </summary>
        public static string UserDef_ApiPasswordCopied {
            get {
                // The copied text puts the username on the first line and the password on the
                // second. If the clipboard format changes, this message must change with it.
                return ResourceManager.GetString("UserDef_ApiPasswordCopied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The credentials were generated and you may now log in to the Web Api as defined below. The credentials were also sent by email, SMS or displayed in a basic internet browser as defined in the following notification(s):.
        /// </summary>
        public static string UserDef_ApiPasswordGenerated {
            get {
                // The text ends with a colon because the caller lists the notifications that
                // carried the credentials after it.
                return ResourceManager.GetString("UserDef_ApiPasswordGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can define password policy.
        /// </summary>
        public static string UserDef_CanDefinePasswordPolicy {
            get {
                return ResourceManager.GetString("UserDef_CanDefinePasswordPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user needs to define password policy rules: length, complexity, validity to name a few.
        ///
        ///Defining a password policy.
        ///- Password should be at least 8 characters
        ///- All upper/lower case characters + digits
        ///- Password should be changed in 90 days.
        /// </summary>
        public static string UserDef_CanDefinePasswordPolicy_ToolTip {
            get {
                // This value spans several lines. The line breaks are part of the resource, so the
                // tooltip control must keep newlines to show the example list.
                return ResourceManager.GetString("UserDef_CanDefinePasswordPolicy_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can edit system structure (scope).
        /// </summary>
        public static string UserDef_CanDoScopeOperation {
            get {
                return ResourceManager.GetString("UserDef_CanDoScopeOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user can edit the system structure in tree view - that is create / remove / edit scope objects.
        ///
        ///Other sites in scope will incorporate the changes. The server should be available at coomunication time.
        ///The user can always edit SMS notification rules on SMS events tab.
        ///For security reasons, no user may change their own properties (login etc.).
        /// </summary>
        public static string UserDef_CanDoScopeOperation_ToolTip {
            get {
                // This multi-line tooltip also states that users cannot edit their own properties.
                // That rule is enforced elsewhere; this text only describes it.
                return ResourceManager.GetString("UserDef_CanDoScopeOperation_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can edit all SMS notifications rules.
        /// </summary>
        public static string UserDef_CanEditSmsNotifications {
            get {
                return ResourceManager.GetString("UserDef_CanEditSmsNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user can edit SMS notifications rules for other users.
        ///
        ///Users may always edit their own rules.
        /// </summary>
        public static string UserDef_CanEditSmsNotifications_ToolTip {
            get {
                // Users can always edit their own SMS notification rules. This right only extends
                // editing to the rules of other users.
                return ResourceManager.GetString("UserDef_CanEditSmsNotifications_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can login.
        /// </summary>
        public static string UserDef_CanLogin {
            get {
                return ResourceManager.GetString("UserDef_CanLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot change Active flags for currently logged in user.              Please login as another user and try again..
        /// </summary>
        public static string UserDef_CannotChangeActiveFlagsForLoggedUser {
            get {
                // The gap after the first sentence is stored in the resource itself and is shown
                // as it is.
                return ResourceManager.GetString("UserDef_CannotChangeActiveFlagsForLoggedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot change a login permission for the currently logged in user.              Please login as another user and try again..
        /// </summary>
        public static string UserDef_CannotChangeCanLoginForLoggedUser {
            get {
                // This belongs with the other messages that block a logged-in user from changing
                // their own flags, and it keeps the same spacing inside the resource.
                return ResourceManager.GetString("UserDef_CannotChangeCanLoginForLoggedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot change Supervisor flag for currently logged in user.              Please login as another user and try again..
        /// </summary>
        public static string UserDef_CannotChangeSupervisorFlagForLoggedUser {
            get {
                // This is the supervisor-flag variant of the self-edit block message.
                return ResourceManager.GetString("UserDef_CannotChangeSupervisorFlagForLoggedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can open valve indefinitely.
        /// </summary>
        public static string UserDef_CanOpenValveForever {
            get {
                return ResourceManager.GetString("UserDef_CanOpenValveForever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user can open the valve indefinitely if the wiring and the controller support that.
        ///
        ///OR that user can perform emergency line closure on site and on actual line.
        /// </summary>
        public static string UserDef_CanOpenValveForever_ToolTip {
            get {
                // This tooltip covers two rights, indefinite valve opening and emergency line
                // closure, so one setting controls both.
                return ResourceManager.GetString("UserDef_CanOpenValveForever_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can stop line manually.
        /// </summary>
        public static string UserDef_CanStopLineForever {
            get {
                return ResourceManager.GetString("UserDef_CanStopLineForever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell phone.
        /// </summary>
        public static string UserDef_CellPhone {
            get {
                return ResourceManager.GetString("UserDef_CellPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close line default.
        /// </summary>
        public static string UserDef_CloseLineDefault {
            get {
                return ResourceManager.GetString("UserDef_CloseLineDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit email event domains.
        /// </summary>
        public static string UserDef_EditEmailEventsDomains {
            get {
                return ResourceManager.GetString("UserDef_EditEmailEventsDomains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit the scope of user/staff rights.
        /// </summary>
        public static string UserDef_EditRoleDomain {
            get {
                return ResourceManager.GetString("UserDef_EditRoleDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit SMS event domains.
        /// </summary>
        public static string UserDef_EditSMSEventsDomains {
            get {
                return ResourceManager.GetString("UserDef_EditSMSEventsDomains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string UserDef_EMail {
            get {
                return ResourceManager.GetString("UserDef_EMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email 2 SMS.
        /// </summary>
        public static string UserDef_Email2SMS {
            get {
                return ResourceManager.GetString("UserDef_Email2SMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the address should be a SMS number, common for emailing to cell phone.
        /// </summary>
        public static string UserDef_Email2SMS_ToolTip {
            get {
                return ResourceManager.GetString("UserDef_Email2SMS_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email notification will be sent to the following address (domains):.
        /// </summary>
        public static string UserDef_Email2SmsHeader {
            get {
                return ResourceManager.GetString("UserDef_Email2SmsHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address does not contain any domains, and all other users shouldn&apos;t recieve email messages directed to this user.
        /// </summary>
        public static string UserDef_Email2SmsHeader1 {
            get {
                // The Header and Header1 keys are separate texts that are shown in different
                // situations, not a title and a subtitle of one heading.
                return ResourceManager.GetString("UserDef_Email2SmsHeader1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address (phone number) for email SMS notifications hadn&apos;t been given.
        /// </summary>
        public static string UserDef_Email2SMSNotSet {
            get {
                return ResourceManager.GetString("UserDef_Email2SMSNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of address (domains).
        /// </summary>
        public static string UserDef_EmailEventsDomainsList {
            get {
                return ResourceManager.GetString("UserDef_EmailEventsDomainsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user gets email notification only for the following domains:.
        /// </summary>
        public static string UserDef_EmailRecieveEvents {
            get {
                return ResourceManager.GetString("UserDef_EmailRecieveEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The same domain may occure only once.
        /// </summary>
        public static string UserDef_ErrorDomainMaySelectOnlyOnce {
            get {
                // This message has no trailing "!" and no list wording, so it is not
                // interchangeable with the Add...EventDomain texts.
                return ResourceManager.GetString("UserDef_ErrorDomainMaySelectOnlyOnce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event group.
        /// </summary>
        public static string UserDef_EventGroup {
            get {
                return ResourceManager.GetString("UserDef_EventGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event type.
        /// </summary>
        public static string UserDef_EventType {
            get {
                return ResourceManager.GetString("UserDef_EventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (any event type).
        /// </summary>
        public static string UserDef_EventType_AnyEventType {
            get {
                return ResourceManager.GetString("UserDef_EventType_AnyEventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fax.
        /// </summary>
        public static string UserDef_Fax {
            get {
                return ResourceManager.GetString("UserDef_Fax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select filter views.
        /// </summary>
        public static string UserDef_FilterViews_Header {
            get {
                return ResourceManager.GetString("UserDef_FilterViews_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First name.
        /// </summary>
        public static string UserDef_FirstName {
            get {
                return ResourceManager.GetString("UserDef_FirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate API password.
        /// </summary>
        public static string UserDef_GenerateApiPassword_Header {
            get {
                return ResourceManager.GetString("UserDef_GenerateApiPassword_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to generate API password?.
        /// </summary>
        public static string UserDef_GenerateApiPassword_Message {
            get {
                return ResourceManager.GetString("UserDef_GenerateApiPassword_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password will be generated and you will be able to see it afterwards. If you ommit this step the credentials will be lost and you will be able to generate credentials again..
        /// </summary>
        public static string UserDef_GenerateApiPassword_MessageDetails {
            get {
                // This is shown before generation. The credentials appear only once afterwards,
                // and generating again replaces them.
                return ResourceManager.GetString("UserDef_GenerateApiPassword_MessageDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User definition.
        /// </summary>
        public static string UserDef_Header {
            get {
                return ResourceManager.GetString("UserDef_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label zoom.
        /// </summary>
        public static string UserDef_LabelZoom {
            get {
                return ResourceManager.GetString("UserDef_LabelZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label samples &apos;zoom&apos; property override for the user.
        ///
        ///The values may be
        ///- DoNotZoom - do not zoom label samples with the map, and use the static values
        ///- AlwaysZoom - zoom label samples with the map
        ///- (empty) - use global parameters.
        /// </summary>
        public static string UserDef_LabelZoom_ToolTip {
            get {
                // The values DoNotZoom and AlwaysZoom are listed as literal words. If the
                // setting's names change, this text must be kept in step with them. An empty value
                // falls back to the global parameters.
                return ResourceManager.GetString("UserDef_LabelZoom_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        public static string UserDef_Language {
            get {
                return ResourceManager.GetString("UserDef_Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last name.
        /// </summary>
        public static string UserDef_LastName {
            get {
                return ResourceManager.GetString("UserDef_LastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Latitude.
        /// </summary>
        public static string UserDef_Latitude {
            get {
                return ResourceManager.GetString("UserDef_Latitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the 36.25,-120.32 or 36.25 -120.32 format..
        /// </summary>
        public static string UserDef_Latitude_ToolTip {
            get {
                // The example coordinates show two accepted separators, a comma or a space,
                // between latitude and longitude. The parser has to accept both for the hint to
                // hold.
                return ResourceManager.GetString("UserDef_Latitude_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User login.
        /// </summary>
        public static string UserDef_Login {
            get {
                return ResourceManager.GetString("UserDef_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot login wihout supervisor rights..
        /// </summary>
        public static string UserDef_LoginUserNotSupervisor {
            get {
                return ResourceManager.GetString("UserDef_LoginUserNotSupervisor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Longitude.
        /// </summary>
        public static string UserDef_Longitude {
            get {
                return ResourceManager.GetString("UserDef_Longitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the 36.25,-120.32 or 36.25 -120.32 format..
        /// </summary>
        public static string UserDef_Longitude_ToolTip {
            get {
                // The longitude tooltip uses the same text as the latitude one because both fields
                // accept the combined pair format.
                return ResourceManager.GetString("UserDef_Longitude_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum day alarm level.
        /// </summary>
        public static string UserDef_MaxDayAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MaxDayAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximal time for closing main line.
        /// </summary>
        public static string UserDef_MaximumTimeForClosingMainLine {
            get {
                return ResourceManager.GetString("UserDef_MaximumTimeForClosingMainLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximal time for manual open.
        /// </summary>
        public static string UserDef_MaximumTimeForManualOpen {
            get {
                return ResourceManager.GetString("UserDef_MaximumTimeForManualOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum month alarm level.
        /// </summary>
        public static string UserDef_MaxMonthAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MaxMonthAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum week alarm level.
        /// </summary>
        public static string UserDef_MaxWeekAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MaxWeekAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum year alarm level.
        /// </summary>
        public static string UserDef_MaxYearAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MaxYearAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum day alarm level.
        /// </summary>
        public static string UserDef_MinDayAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MinDayAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum month alarm level.
        /// </summary>
        public static string UserDef_MinMonthAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MinMonthAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum week alarm level.
        /// </summary>
        public static string UserDef_MinWeekAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MinWeekAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum year alarm level.
        /// </summary>
        public static string UserDef_MinYearAlarmLevel {
            get {
                return ResourceManager.GetString("UserDef_MinYearAlarmLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OPC access.
        /// </summary>
        public static string UserDef_OPCAccess {
            get {
                return ResourceManager.GetString("UserDef_OPCAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open map defaults.
        /// </summary>
        public static string UserDef_OpenMapDefaults {
            get {
                return ResourceManager.GetString("UserDef_OpenMapDefaults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the map should be opened with its default override settings. The map view keep these settings between user sessions..
        /// </summary>
        public static string UserDef_OpenMapDefaults_ToolTip {
            get {
                // The map keeps these settings between sessions, so this flag only affects how the
                // map opens, not what is stored.
                return ResourceManager.GetString("UserDef_OpenMapDefaults_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open user filter views.
        /// </summary>
        public static string UserDef_OpenUserFilterViews {
            get {
                return ResourceManager.GetString("UserDef_OpenUserFilterViews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user has filter view defined and they should be open at login..
        /// </summary>
        public static string UserDef_OpenUserFilterViews_ToolTip {
            get {
                return ResourceManager.GetString("UserDef_OpenUserFilterViews_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone.
        /// </summary>
        public static string UserDef_Phone {
            get {
                return ResourceManager.GetString("UserDef_Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Public.
        /// </summary>
        public static string UserDef_Public {
            get {
                return ResourceManager.GetString("UserDef_Public", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user can be assigned by any user to any alert.
        ///
        ///That is useful if you need to grant the alarms or the alerts to currently unavailable users..
        /// </summary>
        public static string UserDef_Public_ToolTip {
            // This multi-line text ends with its own period after the explanation, in the same way
            // as the other tooltips.
            get {
                return ResourceManager.GetString("UserDef_Public_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote control.
        /// </summary>
        public static string UserDef_RemoteControl {
            get {
                return ResourceManager.GetString("UserDef_RemoteControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The new password hadn&apos;t been entered..
        /// </summary>
        public static string UserDef_ResetPassword_EmptyPassword {
            get {
                return ResourceManager.GetString("UserDef_ResetPassword_EmptyPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset password.
        /// </summary>
        public static string UserDef_ResetPassword_Header {
            get {
                return ResourceManager.GetString("UserDef_ResetPassword_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to reset a password?.
        /// </summary>
        public static string UserDef_ResetPassword_Message {
            get {
                return ResourceManager.GetString("UserDef_ResetPassword_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of notification domains.
        /// </summary>
        public static string UserDef_RolesDomainsList {
            get {
                return ResourceManager.GetString("UserDef_RolesDomainsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send notification with login link.
        /// </summary>
        public static string UserDef_SendMailSetTokenHeader {
            get {
                return ResourceManager.GetString("UserDef_SendMailSetTokenHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code has been sent. Please enter it..
        /// </summary>
        public static string UserDef_SendTwoFactorData_CodeSent {
            get {
                return ResourceManager.GetString("UserDef_SendTwoFactorData_CodeSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Double authencication.
        /// </summary>
        public static string UserDef_SendTwoFactorData_Header {
            get {
                return ResourceManager.GetString("UserDef_SendTwoFactorData_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to send the code?.
        /// </summary>
        public static string UserDef_SendTwoFactorData_Message {
            get {
                return ResourceManager.GetString("UserDef_SendTwoFactorData_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The code (key) will be generated and can be sent by email only..
        /// </summary>
        public static string UserDef_SendTwoFactorData_MessageDetails {
            get {
                // The code is sent by email only. The NoEmail message below covers the case where
                // the user has no email address.
                return ResourceManager.GetString("UserDef_SendTwoFactorData_MessageDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot send the code because E-mail address is empty..
        /// </summary>
        public static string UserDef_SendTwoFactorData_NoEmail {
            get {
                // This applies when the email address is empty. The check that decides to show it
                // belongs to the caller.
                return ResourceManager.GetString("UserDef_SendTwoFactorData_NoEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of address (domains).
        /// </summary>
        public static string UserDef_SMSEventsDomainsList {
            get {
                return ResourceManager.GetString("UserDef_SMSEventsDomainsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user gets SMS notification only for the following events:.
        /// </summary>
        public static string UserDef_SMSRecieveEvents {
            get {
                return ResourceManager.GetString("UserDef_SMSRecieveEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the user has access to ICC remote controll via SMS.
        /// </summary>
        public static string UserDef_SMSRemoteAccess {
            get {
                return ResourceManager.GetString("UserDef_SMSRemoteAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Supervisor.
        /// </summary>
        public static string UserDef_Supervisor {
            get {
                return ResourceManager.GetString("UserDef_Supervisor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accounting and alert settings.
        /// </summary>
        public static string UserDef_TabAccAlarms {
            get {
                return ResourceManager.GetString("UserDef_TabAccAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authorization.
        /// </summary>
        public static string UserDef_TabAuthorization {
            get {
                return ResourceManager.GetString("UserDef_TabAuthorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact.
        /// </summary>
        public static string UserDef_TabContact {
            get {
                return ResourceManager.GetString("UserDef_TabContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email events.
        /// </summary>
        public static string UserDef_TabEmailEvents {
            get {
                return ResourceManager.GetString("UserDef_TabEmailEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string UserDef_TabGeneral {
            get {
                return ResourceManager.GetString("UserDef_TabGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map.
        /// </summary>
        public static string UserDef_TabMap {
            get {
                return ResourceManager.GetString("UserDef_TabMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameters.
        /// </summary>
        public static string UserDef_TabParameters {
            get {
                return ResourceManager.GetString("UserDef_TabParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMS Events.
        /// </summary>
        public static string UserDef_TabSMSEvents {
            get {
                return ResourceManager.GetString("UserDef_TabSMSEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Technician.
        /// </summary>
        public static string UserDef_Technician {
            get {
                return ResourceManager.GetString("UserDef_Technician", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name.
        /// </summary>
        public static string UserDef_UserId {
            get {
                return ResourceManager.GetString("UserDef_UserId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WebApi access.
        /// </summary>
        public static string UserDef_WebApiAccess {
            get {
                return ResourceManager.GetString("UserDef_WebApiAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map zoom.
        /// </summary>
        public static string UserDef_Zoom {
            get {
                return ResourceManager.GetString("UserDef_Zoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map samples &apos;zoom&apos; property override for the user.
        ///
        ///The values may be
        ///- DoNotZoom - do not zoom label samples with the map, and use the defines values
        ///- AlwaysZoom - zoom label samples with the map
        ///- (empty) - use global parameters.
        /// </summary>
        public static string UserDef_Zoom_ToolTip {
            get {
                // This has the same structure as the label zoom tooltip, with DoNotZoom,
                // AlwaysZoom and an empty value, but it applies to map samples.
                return ResourceManager.GetString("UserDef_Zoom_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The messages were sent. The generated password and other information will be readable on the mobile phone user interface in a few seconds (generating information about your sensors, valves and controllers can take several seconds on the server)..
        /// </summary>
        public static string UserInfo_MessagesSentSuccessfuly {
            get {
                // The text warns that the data may take several seconds to appear, because the
                // server generates it after the messages are sent.
                return ResourceManager.GetString("UserInfo_MessagesSentSuccessfuly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send app data.
        /// </summary>
        public static string UserInfo_SendAppData {
            get {
                return ResourceManager.GetString("UserInfo_SendAppData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send app link.
        /// </summary>
        public static string USerInfo_SendAppLink {
            get {
                // The key's uppercase "S" in "USerInfo" must stay as it is. The lookup matches the
                // resource name exactly unless IgnoreCase is set on the ResourceManager.
                return ResourceManager.GetString("USerInfo_SendAppLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send application link and user login.
        /// </summary>
        public static string UserInfo_SendAppLinkAndUserLogin {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkAndUserLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send application link, user login, and password.
        /// </summary>
        public static string UserInfo_SendAppLinkAndUserLoginPassword {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkAndUserLoginPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email with app data.
        /// </summary>
        public static string UserInfo_SendAppLinkByEmail {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkByEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send SMS with app data.
        /// </summary>
        public static string UserInfo_SendAppLinkBySMS {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkBySMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For mobile phones (iPhone/iPad) click on the link on a mobile phone.
        /// </summary>
        public static string UserInfo_SendAppLinkForIPhoneMessage {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkForIPhoneMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to For a web site click on the link on this web cite..
        /// </summary>
        public static string UserInfo_SendAppLinkForWebSite {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkForWebSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send app link.
        /// </summary>
        public static string UserInfo_SendAppLinkHeader {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The app information is required to use the infotainment tools on your smartphone, to run / stop valves or to open the map..
        /// </summary>
        public static string UserInfo_SendAppLinkMessage {
            get {
                return ResourceManager.GetString("UserInfo_SendAppLinkMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send web link.
        /// </summary>
        public static string UserInfo_SendWebLink {
            get {
                return ResourceManager.GetString("UserInfo_SendWebLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send email with web data.
        /// </summary>
        public static string UserInfo_SendWebLinkByEmail {
            get {
                return ResourceManager.GetString("UserInfo_SendWebLinkByEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send SMS with web data.
        /// </summary>
        public static string UserInfo_SendWebLinkBySMS {
            get {
                return ResourceManager.GetString("UserInfo_SendWebLinkBySMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account locked.
        /// </summary>
        public static string UserLogin_AccountLocked {
            get {
                return ResourceManager.GetString("UserLogin_AccountLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User account has not been used for a long time. Call administrator to unlock the account..
        /// </summary>
        public static string UserLogin_AccountLocked_NotUsedLongTime {
            get {
                // The login and user-view screens have separate keys with the same English texts,
                // so each screen can be translated on its own.
                return ResourceManager.GetString("UserLogin_AccountLocked_NotUsedLongTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There were too many retries with wrong passwords. Call administrator to unlock the account..
        /// </summary>
        public static string UserLogin_AccountLocked_TooManyRetries {
            get {
                // The lock after too many retries is reported here. Unlocking is left to an
                // administrator, and this text offers no self-service step.
                return ResourceManager.GetString("UserLogin_AccountLocked_TooManyRetries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the program&apos;s copyright lines.
        /// </summary>
        public static string UserLogin_CopyrightLines {
            get {
                // The value is a single resource that can hold several lines of text, so callers
                // must not split it into separate keys.
                return ResourceManager.GetString("UserLogin_CopyrightLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Double authencication was used.  Please enter the secret code sent by email/SMS to log in..
        /// </summary>
        public static string UserLogin_DoubleAuthCode {
            get {
                // The code can arrive by email or SMS, unlike the SendTwoFactorData texts, which
                // mention email only.
                return ResourceManager.GetString("UserLogin_DoubleAuthCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter your user name and password..
        /// </summary>
        public static string UserLogin_EnterUserNamePassword {
            get {
                return ResourceManager.GetString("UserLogin_EnterUserNamePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a valid login name..
        /// </summary>
        public static string UserLogin_EnterValidLogin {
            get {
                return ResourceManager.GetString("UserLogin_EnterValidLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log on.
        /// </summary>
        public static string UserLogin_Header {
            get {
                return ResourceManager.GetString("UserLogin_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ICC service is not running on this machine. Can&apos;t start server .
        /// </summary>
        public static string UserLogin_ICCServiceIsNotRunning {
            get {
                // The text ends with a trailing space, so any text appended after it is separated
                // without extra formatting.
                return ResourceManager.GetString("UserLogin_ICCServiceIsNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Captcha is incorrect. Please, try again..
        /// </summary>
        public static string UserLogin_InvalidCaptcha {
            get {
                return ResourceManager.GetString("UserLogin_InvalidCaptcha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last connections.
        /// </summary>
        public static string UserLogin_LastConnections {
            get {
                return ResourceManager.GetString("UserLogin_LastConnections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local server.
        /// </summary>
        public static string UserLogin_LocalServer {
            get {
                return ResourceManager.GetString("UserLogin_LocalServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name.
        /// </summary>
        public static string UserLogin_Login {
            get {
                return ResourceManager.GetString("UserLogin_Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log in.
        /// </summary>
        public static string UserLogin_LoginBtn {
            get {
                return ResourceManager.GetString("UserLogin_LoginBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, couldn&apos;t log in..
        /// </summary>
        public static string UserLogin_LoginFailed {
            get {
                return ResourceManager.GetString("UserLogin_LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login form.
        /// </summary>
        public static string UserLogin_LoginForm {
            get {
                return ResourceManager.GetString("UserLogin_LoginForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must change the password..
        /// </summary>
        public static string UserLogin_MustChangePassword {
            get {
                return ResourceManager.GetString("UserLogin_MustChangePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only logged user may login again and change the password..
        /// </summary>
        public static string UserLogin_OnlyLoggedUserCanLogAgain {
            get {
                return ResourceManager.GetString("UserLogin_OnlyLoggedUserCanLogAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string UserLogin_Password {
            get {
                return ResourceManager.GetString("UserLogin_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember me.
        /// </summary>
        public static string UserLogin_RememberMe {
            get {
                return ResourceManager.GetString("UserLogin_RememberMe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote server.
        /// </summary>
        public static string UserLogin_RemoteServer {
            get {
                return ResourceManager.GetString("UserLogin_RemoteServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to see server configuration.
        /// </summary>
        public static string UserLogin_ServerConfiguration {
            get {
                return ResourceManager.GetString("UserLogin_ServerConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are going to log in to.
        /// </summary>
        public static string UserLogin_ServerConnection {
            get {
                return ResourceManager.GetString("UserLogin_ServerConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview server -&gt; local machine, database {database}. Build version: {version}, configuration information hash: {hash} .
        /// </summary>
        public static string UserLogin_ServerConnectionPreviewLocal {
            get {
                // {database}, {version} and {hash} are named placeholders, not numeric indexes.
                // Passing this text to string.Format throws a FormatException, so callers must
                // replace the names themselves. The "-&gt;" in the summary is an escaped "->", and
                // the returned string contains "->".
                return ResourceManager.GetString("UserLogin_ServerConnectionPreviewLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview server -&gt; {server}:{port}, database {database}. Build version: {version}, configuration information hash: {hash} .
        /// </summary>
        public static string UserLogin_ServerConnectionPreviewRemote {
            get {
                // This adds {server} and {port} to the named placeholders of the local variant.
                // Every one must be replaced by name, because string.Format rejects non-numeric
                // braces.
                return ResourceManager.GetString("UserLogin_ServerConnectionPreviewRemote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server port.
        /// </summary>
        public static string UserLogin_ServerPort {
            get {
                return ResourceManager.GetString("UserLogin_ServerPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of servers.
        /// </summary>
        public static string UserLogin_ServersList {
            get {
                return ResourceManager.GetString("UserLogin_ServersList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter valid server address..
        /// </summary>
        public static string UserLogin_Warning_MustEnterValidServerAddress {
            get {
                return ResourceManager.GetString("UserLogin_Warning_MustEnterValidServerAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no active project. The administrator can create a draft project and publish it to create the database..
        /// </summary>
        public static string UserLogin_Warning_NoActiveProject {
            get {
                return ResourceManager.GetString("UserLogin_Warning_NoActiveProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server configuration setting isn&apos;t defined. Enter the server address or escape login form..
        /// </summary>
        public static string UserLogin_Warning_ServerNotConfigured {
            get {
                // This is shown when no server address is configured. The user can enter an
                // address or leave the form.
                return ResourceManager.GetString("UserLogin_Warning_ServerNotConfigured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User map defaults.
        /// </summary>
        public static string UserMapDefaults {
            get {
                // This key and UserView have no prefix section, unlike the rest. Their names are
                // used as they stand.
                return ResourceManager.GetString("UserMapDefaults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User views.
        /// </summary>
        public static string UserView {
            get {
                return ResourceManager.GetString("UserView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User account has not been used for a long time. Call administrator to unlock the account..
        /// </summary>
        public static string UserView_AccountLocked_NotUsedLongTime {
            get {
                // This matches the UserLogin_AccountLocked_NotUsedLongTime text but has its own
                // key, so changing one does not change the other.
                return ResourceManager.GetString("UserView_AccountLocked_NotUsedLongTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There were too many retries with wrong passwords. Call administrator to unlock the account..
        /// </summary>
        public static string UserView_AccountLocked_TooManyRetries {
            get {
                // This matches the UserLogin_AccountLocked_TooManyRetries text under a separate
                // key used by the user-view screens.
                return ResourceManager.GetString("UserView_AccountLocked_TooManyRetries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add the form to the next level in the tree..
        /// </summary>
        public static string UserView_AddFormNextLevel_Tooltip {
            get {
                return ResourceManager.GetString("UserView_AddFormNextLevel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add the form to the same level..
        /// </summary>
        public static string UserView_AddFormSameLevel_Tooltip {
            get {
                return ResourceManager.GetString("UserView_AddFormSameLevel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm.
        /// </summary>
        public static string UserView_Alarm {
            get {
                return ResourceManager.GetString("UserView_Alarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align control with bottom line.
        /// </summary>
        public static string UserView_AlignBottom {
            get {
                return ResourceManager.GetString("UserView_AlignBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to align text controls with bottom line..
        /// </summary>
        public static string UserView_AlignBottom_ToolTip {
            get {
                return ResourceManager.GetString("UserView_AlignBottom_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align control in the middle.
        /// </summary>
        public static string UserView_AlignCenter {
            get {
                return ResourceManager.GetString("UserView_AlignCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to align text controls in the middle..
        /// </summary>
        public static string UserView_AlignCenter_ToolTip {
            get {
                return ResourceManager.GetString("UserView_AlignCenter_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align control with left line.
        /// </summary>
        public static string UserView_AlignLeft {
            get {
                return ResourceManager.GetString("UserView_AlignLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to align text controls with left line..
        /// </summary>
        public static string UserView_AlignLeft_ToolTip {
            get {
                return ResourceManager.GetString("UserView_AlignLeft_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment.
        /// </summary>
        public static string UserView_Alignment {
            get {
                return ResourceManager.GetString("UserView_Alignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment of the multiple text controls in relation to each other..
        /// </summary>
        public static string UserView_Alignment_ToolTip {
            get {
                return ResourceManager.GetString("UserView_Alignment_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align control with middle line.
        /// </summary>
        public static string UserView_AlignMiddle {
            get {
                return ResourceManager.GetString("UserView_AlignMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to align text controls with middle line..
        /// </summary>
        public static string UserView_AlignMiddle_ToolTip {
            get {
                return ResourceManager.GetString("UserView_AlignMiddle_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align control with right line.
        /// </summary>
        public static string UserView_AlignRight {
            get {
                return ResourceManager.GetString("UserView_AlignRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to align text controls with right line..
        /// </summary>
        public static string UserView_AlignRight_ToolTip {
            get {
                return ResourceManager.GetString("UserView_AlignRight_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align control with top line.
        /// </summary>
        public static string UserView_AlignTop {
            get {
                return ResourceManager.GetString("UserView_AlignTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to align text controls with top line..
        /// </summary>
        public static string UserView_AlignTop_ToolTip {
            get {
                return ResourceManager.GetString("UserView_AlignTop_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analog view.
        /// </summary>
        public static string UserView_AnalogView {
            get {
                return ResourceManager.GetString("UserView_AnalogView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle.
        /// </summary>
        public static string UserView_Angle {
            get {
                return ResourceManager.GetString("UserView_Angle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle in degrees.
        /// </summary>
        public static string UserView_Angle_Description {
            get {
                // The angle is in degrees, so a value of 90 means a quarter turn.
                return ResourceManager.GetString("UserView_Angle_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign to users.
        /// </summary>
        public static string UserView_AssignToUsersMenuItem {
            get {
                return ResourceManager.GetString("UserView_AssignToUsersMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto view of all controllers, sensors, valves, and active lines..
        /// </summary>
        public static string UserView_AutoView {
            get {
                return ResourceManager.GetString("UserView_AutoView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background color.
        /// </summary>
        public static string UserView_BackgroundBrushDescription {
            get {
                // The Description and PropertyName keys have the same English text. They serve
                // different roles in the property editor, one as help text and one as the shown
                // name.
                return ResourceManager.GetString("UserView_BackgroundBrushDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background color.
        /// </summary>
        public static string UserView_BackgroundBrushPropertyName {
            get {
                return ResourceManager.GetString("UserView_BackgroundBrushPropertyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background image (in .png or .bmp format).
        /// </summary>
        public static string UserView_BackgroundImageDescription {
            get {
                // The formats named here are only the ones the text lists. Which file types are
                // accepted is decided by the loading code, not by this resource.
                return ResourceManager.GetString("UserView_BackgroundImageDescription", resourceCulture);
            }
        }
    }
}
