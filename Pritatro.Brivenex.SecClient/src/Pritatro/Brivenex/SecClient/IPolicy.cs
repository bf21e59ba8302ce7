/*
 * Declares the read-only view of a security policy: a set of named parameters, each with its
 * value, default, range and usage, reachable by enumeration, by name through the indexer, or
 * through the typed properties below. Most settings appear as a pair, an IPolicyParameter property
 * ending in Param that carries the metadata, and a typed property returning the current value. The
 * trailing comments on each value give its declared range, its upper-case parameter name and, for
 * most, a group tag. Values change only in bulk, through SetParameters, ResetAll or Import.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// Enumerating a policy yields its IPolicyParameter objects, so callers can walk every
    /// parameter generically instead of naming each typed property.
    /// </summary>
    public interface IPolicy:IEnumerable<IPolicyParameter>
    {
        #region ------------------------------- Security Logging -------------------------------
        /// <summary>
        /// Each Param property exposes the same setting as the typed property after it, with Name,
        /// Group, range and default, so an editor can validate input against MinValue and MaxValue
        /// before calling SetParameters.
        /// </summary>
        IPolicyParameter SecLogRecordSizeParam { get; }
        int SecLogRecordSize { get; }   // (0-65536) // SECLOG_RECORD_SIZE
        IPolicyParameter SecLogMsgqSizeParam { get; }
        int SecLogMsgqSize { get; }   // (0-65536) // SECLOG_MSGQ_SIZE
        IPolicyParameter SecLogMaxRecordsParam { get; }
        int SecLogMaxRecords { get; }   // (0-65536) // SECLOG_RECORDS_MAX
        IPolicyParameter SecLogMaxFreeTextRecordsParam { get; }
        int SecLogMaxFreeTextRecords { get; }   // (0-65536) // SECLOG_FREE_TEXT_RECORDS_MAX
        IPolicyParameter SecLogSeverityTriggerParam { get; }
        /// <summary>
        /// Declared range is 0 to 4, the narrowest of the security logging settings; the others
        /// here allow up to 65536 or 2147483647.
        /// </summary>
        int SecLogSeverityTrigger { get; }   // (0-4) // SECLOG_SEVERITY_TRIGGER
        IPolicyParameter SecLogTaskStackSizeParam { get; }
        int SecLogTaskStackSize { get; }   // (0-2147483647) // SECLOG_TASK_STACK_SIZE
        IPolicyParameter SecLogFilteringOnParam { get; }
        /// <summary>
        /// Settings with a 0-1 range are surfaced as bool where the typed property is declared
        /// bool; here 1 reads as true.
        /// </summary>
        bool SecLogFilteringOn { get; }   // (0-1) // SECLOG_FILTERING_ON
        IPolicyParameter SecLogFilteringListSizeParam { get; }
        int SecLogFilteringListSize { get; }   // (0-2147483647) // SECLOG_FILTERING_LIST_SIZE
        IPolicyParameter SecLogFilteringExpireTimeParam { get; }
        int SecLogFilteringExpireTime { get; }   // (0-262143) // SECLOG_FILTERING_EXPIRETIME
        IPolicyParameter SecLogFilteringAfterNTimesParam { get; }
        int SecLogFilteringAfterNTimes { get; }   // (0-4095) // SECLOG_FILTERING_AFTER_N_TIMES
        IPolicyParameter SecLogDetailedMessagesParam { get; }
        bool SecLogDetailedMessages { get; }   // (0-1) // SECLOG_DETAILED_MESSAGES
        #endregion
        #region ------------------------------- File Encryption -------------------------------
        /// <summary>
        /// FileEncStatus and FileEncType also span 0-1 but stay int, so callers compare them to
        /// numbers rather than testing them as flags.
        /// </summary>
        IPolicyParameter FileEncStatusParam { get; }
        int FileEncStatus { get; }   // (0-1) // FILE_ENC_STATUS
        IPolicyParameter FileEncTypeParam { get; }
        int FileEncType { get; }   // (0-1) // FILE_ENC_TYPE
        IPolicyParameter FileEncPackageParam { get; }
        /// <summary>
        /// The package setting starts at 1, not 0, unlike the 0-1 status and type settings above.
        /// </summary>
        int FileEncPackage { get; }   // (1-4) // FILE_ENC_PACKAGE
        IPolicyParameter FileEncKeySizeParam { get; }
        int FileEncKeySize { get; }   // (1-16) // FILE_ENC_KEY_SIZE
        IPolicyParameter FileEncIVSizeParam { get; }
        int FileEncIVSize { get; }   // (1-16) // FILE_ENC_IV_SIZE
        IPolicyParameter NackOnDecryptFailureParam { get; }
        int NackOnDecryptFailure { get; }   // (0-1) // NACK_ON_DECRYPT_FAILURE
        #endregion
        #region ------------------------------- MDLC Subscription ------------------------------
        /// <summary>
        /// The MDLC group controls key rotation for MDLC encryption: key lifetime in hours, how
        /// many keys exist, and the algorithm type.
        /// </summary>
        IPolicyParameter MdlcEncStatusParam { get; }
        bool MdlcEncStatus { get; }   // (0-1) // MDLC_ENC_STATUS // MDLC
        IPolicyParameter MdlcEncKeyDurationHoursParam { get; }
        /// <summary>
        /// Range 1 to 240 hours, so a key lives between one hour and ten days.
        /// </summary>
        int MdlcEncKeyDurationHours { get; }   // (1-240) // MDLC_ENC_KEY_DURATION_HOURS // MDLC
        IPolicyParameter MdlcEncKeyCountParam { get; }
        int MdlcEncKeyCount { get; }   // (1-4) // MDLC_ENC_KEY_COUNT // MDLC
        IPolicyParameter MdlcEncKeyMinCountParam { get; }
        /// <summary>
        /// Declared with the same 1-4 range as MdlcEncKeyCount; the interface itself does not
        /// relate the two values.
        /// </summary>
        int MdlcEncKeyMinCount { get; }   // (1-4) // MDLC_ENC_KEY_MIN_COUNT // MDLC
        IPolicyParameter MdlcEncAlgTypeParam { get; }
        int MdlcEncAlgType { get; }   // (0-15) // MDLC_ENC_ALG_TYPE // MDLC
        IPolicyParameter MdlcEncCanShowKeyValuesParam { get; }
        bool MdlcEncCanShowKeyValues { get; }   // (0-1) // MDLC_ENC_CAN_SHOW_KEY_VALUES // MDLC
        #endregion
        #region ------------------------------- Password Management -------------------------------
        /// <summary>
        /// Password and lockout settings, tagged LOGIN in their trailing comments.
        /// </summary>
        IPolicyParameter AuthServerPerSiteFlagParam { get; }
        bool AuthServerPerSiteFlag { get; }   // (0-1) // AUTH_SERVER_PER_SITE_FLAG // LOGIN
        IPolicyParameter PassMinLengthParam { get; }
        int PassMinLength { get; }   // (0-256) // PASSWORD_MIN_LENGTH // LOGIN
        IPolicyParameter AuthSrvrMinHashPassLenParam { get; }
        int AuthSrvrMinHashPassLen { get; }   // (0-256) // AUTH_SRVR_MIN_HASHED_PASS_LEN // LOGIN
        IPolicyParameter PassMaxDurationParam { get; }
        int PassMaxDuration { get; }   // (0-365) // PASSWORD_MAX_DURATION // LOGIN
        IPolicyParameter PassHistoryDepthParam { get; }
        int PassHistoryDepth { get; }   // (0-24) // PASSWORD_HISTORY_DEPTH // LOGIN
        IPolicyParameter M2MPassDurationParam { get; }
        int M2MPassDuration { get; }   // (0-365) // M2M_PASSWORD_DURATION // LOGIN
        IPolicyParameter PassPreExpirationAlertDaysParam { get; }
        int PassPreExpirationAlertDays { get; }   // (0-365) // PASSWORD_PRE_EXPIRATION_ALERT_DAYS // LOGIN
        IPolicyParameter MaxBadPassAttemptsParam { get; }
        /// <summary>
        /// Bad password attempts range 1 to 15, while bad user name attempts below range 10 to 100.
        /// </summary>
        int MaxBadPassAttempts { get; }   // (1-15) // MAX_BAD_PWD_ATTEMPT // LOGIN
        IPolicyParameter MaxBadUserAttemptsParam { get; }
        int MaxBadUserAttempts { get; }   // (10-100) // MAX_BAD_USR_ATTEMPT // LOGIN
        IPolicyParameter BadUserLockTimeoutParam { get; }
        /// <summary>
        /// Lock timeouts range 1 to 480; neither lockout setting allows zero.
        /// </summary>
        int BadUserLockTimeout { get; }   // (1-480) // BAD_USR_LOCK_TIMEOUT // LOGIN
        IPolicyParameter BadPassLockTimeoutParam { get; }
        int BadPassLockTimeout { get; }   // (1-480) // BAD_PWD_LOCK_TIMEOUT // LOGIN
        #endregion
        #region ------------------------------- Remote Authentication -------------------------------
        /// <summary>
        /// Remote authentication settings tagged AUTH, plus several tagged MDLC for caching and
        /// communication.
        /// </summary>
        IPolicyParameter UsersAuthSrcParam { get; }
        int UsersAuthSrc { get; }   // (0-2) // USERS_AUTH_SRC // AUTH
        IPolicyParameter UsersM2MAuthCredentialsMgmtParam { get; }
        int UsersM2MAuthCredentialsMgmt { get; }   // (0-1) // USERS_M2M_AUTH_CREDENTIALS_MGMT // AUTH
        IPolicyParameter UsersAuthCacheTimeoutParam { get; }
        int UsersAuthCacheTimeout { get; }   // (0-65535) // USERS_AUTH_CACHE_TIMEOUT // AUTH
        IPolicyParameter AuthServerNumRetriesToFailParam { get; }
        int AuthServerNumRetriesToFail { get; }   // (1-5) // AUTH_SERVER_NUM_RETRIES_TO_FAIL // AUTH
        IPolicyParameter BroadcastNewUsersFileParam { get; }
        bool BroadcastNewUsersFile { get; }   // (0-1) // BROADCAST_NEW_USERS_FILE // AUTH
        IPolicyParameter AuthServerFailedCheckParam { get; }
        int AuthServerFailedCheck { get; }   // (1-240) // AUTH_SERVER_FAILED_CHECK // AUTH
        IPolicyParameter SleepLockTimeoutParam { get; }
        int SleepLockTimeout { get; }   // (1-1440) // SLEEP_LOCK_TIMEOUT // AUTH
        IPolicyParameter AuthenticationStatusParam { get; }
        bool AuthenticationStatus { get; }   // (0-1) // AUTHENTICATION_STATUS // MDLC
        IPolicyParameter PermissionCacheSizeParam { get; }
        /// <summary>
        /// Cache sizes carry nonzero minimums: 50 for the permission cache and 20 for the users
        /// cache.
        /// </summary>
        int PermissionCacheSize { get; }   // (50-4096) // PERMISSION_CACHE_SIZE // MDLC
        IPolicyParameter UsersCacheSizeParam { get; }
        int UsersCacheSize { get; }   // (20-1024) // USERS_CACHE_SIZE // MDLC
        IPolicyParameter CommTimeoutParam { get; }
        int CommTimeout { get; }   // (1-25) // COMMU_TIMEOUT // MDLC
        #region [advanced]
#pragma warning disable 67
        /// <summary>
        /// Settings in the advanced region take the same pair form as the ones above.
        /// </summary>
        IPolicyParameter UnlockAndExpirationCheckPeriodParam { get; }
        int UnlockAndExpirationCheckPeriod { get; }   // (1-60) // UNLOCK_EXPIRATO_CHECK  // AUTH
        IPolicyParameter SessionSecuredPasswordLengthParam { get; }
        /// <summary>
        /// The secured password lengths for session, mini session, frame sequence and time sync all
        /// share the range 20 to 256.
        /// </summary>
        int SessionSecuredPasswordLength { get; }   // (20-256) // SESSION_SECURED_PASSWORD_LEN // LOGIN
        IPolicyParameter MiniSessSecuredPasswordLengthParam { get; }
        int MiniSessSecuredPasswordLength { get; }   // (20-256) // MINI_SESS_SECURED_PASSWORD_LEN // LOGIN
        IPolicyParameter FrameSeqSecuredPasswordLengthParam { get; }
        int FrameSeqSecuredPasswordLength { get; }   // (20-256) // FRAME_SEQ_SECURED_PASSWORD_LEN // LOGIN
        IPolicyParameter MaxAuthServerCountParam { get; }
        int MaxAuthServerCount { get; }   // (5-100) // MAX_AUTH_SERVER_COUNT // LOGIN
        IPolicyParameter MiniSessAuthRqstQSizeParam { get; }
        int MiniSessAuthRqstQSize { get; }   // (1-30) // MINI_SESS_AUTH_RQST_Q_SIZE // LOGIN
        IPolicyParameter TimeSyncSecuredPasswordLengthParam { get; }
        int TimeSyncSecuredPasswordLength { get; }   // (20-256) // TIME_SYNC_SECURED_PASSWORD_LEN // LOGIN
        IPolicyParameter AuditLogMaxSizeParam { get; }
        /// <summary>
        /// Audit log size spans 1000 to 1000000, the widest lower bound among these settings.
        /// </summary>
        int AuditLogMaxSize { get; }   // (1000-1000000) // AUDIT_LOG_MAXSIZE // LOGIN
        IPolicyParameter AuditLogModeParam { get; }
        int AuditLogMode { get; }   // (0-2) // AUDIT_LOG_MODE // LOGIN
#pragma warning restore 67
        #endregion
        #endregion
        #region ------------------------------- Firmware Download -------------------------------
#pragma warning disable 67
        #region [advanced]
        /// <summary>
        /// Firmware download settings covering self test, whitelist, message lifetime and signature
        /// hardening.
        /// </summary>
        IPolicyParameter SelfTestStatusParam { get; }
        bool SelfTestStatus { get; }   // (0-1) // SELF_TEST_STATUS_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter WhitelistStatusParam { get; }
        bool WhitelistStatus { get; }   // (0-1) // WHITELIST_STATUS_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter WhitelistHashParam { get; }
        int WhitelistHash { get; }   // (0-1) // WHITELIST_HASH_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter WhitelistDisableFWDownloadParam { get; }
        bool WhitelistDisableFWDownload { get; }   // (0-1) // WHITELIST_DISABLE_FW_DOWNLOAD_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter MessageLifeTimeStatusParam { get; }
        int MessageLifeTimeStatus { get; }   // (0-2) // MESSAGE_LIFE_TIME_STAUS_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter MessageLifeTimeWindowParam { get; }
        /// <summary>
        /// The lifetime window ranges 5 to 3000 and sits beside MessageLifeTimeStatus, which spans
        /// 0 to 2.
        /// </summary>
        int MessageLifeTimeWindow { get; }   // (5-3000) // MESSAGE_LIFE_TIME_WINDOW_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter SignatureHardeningStatusParam { get; }
        bool SignatureHardeningStatus { get; }   // (0-1) // SIGNATURE_HARDENING_STATUS_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter SignatureHardeningAllowPubkeyChangeParam { get; }
        int SignatureHardeningAllowPubkeyChange { get; }   // (0-1) // SIGNATURE_HARDENING_ALLOW_PUBKEY_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter SignatureHardeningPublicKeyParam { get; }
        /// <summary>
        /// The only string-valued setting; its trailing comment gives no range.
        /// </summary>
        string SignatureHardeningPublicKey { get; }   // // SIGNATURE_HARDENING_PUBLIC_KEY_PARAM // FIRMWARE_DOWNLOAD
        IPolicyParameter SignatureHardeningDigestParam { get; }
        int SignatureHardeningDigest { get; }   // (0-1) // SIGNATURE_HARDENING_DIGEST_PARAM // FIRMWARE_DOWNLOAD
#pragma warning restore 67
        #endregion
        #endregion
        #region ------------------------------- MDLC Subscription (advanced) -------------------------------
        /// <summary>
        /// A single advanced MDLC setting kept apart from the main MDLC group.
        /// </summary>
        IPolicyParameter MdlcEnableNonSecuredSitesParam { get; }
        bool MdlcEnableNonSecuredSites { get; }   // (0-1) // MDLC_ENABLE_NON_SECURED_SITES // MDLC
        #endregion
//------------------------------------------------------ Base ------------------------------------------------------
        IPolicyParameter this[string paramName] { get; }
        /// <summary>
        /// Number of parameters held by the policy.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Time of the last change to the policy, as exposed for the RTU.
        /// </summary>
        DateTime LastModifiedRtu { get; }
        /// <summary>
        /// Size of the policy in its file form, compressed or not depending on the flag.
        /// </summary>
        int GetFileSize(bool compressed);
        int GetUncompressedSize(bool compressed);
        /// <summary>
        /// Applies values given as strings and keyed by parameter name, so the implementation has
        /// to convert each string to the parameter's type.
        /// </summary>
        void SetParameters(Dictionary<string,string> param);
        /// <summary>
        /// Resets every parameter; the typed properties then read again whatever values the
        /// implementation restores.
        /// </summary>
        void ResetAll();
        /// <summary>
        /// Copies the policy from another session, matching the Import methods on the key
        /// collections.
        /// </summary>
        void Import(ISession source);
    }

    /// <summary>
    /// One policy setting together with the metadata needed to show, check and edit it generically.
    /// </summary>
    public interface IPolicyParameter
    {
        /// <summary>
        /// The name used by the IPolicy indexer and by the keys passed to SetParameters.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Group label, matching the tag at the end of each property comment in IPolicy.
        /// </summary>
        string Group { get; }
#pragma warning disable 67
        /// <summary>
        /// Hidden from debugger variable views, so inspecting a parameter while debugging does not
        /// show its value directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object Value { get; set; }
        /// <summary>
        /// Typed as object, like Value, so the same interface serves int, bool and string settings.
        /// </summary>
        object DefaultValue { get; }
        /// <summary>
        /// Integer bounds; for the string setting no range is declared, so these bounds carry no
        /// documented meaning there.
        /// </summary>
        int MinValue { get; }
        int MaxValue { get; }
        /// <summary>
        /// Usage comes from the TboxCommon security namespace; its values are not defined here.
        /// </summary>
        Usage Usage { get; }
    }
}
