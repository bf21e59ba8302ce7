/*
 * Client-side WCF contract for a session-based, duplex security service: login and user switching,
 * audit logging and log reading, policy parameters, users, roles, authentication server lists,
 * keys, signature keys and data encryption. Only GetVersion, Login and CreateSDB may open a
 * session. Every other operation sets IsInitiating to false, so the WCF runtime refuses it on a
 * channel until one of those three has run. The service can call the client back through
 * ISecurityServiceCallback. Operations that take object or List<object> carry long
 * ServiceKnownType lists so that the serializer can write whatever runtime types those arguments
 * hold.
 */
namespace Pritatro.Brivenex.SecClient.ServiceReference {
    
    
    /// <summary>
    /// SessionMode.Required means the binding used with this contract must support sessions, or the
    /// channel cannot be built. CallbackContract makes the contract duplex, so a client needs a
    /// duplex channel that is given an ISecurityServiceCallback instance. ConfigurationName is the
    /// value that an endpoint's contract attribute in configuration must match for this interface
    /// to be picked up.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference.ISecurityService", SessionMode=global::System.ServiceModel.SessionMode.Required, CallbackContract=typeof(ISecurityServiceCallback))]
    internal interface ISecurityService {
        
        /// <summary>
        /// GetVersion leaves IsInitiating at its default of true, so it can be the first call on a
        /// fresh session, for example before Login or CreateSDB. Each Action and ReplyAction string
        /// in this contract is what the service dispatches on. Changing one on this side alone
        /// makes that operation stop reaching its handler.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetVersion", ReplyAction="http://tempuri.org/ISecurityService/GetVersionResponse")]
        int GetVersion();
        
        /// <summary>
        /// The receive timeout comes back as a TimeSpan. Because IsInitiating is false, calling
        /// this on a new channel before GetVersion, Login or CreateSDB is rejected rather than
        /// opening a session.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetReceiveTimeout", ReplyAction="http://tempuri.org/ISecurityService/GetReceiveTimeoutResponse", IsInitiating=false)]
        System.TimeSpan GetReceiveTimeout();
        
        /// <summary>
        /// Login is one of the three initiating operations. A PasswordExpiredFault sent by the
        /// service reaches the caller as FaultException&lt;PasswordExpiredFault&gt;, which can be
        /// caught apart from other faults. In the default wrapped message format, parameter names
        /// become message element names. Renaming userName or projectSalt here without the service
        /// matching it means that value no longer arrives.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/Login", ReplyAction="http://tempuri.org/ISecurityService/LoginResponse")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.PasswordExpiredFault), Action="http://tempuri.org/ISecurityService/LoginPasswordExpiredFaultFault", Name="PasswordExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.TboxCommon.Security")]
        void Login(string userName, Pritatro.Brivenex.TboxCommon.Security.ProtectedString oldPassword, Pritatro.Brivenex.TboxCommon.Security.ProtectedString newPassword, string projectPath, string auditLogFileNamePattern, byte[] projectSalt, string sdbSchema, int clientProcessId);
        
        /// <summary>
        /// CreateSDB can also open a session, taking the admin credentials and project settings
        /// much as Login does. It declares no fault contract, so nothing it raises can be caught as
        /// a typed FaultException&lt;T&gt; from this contract. Callers only see a general fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/CreateSDB", ReplyAction="http://tempuri.org/ISecurityService/CreateSDBResponse")]
        void CreateSDB(string adminName, Pritatro.Brivenex.TboxCommon.Security.ProtectedString adminPassword, string projectPath, string auditLogFileNamePattern, byte[] projectSalt, string defaultSdb, int clientProcessId);
        
        /// <summary>
        /// SwitchUser needs a session that is already open. It declares two typed faults,
        /// PasswordExpiredFault and UserLockedFault, each with its own fault Action. The shared
        /// Namespace must equal the data contract namespace of those fault types, or their detail
        /// cannot be read back. UnlockUser and IsLocked below relate to the locked case.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SwitchUser", ReplyAction="http://tempuri.org/ISecurityService/SwitchUserResponse", IsInitiating=false)]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.PasswordExpiredFault), Action="http://tempuri.org/ISecurityService/SwitchUserPasswordExpiredFaultFault", Name="PasswordExpiredFault", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.TboxCommon.Security")]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.UserLockedFault), Action="http://tempuri.org/ISecurityService/SwitchUserUserLockedFaultFault", Name="UserLockedFault", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.TboxCommon.Security")]
        void SwitchUser(string userName, Pritatro.Brivenex.TboxCommon.Security.ProtectedString password, Pritatro.Brivenex.TboxCommon.Security.ProtectedString newPassword, string sdbSchema);
        
