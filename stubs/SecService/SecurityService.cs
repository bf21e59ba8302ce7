// Stand-in for the security Windows service (the product's "STSService"), which is not part of this
// code base. It is a plain stand-in: it hosts the client's own ISecurityService contract over net.tcp
// on this machine and keeps one security database in memory: users, roles, policy values, keys,
// authentication servers and an audit log. It does not check passwords (a sign-in service is not
// rebuilt), signs with an RSA key of its own, and refuses with NotSupportedException the operations
// the client does not call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using App.Integrity;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.SecClient.ServiceReference;
using Pritatro.Brivenex.TboxCommon;
using Pritatro.Brivenex.TboxCommon.Security;

namespace SecService
{
    /// <summary>The security database the stand-in keeps while it runs.</summary>
    internal sealed class Store
    {
        internal readonly Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>();
        internal readonly HashSet<string> M2MUsers = new HashSet<string>();
        internal readonly Dictionary<string, byte[]> PasswordHashes = new Dictionary<string, byte[]>();
        internal readonly List<RemovedUserRecord> Removed = new List<RemovedUserRecord>();
        internal readonly Dictionary<string, RoleRecord> Roles = new Dictionary<string, RoleRecord>();
        internal readonly Dictionary<string, string> Policy = new Dictionary<string, string>();
        internal readonly Dictionary<Usage, DateTime> PolicyModified = new Dictionary<Usage, DateTime>();
        internal readonly Dictionary<StsKeyType, KeySet> Keys = new Dictionary<StsKeyType, KeySet>();
        internal List<ASRecord> AuthServers = new List<ASRecord>();
        internal Dictionary<int, List<int>> AuthServersPerSite = new Dictionary<int, List<int>>();
        internal DateTime ASModified;
        internal readonly Dictionary<int, DateTime> ASOfSiteModified = new Dictionary<int, DateTime>();
        internal readonly List<AuditLogRecord> AuditLog = new List<AuditLogRecord>();
        internal readonly HashSet<string> CommunicationItems = new HashSet<string>();
        internal byte[] PolicyUid = Guid.NewGuid().ToByteArray(), KeysUid = Guid.NewGuid().ToByteArray(), UsersUid = Guid.NewGuid().ToByteArray();
        internal RSACryptoServiceProvider SignatureKey = new RSACryptoServiceProvider(2048);
        internal readonly DateTime Created = DateTime.Now;
        internal int NextUserId = 1;
    }

