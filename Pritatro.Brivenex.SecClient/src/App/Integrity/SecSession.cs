/*
 * Wraps a WCF duplex channel to the local security service, and most members forward one call to
 * it. A session counts as live only after Open has run the login or database-creation call; it is
 * then added to a static list, so ProjectClosed can dispose every live session. The Faulted event,
 * Dispose and the checks that find the user gone or the channel faulted all lead to GoDown, which
 * removes the session from that list and raises SessionDown at most once. Changes to users and
 * policy raise SdbChanged, but during a group operation they are held back and reported once at
 * its end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.SecClient.ServiceReference;
using Pritatro.Brivenex.TboxCommon;
using Pritatro.Brivenex.TboxCommon.Security;

namespace App.Integrity
{
    /// <summary>
    /// A logged-on session with the security service: one duplex channel, opened by Login or by
    /// CreateSDB, through which the session reads and changes users, roles, keys, authentication
    /// servers and the policy.
    /// </summary>
    internal sealed class SecSession : ISession, IDisposable
    {
        /// <summary>
        /// Where the security service listens on this machine.
        /// </summary>
        internal const string ServiceAddress = "net.tcp://localhost:8098/SecService";

        /// <summary>
        /// Number of records fetched per service call when GetAuditRecords pages through a log.
        /// </summary>
        private const int AuditPageSize = 500;

        /// <summary>
        /// Shared by all sessions and guarded by locking the list itself: Open adds to it, GoDown
        /// removes from it and ProjectClosed copies it.
        /// </summary>
        private static readonly List<SecSession> openSessions = new List<SecSession>();

        private readonly DuplexChannelFactory<ISecurityService> factory;
        private readonly ISecurityService service;
        /// <summary>
        /// One SiteUserExport per site id, created on first request by GetSiteUserExport and kept
        /// while the session lives.
        /// </summary>
        private readonly Dictionary<int, SiteUserExport> siteUserExports = new Dictionary<int, SiteUserExport>();
        private SecPolicy policy;
        private SessionKeys keys;
        private PolicyElementSource policyFile;
        /// <summary>
        /// Set by GoDown and never cleared. Once true, IsOpen is false even if the channel still
        /// reports Opened.
        /// </summary>
        private bool down;
        /// <summary>
        /// Nesting count of BeginGroupOperation calls. While it is above zero, RaiseSdbChanged only
        /// sets groupChanged.
        /// </summary>
        private int groupDepth;
        private bool groupChanged;
        /// <summary>
        /// These two fields are only stored by SetActiveSiteVersionAndId and returned by their
        /// getters; nothing else in the session reads them.
        /// </summary>
        private double activeSiteVersion;
        private int activeSiteId;

        private SecSession(string projectPath)
        {
            // The size limits are raised to int.MaxValue so that large replies are not rejected by
            // WCF's default limits of 65536 bytes per message and 16384 array elements.
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            // The callback object is bound to the channel's InstanceContext, so calls the service
            // makes back to the client arrive at SecurityServiceCallback.
            factory = new DuplexChannelFactory<ISecurityService>(new InstanceContext(new SecurityServiceCallback()),
                binding, new EndpointAddress(ServiceAddress));
            // CreateChannel does not connect; the first service call, made in Open, does. The
            // Faulted handler attached next sends the session down as soon as the channel breaks.
            service = factory.CreateChannel();
            ((ICommunicationObject)service).Faulted += (sender, e) => GoDown();
            ProjectPath = projectPath;
        }

        /// <summary>
        /// Logs the user on. An EndpointNotFoundException means the service is not running.
        /// </summary>
        internal SecSession(string userName, ProtectedString password, ProtectedString newPassword,
            string projectPath, string auditLogFileName, byte[] projectSalt)
            : this(projectPath)
        {
            // Passes the current process id along with the login data. If Login throws, Open
            // aborts the channel and rethrows, so UserName is never set and the session is not
            // registered.
            Open(() => service.Login(userName, password, newPassword, projectPath, auditLogFileName, projectSalt,
                null, Process.GetCurrentProcess().Id));
            UserName = userName;
        }

        /// <summary>
        /// Creates the security database of a project with its first administrator, who is then
        /// logged on.
        /// </summary>
        internal static SecSession Create(string adminName, ProtectedString adminPassword, string projectPath,
            string auditLogFileName, byte[] projectSalt)
        {
            var session = new SecSession(projectPath);
            // Same path as the login constructor, but the service creates the security database
            // first. The administrator becomes UserName only if that call succeeds.
            session.Open(() => session.service.CreateSDB(adminName, adminPassword, projectPath, auditLogFileName,
                projectSalt, null, Process.GetCurrentProcess().Id));
            session.UserName = adminName;
            return session;
        }

        /// <summary>
        /// Runs the call that starts the service session. On any exception it aborts both the
        /// channel and the factory, then rethrows the exception unchanged.
        /// </summary>
        private void Open(Action initiate)
        {
            try
            {
                initiate();
            }
            catch
            {
                ((ICommunicationObject)service).Abort();
                factory.Abort();
                throw;
            }
            // Registration happens only after initiate succeeded, so ProjectClosed never sees a
            // session whose login failed.
            lock (openSessions)
                openSessions.Add(this);
        }

        /// <summary>
        /// Raised once, when the channel closes or faults.
        /// </summary>
        public event EventHandler SessionDown;

        public event EventHandler SdbChanged;

        internal ISecurityService Service
        {
            get { return service; }
        }

        public string ProjectPath { get; private set; }

        public string UserName { get; private set; }

        public bool IsOpen
        {
            // False after GoDown even if the channel still says Opened. It is also false whenever
            // the channel has left the Opened state, for example Faulted before the event handler
            // has run.
            get { return !down && ((ICommunicationObject)service).State == CommunicationState.Opened; }
        }

        /// <summary>
        /// Set once Dispose has closed the session: it then counts as no session, so the next
        /// sign-in binds in its place.
        /// </summary>
        internal bool Closed { get; private set; }

        private void GoDown()
        {
            // The down flag makes repeated calls from the Faulted handler, Dispose and the checks
            // return at once, so SessionDown fires only on the first call.
            if (down)
                return;
            down = true;
            // Removal uses the same lock as Open and ProjectClosed.
            lock (openSessions)
                openSessions.Remove(this);
            SessionDown?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the channel, or drops it when the close is not answered within two seconds.
        /// </summary>
        public void Dispose()
        {
            // Each Close waits up to two seconds. A timeout or a communication failure on either
            // one aborts both the channel and the factory instead.
            try
            {
                ((ICommunicationObject)service).Close(TimeSpan.FromSeconds(2));
                factory.Close(TimeSpan.FromSeconds(2));
            }
            catch (CommunicationException)
            {
                ((ICommunicationObject)service).Abort();
                factory.Abort();
            }
            catch (TimeoutException)
            {
                ((ICommunicationObject)service).Abort();
                factory.Abort();
            }
            // Closed is set before GoDown, so SessionDown handlers already see the session as
            // closed.
            Closed = true;
            GoDown();
        }

        /// <summary>
        /// Ends every session still open once the project is closed.
        /// </summary>
        internal static void ProjectClosed()
        {
            SecSession[] sessions;
            // Copies the list under the lock and disposes the sessions outside it, because each
            // Dispose calls GoDown, which removes that session from the same list.
            lock (openSessions)
                sessions = openSessions.ToArray();
            foreach (var session in sessions)
                session.Dispose();
        }

        /// <summary>
        /// A session whose channel has faulted, for example because the service was restarted,
        /// can no longer be used and goes down.
        /// </summary>
        internal void CheckForInvalidBrivenexInstance()
        {
            // Reacts only to the Faulted state; a channel that is closing or closed without a
            // fault is left alone.
            if (!down && ((ICommunicationObject)service).State == CommunicationState.Faulted)
                GoDown();
        }

        /// <summary>
        /// The client needs the sixth version of the service, the one with signature hardening and
        /// per-site authentication servers.
        /// </summary>
        internal void SpmServer6AuthorizationCheck()
        {
            int version = service.GetVersion();
            // Example: a service that reports version 5 makes this throw NotSupportedException;
            // version 6 or higher returns normally.
            if (version < 6)
                throw new NotSupportedException("The security service has version " + version + "; version 6 or later is needed.");
        }

        #region Passwords and audit log

        public void SetPassword(string userName, ProtectedString oldPassword, ProtectedString newPassword)
        {
            service.SetPassword(userName, oldPassword, newPassword);
        }

        public void VerifyPassword(ProtectedString password)
        {
            service.VerifyPassword(password);
        }

        public bool PasswordHashEquals(string userName, string hexHashString)
        {
            return service.PasswordHashEquals(userName, Utils.HexStringToByteArray(hexHashString));
        }

        public void SwitchUser(string userName, ProtectedString password, ProtectedString newPassword)
        {
            service.SwitchUser(userName, password, newPassword, null);
            // UserName changes only after the service accepts the switch. If the call throws, the
            // session keeps the previous user.
            UserName = userName;
        }

        public void AuditLog(LogIcon logIcon, AuditID messageID, string stringParam)
        {
            // The single string is wrapped in an array so it goes through the control-character
            // filtering in the params overload.
            AuditLog(logIcon, messageID, new object[] { stringParam });
        }

        [Obsolete("Please use the overloaded method with AuditID")]
        public void AuditLog(LogIcon logIcon, string message)
        {
            service.AuditLog(logIcon, message);
        }

        /// <summary>
        /// Control characters in string arguments become spaces, so an argument cannot start a
        /// line or field of its own in the log.
        /// </summary>
        public void AuditLog(LogIcon logIcon, AuditID messageID, params object[] param)
        {
            // A null param array counts as no arguments. Example: "a\nb" becomes "a b", while
            // non-string arguments pass through unchanged.
            var parameters = (param ?? new object[0])
                .Select(p => p is string s ? new string(s.Select(c => char.IsControl(c) ? ' ' : c).ToArray()) : p)
                .ToList();
            service.AuditLogById(logIcon, messageID, parameters);
        }

        public IEnumerable<AuditRecord> GetAuditRecords(string filePathName)
        {
            // Because this is an iterator, no service call is made until enumeration starts, and
            // each later page is fetched only when the previous one is used up. Paging ends at the
            // first null or empty page.
            for (var page = service.GetFirstLogRecords(filePathName, AuditPageSize);
                 page != null && page.Count > 0;
                 page = service.GetNextLogRecords(AuditPageSize))
            {
                foreach (var record in page)
                    yield return new AuditRecord(record);
            }
        }

        #endregion

        #region Permissions

        public bool HasPermission(StsPermissions permission, int siteID = 0)
        {
            return service.HasPermission(permission);
        }

        public bool HasPermissions(int siteID, params StsPermissions[] permissions)
        {
            return service.HasPermissions(permissions.ToList());
        }

        public bool HasPermissions(StsPermissionSet permissions, int siteID)
        {
            return service.HasPermissionSet(permissions.GetInts().ToList());
        }

        #endregion

        #region Users and roles

        public IList<string> UserNames
        {
            get { return service.GetUserNames(); }
        }

        public IList<string> M2MUserNames
        {
            get { return service.GetM2MUserNames(); }
        }

        public IList<string> RoleNames
        {
            get { return service.GetRoleNames(); }
        }

        public UserCollection Users
        {
            // Each access builds a new UserCollection. The flag chooses ordinary users (false) or
            // machine-to-machine users (true).
            get { return new UserCollection(this, false); }
        }

        public UserCollection M2MUsers
        {
            get { return new UserCollection(this, true); }
        }

        public RoleCollection Roles
        {
            get { return new RoleCollection(this); }
        }

        /// <summary>
        /// True once the project has machine-to-machine users, so users files go to the sites.
        /// </summary>
        internal bool M2M
        {
            // Fetches the whole M2M name list from the service on every read.
            get { return M2MUserNames.Count > 0; }
        }

        internal UserRecord GetUser(string userName)
        {
            return service.GetUser(userName);
        }

        internal void AddUser(UserRecord user, ProtectedString password)
        {
            service.AddUser(user, password);
        }

        internal void UpdateUser(string userName, UserRecord user)
        {
            service.UpdateUser(userName, user);
        }

        internal void DeleteUser(string userName)
        {
            service.DeleteUser(userName);
        }

        internal RoleRecord GetRole(string roleName)
        {
            return service.GetRole(roleName);
        }

        /// <summary>
        /// After a change to the users, the logged-on user must still exist and be enabled;
        /// otherwise the session goes down.
        /// </summary>
        internal void ActivateLocalUser()
        {
            // GetUser is called only when the name is still listed. If the user was deleted or
            // disabled, Dispose closes the channel and raises SessionDown through GoDown.
            if (!UserNames.Contains(UserName) || !GetUser(UserName).Enabled)
                Dispose();
        }

        internal void RaiseUsersUpdated(object sender)
        {
            RaiseSdbChanged(sender);
        }

        private void RaiseSdbChanged(object sender)
        {
            // Inside a group the event is deferred and only the flag is set. EndGroupOperation
            // later raises a single event with this session as sender, not the original sender.
            if (groupDepth > 0)
                groupChanged = true;
            else
                SdbChanged?.Invoke(sender, EventArgs.Empty);
        }

        public void BeginGroupOperation()
        {
            groupDepth++;
        }

        /// <summary>
        /// Raises SdbChanged once for the whole batch, if anything changed in it.
        /// </summary>
        public void EndGroupOperation()
        {
            // An End with no matching Begin (depth already 0) does nothing. Example: Begin, Begin,
            // a change, End leaves depth 1 and raises nothing; the next End brings depth to 0 and
            // raises SdbChanged once.
            if (groupDepth == 0 || --groupDepth > 0 || !groupChanged)
                return;
            // Cleared before raising, so the next group starts with no pending change.
            groupChanged = false;
            SdbChanged?.Invoke(this, EventArgs.Empty);
        }

        public void CreateM2MUsers(List<int> siteIDs)
        {
            service.CreateM2MUsers(siteIDs);
        }

        public void SiteIdChanged(int oldSiteID, int newSiteID)
        {
            service.SiteIdChanged(oldSiteID, newSiteID);
        }

        /// <summary>
        /// The M2M user that authenticates on the site.
        /// </summary>
        internal User GetUserOnSite(int siteId)
        {
            // The first M2M user whose LocalSiteIDs contains the site, or null if none does; the
            // user list is fetched anew on each call.
            return M2MUsers.FirstOrDefault(user => user.LocalSiteIDs.Contains(siteId));
        }

        internal byte[] GetUserPasswordData(out string hashAlgorithm, string userName)
        {
            return service.GetUserPasswordData(out hashAlgorithm, userName);
        }

        public IEnumerable<KeyValuePair<ushort, string>> RemovedUsers
        {
            get { return service.GetRemovedUsers().Select(r => new KeyValuePair<ushort, string>(r.Id, r.Name)); }
        }

        internal byte[] GetUsersUid()
        {
            return service.GetUsersUid();
        }

        private SiteUserExport GetSiteUserExport(int siteID)
        {
            SiteUserExport export;
            // Created lazily and cached, so repeated timestamp and size queries for one site reuse
            // the same export object.
            if (!siteUserExports.TryGetValue(siteID, out export))
                siteUserExports[siteID] = export = new SiteUserExport(this, siteID);
            return export;
        }

        public DateTime GetUsersLastModified(int siteID)
        {
            return GetSiteUserExport(siteID).SourceTimestamp;
        }

        public int GetUsersFileSize(int siteID, bool compressed)
        {
            return GetSiteUserExport(siteID).GetSize(compressed);
        }

        public int GetUsersUncompressedSize(int siteID, bool compressed)
        {
            return GetSiteUserExport(siteID).GetUncompressedSize(compressed);
        }

        #endregion

        #region Authentication servers

        public List<ASRecord> AuthServers
        {
            // Every read and every write goes to the service. GetAuthServers and AuthServersDict
            // each fetch a fresh list.
            get { return service.GetAuthServers(); }
            set { service.SetAuthServers(value); }
        }

        internal List<ASRecord> GetAuthServers()
        {
            return AuthServers;
        }

        public Dictionary<int, ASRecord> AuthServersDict
        {
            // ToDictionary throws ArgumentException if two servers share a SiteId.
            get { return AuthServers.ToDictionary(server => server.SiteId); }
        }

        public Dictionary<int, List<int>> AuthServersPerSite
        {
            get { return service.GetAuthServersPerSite(); }
            set { service.SetAuthServersPerSite(value); }
        }

        internal DateTime GetASLastModified()
        {
            return service.GetASLastModified();
        }

        internal DateTime GetASOfSiteLastModified(int siteId)
        {
            return service.GetASOfSiteLastModified(siteId);
        }

        public void OnAuthServersPerSiteModeFlagChanged()
        {
            service.OnAuthServersPerSiteModeChanged();
        }

        #endregion

        #region Policy

        public IPolicy Policy
        {
            // Built on first access and kept, so all callers share one SecPolicy for this session.
            get { return policy ?? (policy = new SecPolicy(this)); }
        }

        internal string GetPolicyParameter(string paramName)
        {
            return service.GetPolicyParameter(paramName);
        }

        internal void SetPolicyParameter(string paramName, string value, Usage usage)
        {
            service.SetPolicyParameter(paramName, value, usage);
        }

        internal void SetPolicyParameters(Dictionary<string, string> parameters, Usage usage)
        {
            service.SetPolicyParameters(parameters, usage);
        }

        internal DateTime GetPolicyLastModified(Usage usage)
        {
            return service.GetPolicyLastModified(usage);
        }

        /// <summary>
        /// A parameter the units use changed, so the policy file they get changed too.
        /// </summary>
        internal void OnRemoteParameterChanged(IPolicyParameter parameter)
        {
            // Goes through RaiseSdbChanged, so inside the group operation that
            // SecPolicy.SetParameters opens, all changes are reported as one event.
            RaiseSdbChanged(parameter);
        }

        internal PolicyElementSource PolicyFile
        {
            // Built on first access and cached, like Policy and Keys.
            get { return policyFile ?? (policyFile = new PolicyElementSource(this)); }
        }

        internal byte[] GetPolicyUid()
        {
            return service.GetPolicyUid();
        }

        #endregion

        #region Keys and signatures

        public IKeys Keys
        {
            get { return keys ?? (keys = new SessionKeys(this)); }
        }

        internal IEnumerable<Key> GetKeys(StsKeyType type)
        {
            return service.GetKeys(type);
        }

        internal byte[] GetKeysUid()
        {
            return service.GetKeysUid();
        }

        public bool AllKeysExpired(StsKeyType type)
        {
            return service.AllKeysExpired(type);
        }

        public void ImportPEMPrivateKey(string pathToPrivateKey)
        {
            service.ImportPEMPrivateKey(pathToPrivateKey);
        }

        public string SignaturePublicKey
        {
            get { return service.get_SignaturePublicKey(); }
        }

        public void ExportPrivateKey()
        {
            service.ExportPrivateKey();
        }

        public void RegenerateSignatureKeys()
        {
            service.RegenerateSignatureKeys();
        }

        internal byte[] SignatureHardeningSign(byte[] buffer)
        {
            return service.SignatureHardeningSign(buffer);
        }

        public byte[] EncryptData(byte[] data)
        {
            return service.EncryptData(data);
        }

        public byte[] DecryptData(byte[] data)
        {
            return service.DecryptData(data);
        }

        #endregion

        #region Communication and sites

        internal IDownloaderCallbacks DownloaderCallbacks { get; private set; }

        /// <summary>
        /// The interface exposes only this setter. The internal getter lets
        /// OnSiteSystemVersionChange read the value that was set.
        /// </summary>
        IDownloaderCallbacks ISession.DownloaderCallbacks
        {
            set { DownloaderCallbacks = value; }
        }

        public void SetCommunicationItem(string item)
        {
            service.SetCommunicationItem(item);
        }

        public void UnsetCommunicationItem(string item)
        {
            service.UnsetCommunicationItem(item);
        }

        public void ConnectMDLC(string iniFileName)
        {
            // The legacy password is read from SecurityProvider on each connect; the session does
            // not store it.
            service.ConnectMDLC(iniFileName, SecurityProvider.Instance.GetLegacyPasswordForMdlcDriver());
        }

        public bool IsAuthentication()
        {
            return service.IsAuthentication();
        }

        /// <summary>
        /// With authentication on, the driver for non-secured sites stops unless the policy
        /// allows such sites.
        /// </summary>
        public bool ShouldStopNonSecuredDriver()
        {
            // Example: with authentication on and MdlcEnableNonSecuredSites false, this returns
            // true. With authentication off, the policy is never read.
            return IsAuthentication() && !Policy.MdlcEnableNonSecuredSites;
        }

        public bool MdlcOptionsOverridden
        {
            get { return SecurityProvider.IsLegacyOverride; }
        }

        public void SetActiveSiteVersionAndId(double version, int id)
        {
            activeSiteVersion = version;
            activeSiteId = id;
        }

        public double GetActiveSiteVersion()
        {
            return activeSiteVersion;
        }

        public int GetActiveSiteId()
        {
            return activeSiteId;
        }

        /// <summary>
        /// A site whose version change alters how many authentication servers it takes needs its
        /// users file again.
        /// </summary>
        public void OnSiteSystemVersionChange(int siteId, float oldVersion, float newVersion)
        {
            // Does nothing until DownloaderCallbacks has been set through ISession. The site's
            // users file is marked for download only when the maximum number of authentication
            // servers differs between the old and the new version.
            if (DownloaderCallbacks != null &&
                SecurityProvider.GetMaxAuthServersPossibleForSite(oldVersion) != SecurityProvider.GetMaxAuthServersPossibleForSite(newVersion))
                DownloaderCallbacks.SetUsersNeedsDownload(siteId);
        }

        #endregion
    }
}