        /// <summary>
        /// Writes a free-text audit message tagged with a LogIcon value. Unlike AuditLogById, it
        /// has no known-type list because both parameters have fixed, declared types.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/AuditLog", ReplyAction="http://tempuri.org/ISecurityService/AuditLogResponse", IsInitiating=false)]
        void AuditLog(Pritatro.Brivenex.TboxCommon.LogIcon logIcon, string message);
        
        /// <summary>
        /// The parameters argument is List&lt;object&gt;, so the DataContractSerializer can write
        /// an element only if its runtime type is declared. The ServiceKnownType attributes below
        /// provide that list. For example, a list holding an AuditID and a List&lt;string&gt;
        /// serializes because both types are listed. Adding an element of an undeclared type makes
        /// the call fail during serialization, before anything is sent.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/AuditLogById", ReplyAction="http://tempuri.org/ISecurityService/AuditLogByIdResponse", IsInitiating=false)]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.ProtectedString))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.PasswordExpiredFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<ASRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.UserLockedFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RemovedUserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AnyElementContainer))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<RemovedUserRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<AuditLogRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AuditLogRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RoleRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Key>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Key))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(ASRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserDbRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<PasswordHistoryItem>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(PasswordHistoryItem))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.MdlcFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsPermissions))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Pritatro.Brivenex.TboxCommon.Security.StsPermissions>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.Usage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsKeyType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<int>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.AuditID))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.LogIcon))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Security.Cryptography.MemoryProtectionScope))]
        void AuditLogById(Pritatro.Brivenex.TboxCommon.LogIcon logIcon, Pritatro.Brivenex.TboxCommon.AuditID auditID, System.Collections.Generic.List<object> parameters);
        
        /// <summary>
        /// GetFirstLogRecords names a log file and a record count. GetNextLogRecords carries only a
        /// count, so the position it continues from can only come from state kept for this session.
        /// A new channel is a new session, so reading there has to start again with
        /// GetFirstLogRecords.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetFirstLogRecords", ReplyAction="http://tempuri.org/ISecurityService/GetFirstLogRecordsResponse", IsInitiating=false)]
        System.Collections.Generic.List<AuditLogRecord> GetFirstLogRecords(string logFileName, int count);
        
        /// <summary>
        /// Returns the next batch of AuditLogRecord items after the previous read in this session;
        /// the count argument sets the batch size requested.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetNextLogRecords", ReplyAction="http://tempuri.org/ISecurityService/GetNextLogRecordsResponse", IsInitiating=false)]
        System.Collections.Generic.List<AuditLogRecord> GetNextLogRecords(int count);
        
        /// <summary>
        /// ExportSDB sends the target name, a ProtectedString password and two List&lt;string&gt;
        /// arguments naming the users and roles to include. ImportSDB takes the matching source
        /// name and password.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ExportSDB", ReplyAction="http://tempuri.org/ISecurityService/ExportSDBResponse", IsInitiating=false)]
        void ExportSDB(string targetSdb, Pritatro.Brivenex.TboxCommon.Security.ProtectedString password, System.Collections.Generic.List<string> users, System.Collections.Generic.List<string> roles);

        /// <summary>
        /// The counterpart of ExportSDB, reading from the named source with a ProtectedString
        /// password; it returns nothing, so failure can only surface as a fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ImportSDB", ReplyAction="http://tempuri.org/ISecurityService/ImportSDBResponse", IsInitiating=false)]
        void ImportSDB(string sourceSdb, Pritatro.Brivenex.TboxCommon.Security.ProtectedString password);
        
        /// <summary>
        /// Checks a single StsPermissions value for the session's current user context and returns
        /// the answer as a bool.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/HasPermission", ReplyAction="http://tempuri.org/ISecurityService/HasPermissionResponse", IsInitiating=false)]
        bool HasPermission(Pritatro.Brivenex.TboxCommon.Security.StsPermissions permission);
        