    internal sealed class KeySet
    {
        internal readonly List<Key> Keys = new List<Key>();
        internal EncryptionPackage Package = EncryptionPackage.OPENSSL;
        internal EncryptionAlgorithm Algorithm = EncryptionAlgorithm.AES_256_CBC;
        internal int RxGracetime = 60, TxGracetime = 30;
        internal DateTime Modified = DateTime.Now;
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    internal sealed class SecurityService : ISecurityService
    {
        internal const string AdminRole = "Administrator";
        internal const string SelfMachineRole = "SelfMachine";

        private static Store store;
        private static readonly object sync = new object();
        private string userName;
        private int logPosition;

        private static Store Db
        {
            get { return store ?? throw new FaultException("No security database exists."); }
        }

        private static void Touch(ref byte[] uid) { uid = Guid.NewGuid().ToByteArray(); }

        private static byte[] Hash(ProtectedString password, byte[] salt)
        {
            if (password == null)
                return new byte[0];
            using (var sha = SHA256.Create())
                return sha.ComputeHash(password.GetBytes(salt));
        }

        private static UserRecord Copy(UserRecord u) => u == null ? null : new UserRecord
        {
            Id = u.Id, Name = u.Name, Roles = u.Roles?.ToList(), Enabled = u.Enabled, PasswordValidFrom = u.PasswordValidFrom,
            PasswordValidTo = u.PasswordValidTo, IsServer = u.IsServer, IsAllSitesAS = u.IsAllSitesAS,
            AuthSrvSiteIDs = u.AuthSrvSiteIDs?.ToList(), IsAllSitesLocal = u.IsAllSitesLocal,
            LocalSiteIDs = u.LocalSiteIDs?.ToList(), LastModified = u.LastModified
        };

        private static Key Copy(Key k) => new Key
        {
            Alias = k.Alias, Value = (byte[])k.Value?.Clone(), IV = (byte[])k.IV?.Clone(), Expiration = k.Expiration,
            Package = k.Package, Algorithm = k.Algorithm
        };

        private void Run(Action action) { lock (sync) action(); }
        private T Run<T>(Func<T> func) { lock (sync) return func(); }

        #region Sessions

        public int GetVersion() => 6;

        public TimeSpan GetReceiveTimeout() => OperationContext.Current.Host.Description.Endpoints[0].Binding.ReceiveTimeout;

        public void Login(string userName, ProtectedString oldPassword, ProtectedString newPassword, string projectPath,
            string auditLogFileNamePattern, byte[] projectSalt, string sdbSchema, int clientProcessId) => Run(() =>
        {
            SwitchUser(userName, oldPassword, newPassword, sdbSchema);
        });

        public void CreateSDB(string adminName, ProtectedString adminPassword, string projectPath, string auditLogFileNamePattern,
            byte[] projectSalt, string defaultSdb, int clientProcessId) => Run(() =>
        {
            store = new Store();
            var all = new StsPermissionSet(new[] { -1, -1, -1 });
            store.Roles[AdminRole] = new RoleRecord { Id = RoleIDs.ADMIN, Name = AdminRole, Permissions = all.GetInts().ToList(), LastModified = DateTime.Now };
            store.Roles[SelfMachineRole] = new RoleRecord { Id = RoleIDs.SELF_MACHINE, Name = SelfMachineRole, Permissions = all.GetInts().ToList(), LastModified = DateTime.Now };
            foreach (StsKeyType type in new[] { StsKeyType.MDLC, StsKeyType.SignatureHardening })
                store.Keys[type] = new KeySet();
            AddUser(new UserRecord { Name = adminName, Roles = new List<string> { AdminRole }, Enabled = true,
                PasswordValidFrom = DateTime.Now, PasswordValidTo = DateTime.Now.AddYears(1) }, adminPassword);
            this.userName = adminName;
            Log(LogIcon.Information, AuditID.CreateSDB, adminName);
        });

        public void SwitchUser(string userName, ProtectedString password, ProtectedString newPassword, string sdbSchema) => Run(() =>
        {
            UserRecord user;
            if (!Db.Users.TryGetValue(userName, out user) || !user.Enabled)
                throw new FaultException("Unknown or disabled user " + userName + ".");
            if (newPassword != null)
                Db.PasswordHashes[userName] = Hash(newPassword, null);
            this.userName = userName;
            Log(LogIcon.Information, AuditID.Login, userName);
        });

        #endregion

        #region Audit log

        private void Log(LogIcon icon, AuditID id, params object[] parameters)
        {
            Db.AuditLog.Add(new AuditLogRecord
            {
                DateTime = DateTime.Now, ID = (int)id, LogIcon = icon, MachineName = Environment.MachineName, UserName = userName,
                Message = id + (parameters.Length > 0 ? ": " + string.Join(", ", parameters) : "")
            });
        }

        public void AuditLog(LogIcon logIcon, string message) => Run(() =>
            Db.AuditLog.Add(new AuditLogRecord { DateTime = DateTime.Now, ID = (int)AuditID.General, LogIcon = logIcon,
                MachineName = Environment.MachineName, UserName = userName, Message = message }));

        public void AuditLogById(LogIcon logIcon, AuditID auditID, List<object> parameters) =>
            Run(() => Log(logIcon, auditID, parameters.ToArray()));

        public List<AuditLogRecord> GetFirstLogRecords(string logFileName, int count)
        {
            logPosition = 0;
            return GetNextLogRecords(count);
        }

        public List<AuditLogRecord> GetNextLogRecords(int count) => Run(() =>
        {
            var page = Db.AuditLog.Skip(logPosition).Take(count).ToList();
            logPosition += page.Count;
            return page;
        });

        #endregion

        #region Permissions

        private StsPermissionSet UserPermissions()
        {
            var set = new StsPermissionSet();
            foreach (var role in Db.Users[userName].Roles ?? new List<string>())
                if (Db.Roles.ContainsKey(role))
                    set.OrFlags(new StsPermissionSet(Db.Roles[role].Permissions.ToArray()));
            return set;
        }

        public bool HasPermission(StsPermissions permission) => Run(() => UserPermissions()[permission]);

        public bool HasPermissions(List<StsPermissions> permission) => Run(() => UserPermissions().AreAllSet(permission.ToArray()));

        public bool HasPermissionSet(List<int> permissionInts) => Run(() => UserPermissions().AreAllSet(new StsPermissionSet(permissionInts.ToArray())));

        #endregion

        #region Policy

        public string GetPolicyParameter(string paramName) => Run(() => Db.Policy.TryGetValue(paramName, out var value) ? value : null);

        public void SetPolicyParameter(string paramName, string parameter, Usage usage) =>
            SetPolicyParameters(new Dictionary<string, string> { { paramName, parameter } }, usage);

        public Dictionary<string, string> GetPolicyParameters() => Run(() => new Dictionary<string, string>(Db.Policy));

        public void SetPolicyParameters(Dictionary<string, string> newParams, Usage usage) => Run(() =>
        {
            foreach (var p in newParams)
                Db.Policy[p.Key] = p.Value;
            foreach (Usage flag in new[] { Usage.Sts, Usage.Rtu })
                if (usage.HasFlag(flag))
                    Db.PolicyModified[flag] = DateTime.Now;
            Touch(ref Db.PolicyUid);
        });

        public DateTime GetPolicyLastModified(Usage usage) => Run(() =>
            new[] { Usage.Sts, Usage.Rtu }.Where(f => usage.HasFlag(f) && Db.PolicyModified.ContainsKey(f))
                .Select(f => Db.PolicyModified[f]).DefaultIfEmpty(Db.Created).Max());

        public byte[] GetPolicyUid() => Run(() => Db.PolicyUid);

        public void CopyPolicyTo(object dest) => throw new NotSupportedException();

        #endregion

        #region Users

        public List<string> GetUserNames() => Run(() => Db.Users.Keys.Where(n => !Db.M2MUsers.Contains(n)).OrderBy(n => n).ToList());

        public List<string> GetM2MUserNames() => Run(() => Db.M2MUsers.OrderBy(n => n).ToList());

        public List<RemovedUserRecord> GetRemovedUsers() => Run(() => Db.Removed.ToList());

        public UserRecord GetUser(string userName) => Run(() => Db.Users.TryGetValue(userName, out var user) ? Copy(user) : null);

        public void AddUser(UserRecord user, ProtectedString password) => Run(() =>
        {
            if (Db.Users.ContainsKey(user.Name))
                throw new FaultException("User " + user.Name + " exists.");
            user = Copy(user);
            user.Id = Db.NextUserId++;
            user.LastModified = DateTime.Now;
            Db.Users[user.Name] = user;
            Db.PasswordHashes[user.Name] = Hash(password, null);
            Touch(ref Db.UsersUid);
        });

        public void VerifyPassword(ProtectedString password) { }

        public void SetPassword(string userName, ProtectedString oldPassword, ProtectedString newPassword) => Run(() =>
        {
            Db.PasswordHashes[userName] = Hash(newPassword, null);
            Db.Users[userName].LastModified = DateTime.Now;
            Touch(ref Db.UsersUid);
        });

        public void DeleteUser(string userName) => Run(() =>
        {
            var user = Db.Users[userName];
            Db.Users.Remove(userName);
            Db.M2MUsers.Remove(userName);
            Db.PasswordHashes.Remove(userName);
            Db.Removed.Add(new RemovedUserRecord { Id = (ushort)user.Id, Name = userName });
            Touch(ref Db.UsersUid);
        });

        public void UpdateUser(string userName, UserRecord user) => Run(() =>
        {
            var old = Db.Users[userName];
            user = Copy(user);
            user.Id = old.Id;
            user.LastModified = DateTime.Now;
            Db.Users.Remove(userName);
            Db.Users[user.Name] = user;
            if (Db.M2MUsers.Remove(userName))
                Db.M2MUsers.Add(user.Name);
            if (userName != user.Name && Db.PasswordHashes.TryGetValue(userName, out var hash))
            {
                Db.PasswordHashes.Remove(userName);
                Db.PasswordHashes[user.Name] = hash;
            }
            Touch(ref Db.UsersUid);
        });

        public byte[] GetUserPasswordData(out string method, string userName)
        {
            method = HashType.SHA256.ToString();
            lock (sync)
                return Db.PasswordHashes.TryGetValue(userName, out var hash) ? hash : new byte[0];
        }

        public bool PasswordHashEquals(string userName, byte[] hash) =>
            Run(() => Db.PasswordHashes.TryGetValue(userName, out var stored) && stored.SequenceEqual(hash));

        /// <summary>
        /// One M2M user per site, named after it, that authenticates on that site.
        /// </summary>
        public void CreateM2MUsers(List<int> siteIDs) => Run(() =>
        {
            foreach (var site in siteIDs.Distinct())
            {
                if (Db.M2MUsers.Any(n => Db.Users[n].LocalSiteIDs.Contains(site)))
                    continue;
                var name = "M2M_" + site;
                var machinePassword = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(machinePassword);
                AddUser(new UserRecord { Name = name, Roles = new List<string> { SelfMachineRole }, Enabled = true, IsServer = true,
                    LocalSiteIDs = new List<int> { site }, AuthSrvSiteIDs = new List<int>(),
                    PasswordValidFrom = DateTime.Now, PasswordValidTo = DateTime.Now.AddYears(1) }, null);
                using (var sha = SHA256.Create())
                    Db.PasswordHashes[name] = sha.ComputeHash(machinePassword);
                Db.M2MUsers.Add(name);
            }
        });

        public void SiteIdChanged(int oldSiteID, int newSiteID) => Run(() =>
        {
            foreach (var user in Db.Users.Values)
                foreach (var list in new[] { user.LocalSiteIDs, user.AuthSrvSiteIDs })
                    if (list != null && list.Remove(oldSiteID))
                        list.Add(newSiteID);
            foreach (var server in Db.AuthServers.Where(s => s.SiteId == oldSiteID))
                server.SiteId = newSiteID;
            Touch(ref Db.UsersUid);
        });

        public void UnlockUser(string userName) => throw new NotSupportedException();
        public bool IsLocked(string userName) => throw new NotSupportedException();
        public void ExportSDB(string targetSdb, ProtectedString password, List<string> users, List<string> roles) => throw new NotSupportedException();
        public void ImportSDB(string sourceSdb, ProtectedString password) => throw new NotSupportedException();

        #endregion

        #region Authentication servers

        public List<ASRecord> GetAuthServers() => Run(() => Db.AuthServers.ToList());

        public void SetAuthServers(List<ASRecord> asRecords) => Run(() =>
        {
            Db.AuthServers = asRecords.ToList();
            Db.ASModified = DateTime.Now;
        });

        public Dictionary<int, List<int>> GetAuthServersPerSite() =>
            Run(() => Db.AuthServersPerSite.ToDictionary(p => p.Key, p => p.Value.ToList()));

        public void SetAuthServersPerSite(Dictionary<int, List<int>> dict) => Run(() =>
        {
            foreach (var site in dict.Keys.Union(Db.AuthServersPerSite.Keys))
                if (!dict.ContainsKey(site) || !Db.AuthServersPerSite.ContainsKey(site) || !dict[site].SequenceEqual(Db.AuthServersPerSite[site]))
                    Db.ASOfSiteModified[site] = DateTime.Now;
            Db.AuthServersPerSite = dict.ToDictionary(p => p.Key, p => p.Value.ToList());
        });

        public DateTime GetASLastModified() => Run(() => Db.ASModified);

        public DateTime GetASOfSiteLastModified(int siteId) => Run(() => Db.ASOfSiteModified.TryGetValue(siteId, out var d) ? d : DateTime.MinValue);

        public void OnAuthServersPerSiteModeChanged() => Run(() => { Db.ASModified = DateTime.Now; });

        #endregion

        #region Roles

        public List<string> GetRoleNames() => Run(() => Db.Roles.Keys.OrderBy(n => n).ToList());

        public RoleRecord GetRole(string roleName) => Run(() => Db.Roles.TryGetValue(roleName, out var r)
            ? new RoleRecord { Id = r.Id, Name = r.Name, Permissions = r.Permissions.ToList(), LastModified = r.LastModified } : null);

        public void AddRole(string roleName, RoleRecord role) => throw new NotSupportedException();
        public void DeleteRole(string roleName) => throw new NotSupportedException();
        public void UpdateRole(string roleName, RoleRecord role) => throw new NotSupportedException();
        public void RestoreDefaultRoles(string defaultSdb) => throw new NotSupportedException();

        #endregion

        #region Keys

        private static void Generate(Key key, KeySet set)
        {
            key.Value = new byte[KeyLength(set.Algorithm)];
            key.IV = new byte[IVLength(set.Algorithm)];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(key.Value);
                rng.GetBytes(key.IV);
            }
            key.Package = set.Package;
            key.Algorithm = set.Algorithm;
        }

