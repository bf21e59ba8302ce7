/*
 * Exposes a security policy as named parameters built from an embedded XML definition and tied to
 * one session. The constructor deserializes the XML into groups and turns each group's entries
 * into PolicyParameter objects that carry the group name and the session. It keeps both the flat
 * parameter collection and the group array. Every pair of properties below uses the string indexer
 * as its lookup path: it fetches a parameter by its dotted key and reads its Value, or its
 * DefaultValue when Value is null. File sizes and the modification time come from the session
 * rather than from the parameters.
 */
using System.Linq;
using App.Integrity;
namespace App.Integrity
{
    sealed partial class SecPolicy: Pritatro.Brivenex.SecClient.IPolicy, System.Collections.Generic.IEnumerable<Pritatro.Brivenex.SecClient.IPolicyParameter>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Given to every PolicyParameter at construction and also used directly for file sizes and
        /// the modification time. It is assigned once and never replaced.
        /// </summary>
        readonly SecSession _session;
        /// <summary>
        /// Flat list of the parameters from all groups. The indexer, Count, enumeration and
        /// ResetAll all read this one collection.
        /// </summary>
        readonly PolicyParameterCollection _parameters;
        /// <summary>
        /// Group array exactly as the deserializer produced it. Groups returns this same instance,
        /// so a caller that changes its elements changes what later callers see.
        /// </summary>
        readonly Pritatro.Brivenex.SecClient.PolicyParamGroup[] _groups;
        /// <summary>
        /// All parsing happens here, up front. If the embedded XML does not deserialize, the
        /// exception comes from the serializer during construction, not from a later property read.
        /// </summary>
        public SecPolicy(SecSession session)
        {
            _parameters =new PolicyParameterCollection();
            _session=session;

            // XmlSerializer reads the PolicyResources.Policy text through a StringReader into a
            // PolicyParams root. The cast matches the type the serializer was created for.
            Pritatro.Brivenex.SecClient.PolicyParams q=(Pritatro.Brivenex.SecClient.PolicyParams) new System.Xml.Serialization.XmlSerializer(typeof(Pritatro.Brivenex.SecClient.PolicyParams)).Deserialize(new System.IO.StringReader(PolicyResources.Policy));
            // SelectMany pairs each group with each of its Data entries, so the result runs group
            // by group in array order. For example, groups with three and two entries yield five
            // parameters, each tagged with its own group's Name, and Count then reports 5.
            _parameters.AddRange(q.Groups.SelectMany(group => group.Data, (group, data) => new PolicyParameter(session, data, group.Name))); 
            // Stored from the same deserialized object as the parameters, so Groups and the flat
            // collection describe the same data.
            _groups=q.Groups;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public Pritatro.Brivenex.SecClient.PolicyParamGroup[] Groups
        {
            get { return _groups; }
        }
    
        /// <summary>
        /// Lookup by a parameter's dotted key. Every typed property in this class goes through this
        /// indexer.
        /// </summary>
        public Pritatro.Brivenex.SecClient.IPolicyParameter this[string paramName]
        {
            get
            { 
               // Any exception thrown by the collection lookup is caught, and null is returned
               // instead. Callers must therefore test the result for null; catching an exception
               // will not work.
               try { return _parameters[paramName]; }
                  catch { return null; }
            }
        }
    
        /// <summary>
        /// Returns every parameter to its default by building one complete name-to-text map and
        /// handing it to SetParameters in a single call.
        /// </summary>
        public void ResetAll()
        {
            // A null DefaultValue becomes the empty string, and every other default goes through
            // ToString. A boxed 30 is therefore sent as "30" and a boxed true as "True".
            // ToDictionary throws ArgumentException if two parameters share a Name, even when they
            // sit in different groups.
            SetParameters(_parameters.ToDictionary(p=>p.Name,p => (p.DefaultValue??"").ToString()));
        }
    
        /// <summary>
        /// Counts the flattened parameters across all groups, not the number of groups.
        /// </summary>
        public int Count
        {
            get { return _parameters.Count; }
        }
    
        /// <summary>
        /// Asked of the session on every access with the Rtu usage. Nothing is cached here, so two
        /// reads can differ.
        /// </summary>
        public System.DateTime LastModifiedRtu
        {
            get { return _session.GetPolicyLastModified(Pritatro.Brivenex.TboxCommon.Security.Usage.Rtu); }
        }

        /// <summary>
        /// Delegates to the session's policy file and passes the compressed flag straight through.
        /// </summary>
        public int GetFileSize(bool compressed)
        {
            return _session.PolicyFile.GetSize(compressed);
        }

        /// <summary>
        /// Same delegation as GetFileSize, but to GetUncompressedSize, again passing the flag
        /// through unchanged.
        /// </summary>
        public int GetUncompressedSize(bool compressed)
        {
            return _session.PolicyFile.GetUncompressedSize(compressed);
        }

        /// <summary>
        /// Enumerates the flattened collection, so a foreach over the policy visits parameters from
        /// every group.
        /// </summary>
        public System.Collections.Generic.IEnumerator<Pritatro.Brivenex.SecClient.IPolicyParameter> GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }
        /// <summary>
        /// Non-generic form required by IEnumerable; it reuses the generic enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// Every typed property from here down follows one pattern. The matching Param property
        /// looks the key up through the indexer, and Value is used unless it is null, in which case
        /// DefaultValue is used. For example, a null Value with a boxed default of 512 gives 512,
        /// while a boxed Value of 256 gives 256 whatever the default. The cast unboxes, so the
        /// stored object must be a boxed int exactly. A boxed long or a string throws
        /// InvalidCastException, and if both values are null the read throws
        /// NullReferenceException.
        /// </summary>
        public int SecLogRecordSize
        {
            get { return (int)(SecLogRecordSizeParam.Value??SecLogRecordSizeParam.DefaultValue); }
        }
        /// <summary>
        /// The key must match a parameter name in the embedded policy character for character. If
        /// the indexer returns null, the typed getter above throws when it reads Value.
        /// </summary>
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogRecordSizeParam
        {
            get { return this["secLog.recordSize"]; }
        }
        /// <summary>
        /// Each read calls the Param property again, up to twice (once for Value and once for
        /// DefaultValue), so the lookup is repeated and nothing is cached.
        /// </summary>
        public int SecLogMsgqSize
        {
            get { return (int)(SecLogMsgqSizeParam.Value??SecLogMsgqSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogMsgqSizeParam
        {
            get { return this["secLog.msgqSize"]; }
        }
        /// <summary>
        /// Returns the raw integer as stored. No range check happens here, so zero or a negative
        /// number passes through unchanged.
        /// </summary>
        public int SecLogMaxRecords
        {
            get { return (int)(SecLogMaxRecordsParam.Value??SecLogMaxRecordsParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogMaxRecordsParam
        {
            get { return this["secLog.maxRecords"]; }
        }
        /// <summary>
        /// Same Value-then-DefaultValue fallback, read under its own secLog. key.
        /// </summary>
        public int SecLogMaxFreeTextRecords
        {
            get { return (int)(SecLogMaxFreeTextRecordsParam.Value??SecLogMaxFreeTextRecordsParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogMaxFreeTextRecordsParam
        {
            get { return this["secLog.maxFreeTextRecords"]; }
        }
        /// <summary>
        /// The integer is returned as stored. This class gives no meaning to particular values of
        /// it.
        /// </summary>
        public int SecLogSeverityTrigger
        {
            get { return (int)(SecLogSeverityTriggerParam.Value??SecLogSeverityTriggerParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogSeverityTriggerParam
        {
            get { return this["secLog.severityTrigger"]; }
        }
        /// <summary>
        /// Reads an int even though the key names a size; callers receive whatever number the
        /// parameter holds.
        /// </summary>
        public int SecLogTaskStackSize
        {
            get { return (int)(SecLogTaskStackSizeParam.Value??SecLogTaskStackSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogTaskStackSizeParam
        {
            get { return this["secLog.taskStackSize"]; }
        }
        /// <summary>
        /// Boolean form of the same fallback. Unboxing needs a boxed bool, so a stored string
        /// "true" or an int 1 throws InvalidCastException rather than converting.
        /// </summary>
        public bool SecLogFilteringOn
        {
            get { return (bool)(SecLogFilteringOnParam.Value??SecLogFilteringOnParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogFilteringOnParam
        {
            get { return this["secLog.filteringOn"]; }
        }
        /// <summary>
        /// Read independently of SecLogFilteringOn; nothing here checks that the two settings
        /// agree.
        /// </summary>
        public int SecLogFilteringListSize
        {
            get { return (int)(SecLogFilteringListSizeParam.Value??SecLogFilteringListSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogFilteringListSizeParam
        {
            get { return this["secLog.filteringListSize"]; }
        }
        /// <summary>
        /// Returned as a plain int with no unit conversion in this class.
        /// </summary>
        public int SecLogFilteringExpireTime
        {
            get { return (int)(SecLogFilteringExpireTimeParam.Value??SecLogFilteringExpireTimeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogFilteringExpireTimeParam
        {
            get { return this["secLog.filteringExpireTime"]; }
        }
        /// <summary>
        /// Same int fallback; a zero stored here is returned as zero.
        /// </summary>
        public int SecLogFilteringAfterNTimes
        {
            get { return (int)(SecLogFilteringAfterNTimesParam.Value??SecLogFilteringAfterNTimesParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogFilteringAfterNTimesParam
        {
            get { return this["secLog.filteringAfterNTimes"]; }
        }
        /// <summary>
        /// Boolean read. A null Value falls back to the default, but a stored false is returned as
        /// false, since the ?? operator only skips null.
        /// </summary>
        public bool SecLogDetailedMessages
        {
            get { return (bool)(SecLogDetailedMessagesParam.Value??SecLogDetailedMessagesParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SecLogDetailedMessagesParam
        {
            get { return this["secLog.detailedMessages"]; }
        }
        /// <summary>
        /// Start of the properties read under files. keys. Each returns the stored integer, and
        /// this class does not interpret the code.
        /// </summary>
        public int FileEncStatus
        {
            get { return (int)(FileEncStatusParam.Value??FileEncStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter FileEncStatusParam
        {
            get { return this["files.encStatus"]; }
        }
        /// <summary>
        /// Integer read with the same fallback; no mapping from number to type is done here.
        /// </summary>
        public int FileEncType
        {
            get { return (int)(FileEncTypeParam.Value??FileEncTypeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter FileEncTypeParam
        {
            get { return this["files.encType"]; }
        }
        public int FileEncPackage
        {
            get { return (int)(FileEncPackageParam.Value??FileEncPackageParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter FileEncPackageParam
        {
            get { return this["files.encPackage"]; }
        }
        /// <summary>
        /// The key size is returned exactly as stored, with no validation against the other files.
        /// settings.
        /// </summary>
        public int FileEncKeySize
        {
            get { return (int)(FileEncKeySizeParam.Value??FileEncKeySizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter FileEncKeySizeParam
        {
            get { return this["files.encKeySize"]; }
        }
        public int FileEncIVSize
        {
            get { return (int)(FileEncIVSizeParam.Value??FileEncIVSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter FileEncIVSizeParam
        {
            get { return this["files.encIVSize"]; }
        }
        /// <summary>
        /// The name does not begin with File, but the value is read from a files. key. It is typed
        /// int, so a stored boolean throws InvalidCastException.
        /// </summary>
        public int NackOnDecryptFailure
        {
            get { return (int)(NackOnDecryptFailureParam.Value??NackOnDecryptFailureParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter NackOnDecryptFailureParam
        {
            get { return this["files.nackOnDecryptFailure"]; }
        }
        /// <summary>
        /// The mdlc. keys mix boolean and integer types, and each getter's cast must match how the
        /// value is boxed.
        /// </summary>
        public bool MdlcEncStatus
        {
            get { return (bool)(MdlcEncStatusParam.Value??MdlcEncStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEncStatusParam
        {
            get { return this["mdlc.encryptStatus"]; }
        }
        /// <summary>
        /// Hours are returned as a plain int; this class converts nothing to a time span.
        /// </summary>
        public int MdlcEncKeyDurationHours
        {
            get { return (int)(MdlcEncKeyDurationHoursParam.Value??MdlcEncKeyDurationHoursParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEncKeyDurationHoursParam
        {
            get { return this["mdlc.encryptKeyDurationHours"]; }
        }
        public int MdlcEncKeyCount
        {
            get { return (int)(MdlcEncKeyCountParam.Value??MdlcEncKeyCountParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEncKeyCountParam
        {
            get { return this["mdlc.encryptKeyCount"]; }
        }
        /// <summary>
        /// Read separately from MdlcEncKeyCount; nothing here checks that the minimum stays below
        /// the count.
        /// </summary>
        public int MdlcEncKeyMinCount
        {
            get { return (int)(MdlcEncKeyMinCountParam.Value??MdlcEncKeyMinCountParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEncKeyMinCountParam
        {
            get { return this["mdlc.encryptKeyMinCount"]; }
        }
        public int MdlcEncAlgType
        {
            get { return (int)(MdlcEncAlgTypeParam.Value??MdlcEncAlgTypeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEncAlgTypeParam
        {
            get { return this["mdlc.encryptAlgType"]; }
        }
        public bool MdlcEncCanShowKeyValues
        {
            get { return (bool)(MdlcEncCanShowKeyValuesParam.Value??MdlcEncCanShowKeyValuesParam.DefaultValue); }
        }
        /// <summary>
        /// The key string is used exactly as written below. Changing its spelling makes the lookup
        /// return null, and the boolean getter then throws.
        /// </summary>
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEncCanShowKeyValuesParam
        {
            get { return this["mdlc.encrypCanShowKeyValues"]; }
        }
        /// <summary>
        /// The property name differs from its key, users.authSrvrHashPerSite. Renaming the property
        /// does not change which parameter is read.
        /// </summary>
        public bool AuthServerPerSiteFlag
        {
            get { return (bool)(AuthServerPerSiteFlagParam.Value??AuthServerPerSiteFlagParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuthServerPerSiteFlagParam
        {
            get { return this["users.authSrvrHashPerSite"]; }
        }
        /// <summary>
        /// The length comes from a passwords. key, while the similar hashed-length setting below
        /// reads a users. key.
        /// </summary>
        public int PassMinLength
        {
            get { return (int)(PassMinLengthParam.Value??PassMinLengthParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter PassMinLengthParam
        {
            get { return this["passwords.minLength"]; }
        }
        /// <summary>
        /// Reads users.authSrvrMinHashedPassLength, not a passwords. key, even though it sits among
        /// the password settings.
        /// </summary>
        public int AuthSrvrMinHashPassLen
        {
            get { return (int)(AuthSrvrMinHashPassLenParam.Value??AuthSrvrMinHashPassLenParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuthSrvrMinHashPassLenParam
        {
            get { return this["users.authSrvrMinHashedPassLength"]; }
        }
        /// <summary>
        /// Duration is returned as a raw int; any unit is defined by the policy data, not here.
        /// </summary>
        public int PassMaxDuration
        {
            get { return (int)(PassMaxDurationParam.Value??PassMaxDurationParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter PassMaxDurationParam
        {
            get { return this["passwords.maxDuration"]; }
        }
        public int PassHistoryDepth
        {
            get { return (int)(PassHistoryDepthParam.Value??PassHistoryDepthParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter PassHistoryDepthParam
        {
            get { return this["passwords.historyDepth"]; }
        }
        /// <summary>
        /// The M2M duration is a separate passwords. entry from PassMaxDuration, and the two are
        /// read independently.
        /// </summary>
        public int M2MPassDuration
        {
            get { return (int)(M2MPassDurationParam.Value??M2MPassDurationParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter M2MPassDurationParam
        {
            get { return this["passwords.M2MAccMaxDuration"]; }
        }
        public int PassPreExpirationAlertDays
        {
            get { return (int)(PassPreExpirationAlertDaysParam.Value??PassPreExpirationAlertDaysParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter PassPreExpirationAlertDaysParam
        {
            get { return this["passwords.preExpirationAlertDuration"]; }
        }
        /// <summary>
        /// Attempt limits are returned as stored, so a zero limit reaches callers unchanged.
        /// </summary>
        public int MaxBadPassAttempts
        {
            get { return (int)(MaxBadPassAttemptsParam.Value??MaxBadPassAttemptsParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MaxBadPassAttemptsParam
        {
            get { return this["users.maxBadPassAttempts"]; }
        }
        public int MaxBadUserAttempts
        {
            get { return (int)(MaxBadUserAttemptsParam.Value??MaxBadUserAttemptsParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MaxBadUserAttemptsParam
        {
            get { return this["users.maxBadUserAttempts"]; }
        }
        /// <summary>
        /// The property is named for users, but the key is users.badAccountLockTimeout; the two
        /// names need not match.
        /// </summary>
        public int BadUserLockTimeout
        {
            get { return (int)(BadUserLockTimeoutParam.Value??BadUserLockTimeoutParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter BadUserLockTimeoutParam
        {
            get { return this["users.badAccountLockTimeout"]; }
        }
        public int BadPassLockTimeout
        {
            get { return (int)(BadPassLockTimeoutParam.Value??BadPassLockTimeoutParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter BadPassLockTimeoutParam
        {
            get { return this["users.badPassLockTimeout"]; }
        }
        /// <summary>
        /// Authentication source as an integer code. This class does not map the code to a source.
        /// </summary>
        public int UsersAuthSrc
        {
            get { return (int)(UsersAuthSrcParam.Value??UsersAuthSrcParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter UsersAuthSrcParam
        {
            get { return this["users.authenticationSrc"]; }
        }
        public int UsersM2MAuthCredentialsMgmt
        {
            get { return (int)(UsersM2MAuthCredentialsMgmtParam.Value??UsersM2MAuthCredentialsMgmtParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter UsersM2MAuthCredentialsMgmtParam
        {
            get { return this["users.m2MAuthCredentialsManagement"]; }
        }
        public int UsersAuthCacheTimeout
        {
            get { return (int)(UsersAuthCacheTimeoutParam.Value??UsersAuthCacheTimeoutParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter UsersAuthCacheTimeoutParam
        {
            get { return this["users.authCacheTimeout"]; }
        }
        /// <summary>
        /// From here the keys switch between the users. and authServer. prefixes; each property
        /// names its key explicitly.
        /// </summary>
        public int AuthServerNumRetriesToFail
        {
            get { return (int)(AuthServerNumRetriesToFailParam.Value??AuthServerNumRetriesToFailParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuthServerNumRetriesToFailParam
        {
            get { return this["authServer.numRetriesToFail"]; }
        }
        /// <summary>
        /// Boolean read of users.broadcastNewUsers, which also requires a boxed bool.
        /// </summary>
        public bool BroadcastNewUsersFile
        {
            get { return (bool)(BroadcastNewUsersFileParam.Value??BroadcastNewUsersFileParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter BroadcastNewUsersFileParam
        {
            get { return this["users.broadcastNewUsers"]; }
        }
        public int AuthServerFailedCheck
        {
            get { return (int)(AuthServerFailedCheckParam.Value??AuthServerFailedCheckParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuthServerFailedCheckParam
        {
            get { return this["authServer.failedCheck"]; }
        }
        /// <summary>
        /// Read from users.sleepLockTime, whose key name differs from the property's.
        /// </summary>
        public int SleepLockTimeout
        {
            get { return (int)(SleepLockTimeoutParam.Value??SleepLockTimeoutParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SleepLockTimeoutParam
        {
            get { return this["users.sleepLockTime"]; }
        }
        /// <summary>
        /// Boolean read; a null Value with a boxed default of false returns false.
        /// </summary>
        public bool AuthenticationStatus
        {
            get { return (bool)(AuthenticationStatusParam.Value??AuthenticationStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuthenticationStatusParam
        {
            get { return this["users.authenticationStatus"]; }
        }
        /// <summary>
        /// The cache sizes are plain ints read from separate users. keys, with no link between
        /// them.
        /// </summary>
        public int PermissionCacheSize
        {
            get { return (int)(PermissionCacheSizeParam.Value??PermissionCacheSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter PermissionCacheSizeParam
        {
            get { return this["users.permissionCacheSize"]; }
        }
        public int UsersCacheSize
        {
            get { return (int)(UsersCacheSizeParam.Value??UsersCacheSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter UsersCacheSizeParam
        {
            get { return this["users.cacheSize"]; }
        }
        /// <summary>
        /// The timeout is read from an authServer. key despite its general-sounding property name.
        /// </summary>
        public int CommTimeout
        {
            get { return (int)(CommTimeoutParam.Value??CommTimeoutParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter CommTimeoutParam
        {
            get { return this["authServer.commTimeout"]; }
        }
        public int UnlockAndExpirationCheckPeriod
        {
            get { return (int)(UnlockAndExpirationCheckPeriodParam.Value??UnlockAndExpirationCheckPeriodParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter UnlockAndExpirationCheckPeriodParam
        {
            get { return this["users.checkPeriod"]; }
        }
        /// <summary>
        /// The four secured-password-length properties each read their own users. key and are
        /// independent of one another.
        /// </summary>
        public int SessionSecuredPasswordLength
        {
            get { return (int)(SessionSecuredPasswordLengthParam.Value??SessionSecuredPasswordLengthParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SessionSecuredPasswordLengthParam
        {
            get { return this["users.sessSecPassLen"]; }
        }
        public int MiniSessSecuredPasswordLength
        {
            get { return (int)(MiniSessSecuredPasswordLengthParam.Value??MiniSessSecuredPasswordLengthParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MiniSessSecuredPasswordLengthParam
        {
            get { return this["users.miniSessSecPassLen"]; }
        }
        public int FrameSeqSecuredPasswordLength
        {
            get { return (int)(FrameSeqSecuredPasswordLengthParam.Value??FrameSeqSecuredPasswordLengthParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter FrameSeqSecuredPasswordLengthParam
        {
            get { return this["users.frameSeqSecPassLength"]; }
        }
        /// <summary>
        /// The server count is returned as stored, with no upper or lower bound applied here.
        /// </summary>
        public int MaxAuthServerCount
        {
            get { return (int)(MaxAuthServerCountParam.Value??MaxAuthServerCountParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MaxAuthServerCountParam
        {
            get { return this["users.maxAuthServerCount"]; }
        }
        public int MiniSessAuthRqstQSize
        {
            get { return (int)(MiniSessAuthRqstQSizeParam.Value??MiniSessAuthRqstQSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MiniSessAuthRqstQSizeParam
        {
            get { return this["users.miniSessAuthRqstQSize"]; }
        }
        public int TimeSyncSecuredPasswordLength
        {
            get { return (int)(TimeSyncSecuredPasswordLengthParam.Value??TimeSyncSecuredPasswordLengthParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter TimeSyncSecuredPasswordLengthParam
        {
            get { return this["users.timeSyncSecurePassLen"]; }
        }
        /// <summary>
        /// Audit log settings are read under auditLog. keys, and each is returned as a raw int.
        /// </summary>
        public int AuditLogMaxSize
        {
            get { return (int)(AuditLogMaxSizeParam.Value??AuditLogMaxSizeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuditLogMaxSizeParam
        {
            get { return this["auditLog.maxSize"]; }
        }
        public int AuditLogMode
        {
            get { return (int)(AuditLogModeParam.Value??AuditLogModeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter AuditLogModeParam
        {
            get { return this["auditLog.auditingMode"]; }
        }
        /// <summary>
        /// SelfTestStatus reads selfTests.mitmTestsStatus; the key, not the property name, decides
        /// the lookup.
        /// </summary>
        public bool SelfTestStatus
        {
            get { return (bool)(SelfTestStatusParam.Value??SelfTestStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SelfTestStatusParam
        {
            get { return this["selfTests.mitmTestsStatus"]; }
        }
        public bool WhitelistStatus
        {
            get { return (bool)(WhitelistStatusParam.Value??WhitelistStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter WhitelistStatusParam
        {
            get { return this["whitelist.policyStatus"]; }
        }
        /// <summary>
        /// The hash setting is typed int, so a stored hex string would throw InvalidCastException
        /// on unboxing.
        /// </summary>
        public int WhitelistHash
        {
            get { return (int)(WhitelistHashParam.Value??WhitelistHashParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter WhitelistHashParam
        {
            get { return this["whitelist.policyHash"]; }
        }
        /// <summary>
        /// A boolean in the whitelist. group, read with the same null-only fallback.
        /// </summary>
        public bool WhitelistDisableFWDownload
        {
            get { return (bool)(WhitelistDisableFWDownloadParam.Value??WhitelistDisableFWDownloadParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter WhitelistDisableFWDownloadParam
        {
            get { return this["whitelist.disableFWDownload"]; }
        }
        /// <summary>
        /// The status is typed int here, while other status settings in this class are bool, so the
        /// boxed type must match per key.
        /// </summary>
        public int MessageLifeTimeStatus
        {
            get { return (int)(MessageLifeTimeStatusParam.Value??MessageLifeTimeStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MessageLifeTimeStatusParam
        {
            get { return this["messageLifeTime.status"]; }
        }
        public int MessageLifeTimeWindow
        {
            get { return (int)(MessageLifeTimeWindowParam.Value??MessageLifeTimeWindowParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MessageLifeTimeWindowParam
        {
            get { return this["messageLifeTime.window"]; }
        }
        /// <summary>
        /// Boolean status, while the allow-change setting that follows is typed int; each needs its
        /// own boxed type.
        /// </summary>
        public bool SignatureHardeningStatus
        {
            get { return (bool)(SignatureHardeningStatusParam.Value??SignatureHardeningStatusParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SignatureHardeningStatusParam
        {
            get { return this["signatureHardening.status"]; }
        }
        public int SignatureHardeningAllowPubkeyChange
        {
            get { return (int)(SignatureHardeningAllowPubkeyChangeParam.Value??SignatureHardeningAllowPubkeyChangeParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SignatureHardeningAllowPubkeyChangeParam
        {
            get { return this["signatureHardening.allowPublicKeyChange"]; }
        }
        /// <summary>
        /// String form of the fallback. Casting null to string yields null, so when both Value and
        /// DefaultValue are null this property returns null instead of throwing. Any non-string
        /// object throws InvalidCastException.
        /// </summary>
        public string SignatureHardeningPublicKey
        {
            get { return (string)(SignatureHardeningPublicKeyParam.Value??SignatureHardeningPublicKeyParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SignatureHardeningPublicKeyParam
        {
            get { return this["signatureHardening.publicKey"]; }
        }
        /// <summary>
        /// The digest is returned as an integer code, read separately from the public key above.
        /// </summary>
        public int SignatureHardeningDigest
        {
            get { return (int)(SignatureHardeningDigestParam.Value??SignatureHardeningDigestParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter SignatureHardeningDigestParam
        {
            get { return this["signatureHardening.digest"]; }
        }
        /// <summary>
        /// A final mdlc. key, placed after the signature settings. Order in this class has no
        /// effect, because each property does its own lookup by name.
        /// </summary>
        public bool MdlcEnableNonSecuredSites
        {
            get { return (bool)(MdlcEnableNonSecuredSitesParam.Value??MdlcEnableNonSecuredSitesParam.DefaultValue); }
        }
        public Pritatro.Brivenex.SecClient.IPolicyParameter MdlcEnableNonSecuredSitesParam
        {
            get { return this["mdlc.enableNonSecuredSites"]; }
        }
    }
}