        /// <summary>
        /// Takes a list of StsPermissions values in one call, so several checks need only one round
        /// trip instead of one HasPermission call each.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/HasPermissions", ReplyAction="http://tempuri.org/ISecurityService/HasPermissionsResponse", IsInitiating=false)]
        bool HasPermissions(System.Collections.Generic.List<Pritatro.Brivenex.TboxCommon.Security.StsPermissions> permission);
        
        /// <summary>
        /// Takes permissions as plain ints instead of StsPermissions values. A caller holding enum
        /// values must convert each one to int before building the list.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/HasPermissionSet", ReplyAction="http://tempuri.org/ISecurityService/HasPermissionSetResponse", IsInitiating=false)]
        bool HasPermissionSet(System.Collections.Generic.List<int> permissionInts);
        
        /// <summary>
        /// Policy parameters are addressed by string name and carried as strings.
        /// GetPolicyParameters returns them all as a Dictionary&lt;string, string&gt;, which
        /// travels as a sequence of key/value entries.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetPolicyParameter", ReplyAction="http://tempuri.org/ISecurityService/GetPolicyParameterResponse", IsInitiating=false)]
        string GetPolicyParameter(string paramName);
        
        /// <summary>
        /// Setting one parameter takes a Usage value as well as the name and value. The getters
        /// take no Usage.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetPolicyParameter", ReplyAction="http://tempuri.org/ISecurityService/SetPolicyParameterResponse", IsInitiating=false)]
        void SetPolicyParameter(string paramName, string parameter, Pritatro.Brivenex.TboxCommon.Security.Usage usage);
        
        /// <summary>
        /// Returns every policy parameter at once, keyed by name, so a client can avoid one
        /// GetPolicyParameter round trip per name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetPolicyParameters", ReplyAction="http://tempuri.org/ISecurityService/GetPolicyParametersResponse", IsInitiating=false)]
        System.Collections.Generic.Dictionary<string, string> GetPolicyParameters();
        
        /// <summary>
        /// The bulk form of SetPolicyParameter, carrying all names and values in one dictionary
        /// together with a single Usage for the whole call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetPolicyParameters", ReplyAction="http://tempuri.org/ISecurityService/SetPolicyParametersResponse", IsInitiating=false)]
        void SetPolicyParameters(System.Collections.Generic.Dictionary<string, string> newParams, Pritatro.Brivenex.TboxCommon.Security.Usage usage);
        
        /// <summary>
        /// dest is declared as object, so its runtime type must be one of the ServiceKnownType
        /// entries that follow. This list names the same types as the one on AuditLogById, in a
        /// different order. Order has no effect on serialization.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/CopyPolicyTo", ReplyAction="http://tempuri.org/ISecurityService/CopyPolicyToResponse", IsInitiating=false)]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RemovedUserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<RemovedUserRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AnyElementContainer))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<int>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<AuditLogRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RoleRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(ASRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Key))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Key>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<PasswordHistoryItem>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserDbRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<ASRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(PasswordHistoryItem))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsPermissions))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.UserLockedFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.Usage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Pritatro.Brivenex.TboxCommon.Security.StsPermissions>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AuditLogRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.PasswordExpiredFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.ProtectedString))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.LogIcon))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Security.Cryptography.MemoryProtectionScope))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.AuditID))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsKeyType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.MdlcFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage))]
        void CopyPolicyTo(object dest);
        
        /// <summary>
        /// Returns a DateTime for the Usage given. A client can compare it with a value read
        /// earlier to tell whether policy changed before fetching it again.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetPolicyLastModified", ReplyAction="http://tempuri.org/ISecurityService/GetPolicyLastModifiedResponse", IsInitiating=false)]
        System.DateTime GetPolicyLastModified(Pritatro.Brivenex.TboxCommon.Security.Usage usage);
        
        /// <summary>
        /// Returns user names as a List&lt;string&gt;. GetM2MUserNames below is a separate call
        /// with the same shape.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetUserNames", ReplyAction="http://tempuri.org/ISecurityService/GetUserNamesResponse", IsInitiating=false)]
        System.Collections.Generic.List<string> GetUserNames();
        
        /// <summary>
        /// Same return shape as GetUserNames, but served by its own operation and Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetM2MUserNames", ReplyAction="http://tempuri.org/ISecurityService/GetM2MUserNamesResponse", IsInitiating=false)]
        System.Collections.Generic.List<string> GetM2MUserNames();
        