        private static int KeyLength(EncryptionAlgorithm algorithm)
        {
            var name = algorithm.ToString();
            return name.StartsWith("AES_256") ? 32 : name.StartsWith("AES_192") ? 24 : algorithm == EncryptionAlgorithm.NONE ? 0 : 16;
        }

        private static int IVLength(EncryptionAlgorithm algorithm) =>
            algorithm == EncryptionAlgorithm.NONE || algorithm.ToString().EndsWith("ECB") || algorithm == EncryptionAlgorithm.TEA ? 0 : 16;

        private static KeySet Set(StsKeyType type) => Db.Keys[type];

        private static void Changed(KeySet set)
        {
            set.Modified = DateTime.Now;
            Touch(ref Db.KeysUid);
        }

        public List<Key> GetKeys(StsKeyType type) => Run(() => Set(type).Keys.Select(Copy).ToList());
        public int GetKeyLength(StsKeyType type) => Run(() => KeyLength(Set(type).Algorithm));
        public int GetIVLength(StsKeyType type) => Run(() => IVLength(Set(type).Algorithm));
        public Key GetKey(string alias) => Run(() => Db.Keys.Values.SelectMany(s => s.Keys).Where(k => k.Alias == alias).Select(Copy).FirstOrDefault());

        public void SetKey(StsKeyType type, string alias, Key key) => Run(() =>
        {
            var set = Set(type);
            set.Keys.RemoveAll(k => k.Alias == alias);
            key = Copy(key);
            key.Alias = alias;
            set.Keys.Add(key);
            Changed(set);
        });

        public void SetKeyAlgorithm(StsKeyType type, EncryptionPackage package, EncryptionAlgorithm algorithm) => Run(() =>
        {
            Set(type).Package = package;
            Set(type).Algorithm = algorithm;
            Changed(Set(type));
        });

        public EncryptionPackage GetKeyAlgorithm(out EncryptionAlgorithm algorithm, StsKeyType type)
        {
            lock (sync)
            {
                algorithm = Set(type).Algorithm;
                return Set(type).Package;
            }
        }

        public void SetGracetime(StsKeyType type, int rxGraceTime, int txGraceTime) => Run(() =>
        {
            Set(type).RxGracetime = rxGraceTime;
            Set(type).TxGracetime = txGraceTime;
            Changed(Set(type));
        });

        public int GetGracetime(out int txGraceTime, StsKeyType type)
        {
            lock (sync)
            {
                txGraceTime = Set(type).TxGracetime;
                return Set(type).RxGracetime;
            }
        }

        public DateTime GetKeysLastModified(StsKeyType type) => Run(() => Set(type).Modified);

        public bool AllKeysExpired(StsKeyType type) => Run(() => Set(type).Keys.All(k => k.Expiration < DateTime.Now));

        public Key RegenerateKey(string alias) => Run(() =>
        {
            var set = Db.Keys.Values.First(s => s.Keys.Any(k => k.Alias == alias));
            var key = set.Keys.First(k => k.Alias == alias);
            Generate(key, set);
            Changed(set);
            return Copy(key);
        });