        /// <summary>
        /// Returns RemovedUserRecord items rather than names, so callers get the full record for
        /// each removed user in one call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetRemovedUsers", ReplyAction="http://tempuri.org/ISecurityService/GetRemovedUsersResponse", IsInitiating=false)]
        System.Collections.Generic.List<RemovedUserRecord> GetRemovedUsers();
        
        /// <summary>
        /// Fetches one UserRecord by name. UpdateUser takes the name and the record separately, so
        /// a record read here can be edited and sent back under the same name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetUser", ReplyAction="http://tempuri.org/ISecurityService/GetUserResponse", IsInitiating=false)]
        UserRecord GetUser(string userName);
        
        /// <summary>
        /// The password travels as a separate ProtectedString argument, not inside the UserRecord.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/AddUser", ReplyAction="http://tempuri.org/ISecurityService/AddUserResponse", IsInitiating=false)]
        void AddUser(UserRecord user, Pritatro.Brivenex.TboxCommon.Security.ProtectedString password);
        
        /// <summary>
        /// Returns void, so a wrong password can only be signalled by a fault from the service; no
        /// typed fault is declared for it.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/VerifyPassword", ReplyAction="http://tempuri.org/ISecurityService/VerifyPasswordResponse", IsInitiating=false)]
        void VerifyPassword(Pritatro.Brivenex.TboxCommon.Security.ProtectedString password);
        
        /// <summary>
        /// Takes the user name plus old and new passwords, each as a ProtectedString.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetPassword", ReplyAction="http://tempuri.org/ISecurityService/SetPasswordResponse", IsInitiating=false)]
        void SetPassword(string userName, Pritatro.Brivenex.TboxCommon.Security.ProtectedString oldPassword, Pritatro.Brivenex.TboxCommon.Security.ProtectedString newPassword);
        
        /// <summary>
        /// Removes a user by name; GetRemovedUsers above returns RemovedUserRecord items.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/DeleteUser", ReplyAction="http://tempuri.org/ISecurityService/DeleteUserResponse", IsInitiating=false)]
        void DeleteUser(string userName);
        
        /// <summary>
        /// Passing the name separately from the record lets the call identify the stored user by
        /// name while sending the new record contents.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/UpdateUser", ReplyAction="http://tempuri.org/ISecurityService/UpdateUserResponse", IsInitiating=false)]
        void UpdateUser(string userName, UserRecord user);
        
        /// <summary>
        /// The return value is sent under the element name hash because of MessageParameter. The
        /// out parameter method arrives in the same reply message. The generated signature puts the
        /// out parameter first, but the wire matches parts by name, not by position.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetUserPasswordData", ReplyAction="http://tempuri.org/ISecurityService/GetUserPasswordDataResponse", IsInitiating=false)]
        [return: global::System.ServiceModel.MessageParameterAttribute(Name="hash")]
        byte[] GetUserPasswordData(out string method, string userName);
        
        /// <summary>
        /// Compares a client-supplied hash byte array with the stored data for the named user and
        /// returns the result as a bool.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/PasswordHashEquals", ReplyAction="http://tempuri.org/ISecurityService/PasswordHashEqualsResponse", IsInitiating=false)]
        bool PasswordHashEquals(string userName, byte[] hash);
        
        /// <summary>
        /// Takes a List&lt;int&gt; of site IDs; SiteIdChanged below passes an old and a new site ID
        /// as plain ints.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/CreateM2MUsers", ReplyAction="http://tempuri.org/ISecurityService/CreateM2MUsersResponse", IsInitiating=false)]
        void CreateM2MUsers(System.Collections.Generic.List<int> siteIDs);
        
        /// <summary>
        /// Reports a change of site ID as an old and new int pair; returns nothing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SiteIdChanged", ReplyAction="http://tempuri.org/ISecurityService/SiteIdChangedResponse", IsInitiating=false)]
        void SiteIdChanged(int oldSiteID, int newSiteID);
        
        /// <summary>
        /// UnlockUser and IsLocked act on a user by name. They relate to the UserLockedFault that
        /// SwitchUser can raise.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/UnlockUser", ReplyAction="http://tempuri.org/ISecurityService/UnlockUserResponse", IsInitiating=false)]
        void UnlockUser(string userName);
        
        /// <summary>
        /// Returns the lock state for one named user as a bool.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/IsLocked", ReplyAction="http://tempuri.org/ISecurityService/IsLockedResponse", IsInitiating=false)]
        bool IsLocked(string userName);
        
        /// <summary>
        /// GetAuthServers and SetAuthServers exchange the whole list of ASRecord items in one call
        /// each, not single entries.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetAuthServers", ReplyAction="http://tempuri.org/ISecurityService/GetAuthServersResponse", IsInitiating=false)]
        System.Collections.Generic.List<ASRecord> GetAuthServers();
        
        /// <summary>
        /// Sends the full ASRecord list in one call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetAuthServers", ReplyAction="http://tempuri.org/ISecurityService/SetAuthServersResponse", IsInitiating=false)]
        void SetAuthServers(System.Collections.Generic.List<ASRecord> asRecords);
        
        /// <summary>
        /// The per-site mapping is a Dictionary&lt;int, List&lt;int&gt;&gt;, which is why that type
        /// shows up in the known-type lists. It is serialized as a sequence of key/value entries,
        /// each holding an int key and a list of ints.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetAuthServersPerSite", ReplyAction="http://tempuri.org/ISecurityService/GetAuthServersPerSiteResponse", IsInitiating=false)]
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> GetAuthServersPerSite();
        
        /// <summary>
        /// Sends the same dictionary shape that GetAuthServersPerSite returns.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetAuthServersPerSite", ReplyAction="http://tempuri.org/ISecurityService/SetAuthServersPerSiteResponse", IsInitiating=false)]
        void SetAuthServersPerSite(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> dict);
        
        /// <summary>
        /// GetASLastModified covers all authentication server data. GetASOfSiteLastModified takes a
        /// siteId and returns the time for that one site.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetASLastModified", ReplyAction="http://tempuri.org/ISecurityService/GetASLastModifiedResponse", IsInitiating=false)]
        System.DateTime GetASLastModified();
        
        /// <summary>
        /// The per-site variant of GetASLastModified, returning a DateTime for the given siteId.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetASOfSiteLastModified", ReplyAction="http://tempuri.org/ISecurityService/GetASOfSiteLastModifiedResponse", IsInitiating=false)]
        System.DateTime GetASOfSiteLastModified(int siteId);
        
        /// <summary>
        /// Takes no arguments and returns nothing, so it only tells the service that the per-site
        /// mode changed.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/OnAuthServersPerSiteModeChanged", ReplyAction="http://tempuri.org/ISecurityService/OnAuthServersPerSiteModeChangedResponse", IsInitiating=false)]
        void OnAuthServersPerSiteModeChanged();
        
        /// <summary>
        /// Roles are addressed by name. AddRole and UpdateRole take the name alongside a
        /// RoleRecord, matching the pattern used for users.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetRoleNames", ReplyAction="http://tempuri.org/ISecurityService/GetRoleNamesResponse", IsInitiating=false)]
        System.Collections.Generic.List<string> GetRoleNames();
        
        /// <summary>
        /// Returns one RoleRecord by name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetRole", ReplyAction="http://tempuri.org/ISecurityService/GetRoleResponse", IsInitiating=false)]
        RoleRecord GetRole(string roleName);
        
        /// <summary>
        /// The name is passed separately from the RoleRecord, as with UpdateRole.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/AddRole", ReplyAction="http://tempuri.org/ISecurityService/AddRoleResponse", IsInitiating=false)]
        void AddRole(string roleName, RoleRecord role);
        
        /// <summary>
        /// Removes a role by name; returns nothing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/DeleteRole", ReplyAction="http://tempuri.org/ISecurityService/DeleteRoleResponse", IsInitiating=false)]
        void DeleteRole(string roleName);
        
        /// <summary>
        /// Updates the role stored under roleName with the RoleRecord sent.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/UpdateRole", ReplyAction="http://tempuri.org/ISecurityService/UpdateRoleResponse", IsInitiating=false)]
        void UpdateRole(string roleName, RoleRecord role);
        
        /// <summary>
        /// Takes a defaultSdb string, the same parameter name CreateSDB uses.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/RestoreDefaultRoles", ReplyAction="http://tempuri.org/ISecurityService/RestoreDefaultRolesResponse", IsInitiating=false)]
        void RestoreDefaultRoles(string defaultSdb);
        