        public void DeleteKey(string alias) => Run(() =>
        {
            foreach (var set in Db.Keys.Values)
                if (set.Keys.RemoveAll(k => k.Alias == alias) > 0)
                    Changed(set);
        });

        public void RegenerateAllKeys(StsKeyType type) => Run(() =>
        {
            foreach (var key in Set(type).Keys)
                Generate(key, Set(type));
            Changed(Set(type));
        });

        public void GenerateAllKeys(StsKeyType type, int count, string aliasFormat, int baseIndex, DateTime expiration,
            TimeSpan expirationDelta, bool deleteOld) => Run(() =>
        {
            var set = Set(type);
            if (deleteOld)
                set.Keys.Clear();
            for (int i = 0; i < count; i++)
            {
                var key = new Key { Alias = string.Format(aliasFormat, baseIndex + i), Expiration = expiration + TimeSpan.FromTicks(expirationDelta.Ticks * i) };
                Generate(key, set);
                set.Keys.RemoveAll(k => k.Alias == key.Alias);
                set.Keys.Add(key);
            }
            Changed(set);
        });

        public void DeleteAllKeys(StsKeyType type) => Run(() =>
        {
            Set(type).Keys.Clear();
            Changed(Set(type));
        });

        public void ImportAllKeys(object source) => throw new NotSupportedException();