        /// <summary>
        /// Key operations are split by StsKeyType. GetKeys lists the keys of one type, while
        /// GetKey, RegenerateKey and DeleteKey address a single key by its alias alone.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetKeys", ReplyAction="http://tempuri.org/ISecurityService/GetKeysResponse", IsInitiating=false)]
        System.Collections.Generic.List<Key> GetKeys(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Returns an int length for the StsKeyType given; GetIVLength below has the same shape.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetKeyLength", ReplyAction="http://tempuri.org/ISecurityService/GetKeyLengthResponse", IsInitiating=false)]
        int GetKeyLength(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Same shape as GetKeyLength, one int per StsKeyType.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetIVLength", ReplyAction="http://tempuri.org/ISecurityService/GetIVLengthResponse", IsInitiating=false)]
        int GetIVLength(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Looks a key up by alias only, with no StsKeyType argument.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetKey", ReplyAction="http://tempuri.org/ISecurityService/GetKeyResponse", IsInitiating=false)]
        Key GetKey(string alias);
        
        /// <summary>
        /// Stores a Key under an alias for the given StsKeyType.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetKey", ReplyAction="http://tempuri.org/ISecurityService/SetKeyResponse", IsInitiating=false)]
        void SetKey(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type, string alias, Key key);
        
        /// <summary>
        /// Sets an EncryptionPackage and EncryptionAlgorithm pair for one StsKeyType.
        /// GetKeyAlgorithm returns the same pair.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetKeyAlgorithm", ReplyAction="http://tempuri.org/ISecurityService/SetKeyAlgorithmResponse", IsInitiating=false)]
        void SetKeyAlgorithm(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type, Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage package, Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm algorithm);
        
        /// <summary>
        /// The package is the return value, named package on the wire by MessageParameter. The
        /// algorithm comes back through the out parameter in the same reply, so one call yields
        /// both values that SetKeyAlgorithm takes.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetKeyAlgorithm", ReplyAction="http://tempuri.org/ISecurityService/GetKeyAlgorithmResponse", IsInitiating=false)]
        [return: global::System.ServiceModel.MessageParameterAttribute(Name="package")]
        Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage GetKeyAlgorithm(out Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm algorithm, Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Sets two int grace times, rx and tx, for one StsKeyType. GetGracetime returns them.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetGracetime", ReplyAction="http://tempuri.org/ISecurityService/SetGracetimeResponse", IsInitiating=false)]
        void SetGracetime(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type, int rxGraceTime, int txGraceTime);
        
        /// <summary>
        /// rxGraceTime is the return value, named so on the wire. txGraceTime comes back as an out
        /// parameter in the same reply. For example, a call for one type yields both values that
        /// were passed to SetGracetime.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetGracetime", ReplyAction="http://tempuri.org/ISecurityService/GetGracetimeResponse", IsInitiating=false)]
        [return: global::System.ServiceModel.MessageParameterAttribute(Name="rxGraceTime")]
        int GetGracetime(out int txGraceTime, Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Returns a DateTime per StsKeyType, like the policy and authentication server
        /// LastModified operations.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetKeysLastModified", ReplyAction="http://tempuri.org/ISecurityService/GetKeysLastModifiedResponse", IsInitiating=false)]
        System.DateTime GetKeysLastModified(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Returns one bool for all keys of the given StsKeyType.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/AllKeysExpired", ReplyAction="http://tempuri.org/ISecurityService/AllKeysExpiredResponse", IsInitiating=false)]
        bool AllKeysExpired(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Regenerates one key by alias and returns the resulting Key, so no separate GetKey call
        /// is needed afterwards.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/RegenerateKey", ReplyAction="http://tempuri.org/ISecurityService/RegenerateKeyResponse", IsInitiating=false)]
        Key RegenerateKey(string alias);
        
        /// <summary>
        /// Deletes one key by alias; DeleteAllKeys below clears a whole StsKeyType instead.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/DeleteKey", ReplyAction="http://tempuri.org/ISecurityService/DeleteKeyResponse", IsInitiating=false)]
        void DeleteKey(string alias);
        
        /// <summary>
        /// Acts on every key of one StsKeyType in a single call and returns nothing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/RegenerateAllKeys", ReplyAction="http://tempuri.org/ISecurityService/RegenerateAllKeysResponse", IsInitiating=false)]
        void RegenerateAllKeys(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// Builds keys for one StsKeyType from a count, an aliasFormat string with a baseIndex, a
        /// first expiration DateTime with an expirationDelta TimeSpan, and a deleteOld flag. All of
        /// these are sent in one message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GenerateAllKeys", ReplyAction="http://tempuri.org/ISecurityService/GenerateAllKeysResponse", IsInitiating=false)]
        void GenerateAllKeys(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type, int count, string aliasFormat, int baseIndex, System.DateTime expiration, System.TimeSpan expirationDelta, bool deleteOld);
        
        /// <summary>
        /// Removes every key of one StsKeyType in a single call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/DeleteAllKeys", ReplyAction="http://tempuri.org/ISecurityService/DeleteAllKeysResponse", IsInitiating=false)]
        void DeleteAllKeys(Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// source is declared as object, so the caller's runtime type must be one of the listed
        /// known types or serialization fails before the call is sent. This list covers the same
        /// types as those on AuditLogById and CopyPolicyTo.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ImportAllKeys", ReplyAction="http://tempuri.org/ISecurityService/ImportAllKeysResponse", IsInitiating=false)]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RemovedUserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<RemovedUserRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AnyElementContainer))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AuditLogRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<AuditLogRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RoleRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Key>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Key))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(ASRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserDbRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<PasswordHistoryItem>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(PasswordHistoryItem))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<ASRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<int>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Pritatro.Brivenex.TboxCommon.Security.StsPermissions>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsPermissions))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsKeyType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.Usage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.ProtectedString))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Security.Cryptography.MemoryProtectionScope))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.AuditID))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.LogIcon))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.PasswordExpiredFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.UserLockedFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.MdlcFault))]
        void ImportAllKeys(object source);
        
        /// <summary>
        /// Like ImportAllKeys, but also takes a StsKeyType, and source is again an object. It
        /// therefore needs the same full known-type list, given here in another order.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ImportKeys", ReplyAction="http://tempuri.org/ISecurityService/ImportKeysResponse", IsInitiating=false)]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsKeyType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.MdlcFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.AuditID))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.LogIcon))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Security.Cryptography.MemoryProtectionScope))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.PasswordExpiredFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.ProtectedString))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.UserLockedFault))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.Usage))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Pritatro.Brivenex.TboxCommon.Security.StsPermissions>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.StsPermissions))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<object>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<PasswordHistoryItem>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(PasswordHistoryItem))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AnyElementContainer))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserDbRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<ASRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Key>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Key))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(ASRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RoleRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<int>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<AuditLogRecord>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(RemovedUserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(UserRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(AuditLogRecord))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<RemovedUserRecord>))]
        void ImportKeys(object source, Pritatro.Brivenex.TboxCommon.Security.StsKeyType type);
        
        /// <summary>
        /// GetPolicyUid, GetKeysUid and GetUsersUid each return a byte array and take no arguments.
        /// Two results can be compared byte by byte.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetPolicyUid", ReplyAction="http://tempuri.org/ISecurityService/GetPolicyUidResponse", IsInitiating=false)]
        byte[] GetPolicyUid();
        
        /// <summary>
        /// Returns a byte array with no arguments, in the same form as GetPolicyUid.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetKeysUid", ReplyAction="http://tempuri.org/ISecurityService/GetKeysUidResponse", IsInitiating=false)]
        byte[] GetKeysUid();
        
        /// <summary>
        /// Returns a byte array with no arguments, in the same form as GetPolicyUid.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/GetUsersUid", ReplyAction="http://tempuri.org/ISecurityService/GetUsersUidResponse", IsInitiating=false)]
        byte[] GetUsersUid();
        
        /// <summary>
        /// SetCommunicationItem declares MdlcFault, so failures can be caught as
        /// FaultException&lt;MdlcFault&gt;. UnsetCommunicationItem takes the same string but
        /// declares no fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetCommunicationItem", ReplyAction="http://tempuri.org/ISecurityService/SetCommunicationItemResponse", IsInitiating=false)]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.MdlcFault), Action="http://tempuri.org/ISecurityService/SetCommunicationItemMdlcFaultFault", Name="MdlcFault", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.TboxCommon.Security")]
        void SetCommunicationItem(string item);
        
        /// <summary>
        /// Takes the same item string as SetCommunicationItem but declares no typed fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/UnsetCommunicationItem", ReplyAction="http://tempuri.org/ISecurityService/UnsetCommunicationItemResponse", IsInitiating=false)]
        void UnsetCommunicationItem(string item);
        
        /// <summary>
        /// Takes an ini file name and a ushort legacyPassword. Like SetCommunicationItem, it
        /// declares MdlcFault as a typed fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ConnectMDLC", ReplyAction="http://tempuri.org/ISecurityService/ConnectMDLCResponse", IsInitiating=false)]
        [global::System.ServiceModel.FaultContractAttribute(typeof(Pritatro.Brivenex.TboxCommon.Security.MdlcFault), Action="http://tempuri.org/ISecurityService/ConnectMDLCMdlcFaultFault", Name="MdlcFault", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.TboxCommon.Security")]
        void ConnectMDLC(string iniFileName, ushort legacyPassword);
        
        /// <summary>
        /// Takes no arguments and returns a bool.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/IsAuthentication", ReplyAction="http://tempuri.org/ISecurityService/IsAuthenticationResponse", IsInitiating=false)]
        bool IsAuthentication();
        
        /// <summary>
        /// authenticate, encrypt and messageLifetime are Nullable, so null can be sent as a value
        /// distinct from false or 0. Key and ProtectedString arguments go in the same message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/OverrideMdlcOptions", ReplyAction="http://tempuri.org/ISecurityService/OverrideMdlcOptionsResponse", IsInitiating=false)]
        void OverrideMdlcOptions(System.Nullable<bool> authenticate, System.Nullable<bool> encrypt, int passwordLength, Pritatro.Brivenex.TboxCommon.Security.ProtectedString password, Key mdlcKey, System.Nullable<int> messageLifetime);
        
        /// <summary>
        /// Passes a private key as a string in one call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ImportPEMPrivateKey", ReplyAction="http://tempuri.org/ISecurityService/ImportPEMPrivateKeyResponse", IsInitiating=false)]
        void ImportPEMPrivateKey(string privateKey);
        
        /// <summary>
        /// The operation name follows the form of a property getter, and the Action ends in
        /// get_SignaturePublicKey to match. Renaming the method here would change the operation
        /// name the service expects.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/get_SignaturePublicKey", ReplyAction="http://tempuri.org/ISecurityService/get_SignaturePublicKeyResponse", IsInitiating=false)]
        string get_SignaturePublicKey();
        
        /// <summary>
        /// Sends a public and private key pair as two strings in one message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SetSignatureKeys", ReplyAction="http://tempuri.org/ISecurityService/SetSignatureKeysResponse", IsInitiating=false)]
        void SetSignatureKeys(string publicKey, string privateKey);
        
        /// <summary>
        /// Sends a byte buffer and returns a byte array from the service.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/SignatureHardeningSign", ReplyAction="http://tempuri.org/ISecurityService/SignatureHardeningSignResponse", IsInitiating=false)]
        byte[] SignatureHardeningSign(byte[] buffer);
        
        /// <summary>
        /// Takes no arguments and returns nothing. Anything it produces is not returned through
        /// this call.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/ExportPrivateKey", ReplyAction="http://tempuri.org/ISecurityService/ExportPrivateKeyResponse", IsInitiating=false)]
        void ExportPrivateKey();
        
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/RegenerateSignatureKeys", ReplyAction="http://tempuri.org/ISecurityService/RegenerateSignatureKeysResponse", IsInitiating=false)]
        void RegenerateSignatureKeys();
        
        /// <summary>
        /// EncryptData and DecryptData both take and return whole byte arrays. Each call sends the
        /// full buffer in one request and reply message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/EncryptData", ReplyAction="http://tempuri.org/ISecurityService/EncryptDataResponse", IsInitiating=false)]
        byte[] EncryptData(byte[] data);
        
        /// <summary>
        /// The mirror of EncryptData, with the same byte-array-in, byte-array-out shape.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISecurityService/DecryptData", ReplyAction="http://tempuri.org/ISecurityService/DecryptDataResponse", IsInitiating=false)]
        byte[] DecryptData(byte[] data);
    }
}