        public void ImportKeys(object source, StsKeyType type) => Run(() =>
        {
            Set(type).Keys.Clear();
            Set(type).Keys.AddRange(((List<Key>)source).Select(Copy));
            Changed(Set(type));
        });

        public byte[] GetKeysUid() => Run(() => Db.KeysUid);
        public byte[] GetUsersUid() => Run(() => Db.UsersUid);

        #endregion

        #region Communication

        public void SetCommunicationItem(string item) => Run(() => { Db.CommunicationItems.Add(item); });
        public void UnsetCommunicationItem(string item) => Run(() => { Db.CommunicationItems.Remove(item); });
        public void ConnectMDLC(string iniFileName, ushort legacyPassword) => throw new NotSupportedException();

        public bool IsAuthentication() => Run(() => Db.Policy.TryGetValue("users.authenticationStatus", out var v) && bool.TryParse(v, out var on) && on);

        public void OverrideMdlcOptions(bool? authenticate, bool? encrypt, int passwordLength, ProtectedString password, Key mdlcKey, int? messageLifetime) =>
            throw new NotSupportedException();

        #endregion

        #region Signatures and encryption

        public string get_SignaturePublicKey() => Run(() => Convert.ToBase64String(Db.SignatureKey.ExportCspBlob(false)));

        /// <summary>
        /// Signs with SHA-256 and returns the signature as Base64 text in ASCII bytes.
        /// </summary>
        public byte[] SignatureHardeningSign(byte[] buffer) => Run(() =>
            Encoding.ASCII.GetBytes(Convert.ToBase64String(Db.SignatureKey.SignData(buffer, CryptoConfig.MapNameToOID("SHA256")))));

        public void RegenerateSignatureKeys() => Run(() => { Db.SignatureKey = new RSACryptoServiceProvider(2048); });

        public void ImportPEMPrivateKey(string privateKey) => throw new NotSupportedException();
        public void SetSignatureKeys(string publicKey, string privateKey) => throw new NotSupportedException();
        public void ExportPrivateKey() => throw new NotSupportedException();
        public byte[] EncryptData(byte[] data) => throw new NotSupportedException();
        public byte[] DecryptData(byte[] data) => throw new NotSupportedException();

        #endregion
    }

    /// <summary>
    /// Hosts the stand-in where the client looks for the security service.
    /// </summary>
    public static class SecServiceHost
    {
        public static ServiceHost Start()
        {
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            var host = new ServiceHost(typeof(SecurityService));
            host.AddServiceEndpoint(typeof(ISecurityService), binding, SecSession.ServiceAddress);
            host.Open();
            return host;
        }

        private static void Main()
        {
            using (var host = SecServiceHost.Start())
            {
                Console.WriteLine("Security service stand-in listening on " + SecSession.ServiceAddress + "; Enter stops it.");
                Console.ReadLine();
                host.Close();
            }
        }
    }
}
