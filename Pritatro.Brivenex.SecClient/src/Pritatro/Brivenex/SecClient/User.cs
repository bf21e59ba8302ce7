using System;
using System.Collections.Generic;
using System.Linq;

using System.Security.Cryptography;

using Pritatro.Brivenex.TboxCommon;
using Pritatro.Brivenex.TboxCommon.Security;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using App.Integrity;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// A user of the security database, as read when the object was made. A user is used as an
    /// authentication server user on its server sites, and as a local user on its local sites.
    /// </summary>
    public sealed class User
    {
        private readonly ServiceReference.UserRecord record;

        internal User(SecSession session, string name)
        {
            record = session.GetUser(name);
        }

        internal ServiceReference.UserRecord UserRecord { get { return record; } }
        public int Id { get { return record.Id; } }
        public string Name { get { return record.Name; } }
        /// <summary>The name of the user's first role.</summary>
        public string Role { get { return record.Roles == null ? null : record.Roles.FirstOrDefault(); } }
        public bool Enabled { get { return record.Enabled; } }
        public DateTime PasswordValidFrom { get { return record.PasswordValidFrom; } }
        public DateTime PasswordValidTo { get { return record.PasswordValidTo; } }
        public DateTime LastModified { get { return record.LastModified; } }
        public bool IsServer { get { return record.IsServer; } }
        public bool IsAllSites { get { return record.IsAllSitesAS; } }
        public List<int> SiteIDs { get { return record.AuthSrvSiteIDs ?? (record.AuthSrvSiteIDs = new List<int>()); } }
        public bool IsAllLocalSites { get { return record.IsAllSitesLocal; } }
        public List<int> LocalSiteIDs { get { return record.LocalSiteIDs ?? (record.LocalSiteIDs = new List<int>()); } }
        public bool IsLocal { get { return IsAllLocalSites || LocalSiteIDs.Count > 0; } }
    }

    public sealed class UserCollection : ICollection<User>
    {
        private readonly SecSession Context;
        private readonly bool _M2M;

        private static readonly List<int> EmptySiteIds = new List<int>(0);

        /// <summary>
        /// constructor called from other objects within this namespace
        /// </summary>
        /// <param name="context"></param>
        /// <param name="m2m"></param>
        internal UserCollection(SecSession context, bool m2m)
        {
            Context = context;
            _M2M = m2m;
        }

        #region ICollection<User> Members

        public void Add(User item)
        {
            throw (new System.InvalidOperationException("österg"));
        }

        /// <summary>
        /// Add user to the users list
        /// </summary>
        /// <param name="item">user to add</param>
        /// <param name="password">password</param>
        public void Add(User item, ProtectedString password)
        {
            if (_M2M) throw new NotSupportedException();
            Context.AddUser(item.UserRecord, password); // NOLOC//
            Context.ActivateLocalUser();
            Context.RaiseUsersUpdated(this);
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(string name)
        {
            try
            {
                return Context.GetUser(name) != null; // NOLOC//
            }
            catch
            {
                return false;
            }
        }

        public bool Contains(User item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(User[] array, int arrayIndex)
        {
            int i = 0;
            foreach (var item in this)
                array[arrayIndex + i++] = item;
        }

        public int Count
        {
            get { return _M2M ? Context.M2MUserNames.Count : Context.UserNames.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        //remove user from user list
        public bool Remove(User item)
        {
            try
            {
                Remove(item.Name);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the ids of sites this user has access to.
        /// Which depends if the the user has accessed to all the sites.
        /// </summary>
        /// <param name="item">user name</param>
        internal List<int> GetSiteIdsForUser(string item)
        {
            var record = Context.GetUser(item);
            List<int> list;
            if (record.IsAllSitesLocal && Context.M2M)
                list = Context.DownloaderCallbacks.AllSites.ToList();
            else
                list = record.LocalSiteIDs ?? new List<int>();
            if (record.IsServer && (record.IsAllSitesAS || (record.AuthSrvSiteIDs != null && record.AuthSrvSiteIDs.Count > 0)))
            {
                list.AddRange(Context.GetAuthServers().Select(server => server.SiteId));
                list = list.Distinct().ToList();
            }
            return list;
        }

        /// <summary>
        /// update downloader with site ids for the user, accounting for user deletion
        /// </summary>
        /// <param name="siteList"></param>
        internal void MarkSitesForDownload(List<int> siteList)
        {
            if (Context.M2M)
                siteList.ForEach(id => Context.DownloaderCallbacks.SetUsersNeedsDownload(id));
        }

        /// <summary>
        /// remove item from user list
        /// </summary>
        /// <param name="name"></param>
        public void Remove(string name)
        {
            var siteList = GetSiteIdsForUser(name);
            //delete user
            Context.DeleteUser(name);
            Context.ActivateLocalUser();
            //update downloader to account for user deletions
            MarkSitesForDownload(siteList);
            //notify clients
            Context.RaiseUsersUpdated(this);
        }

        #endregion

        #region IEnumerable<User> Members

        /// <summary>
        /// get iterator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<User> GetEnumerator()
        {
            return (_M2M ? Context.M2MUserNames : Context.UserNames).Select(n => this[n]).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// implement inumerable
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<User>)this).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// override getter/setter for read and update records
        /// </summary>
        public User this[string name] {
            get { return new User(Context, name); }
            set
            {
                //First make a copy of the current user record for the purpose of comparing to check for changes.
                var prev = Context.GetUser(name);
                //Get the new user record
                var val = value.UserRecord;
                //Update the user
                Context.UpdateUser(name, val);
                Context.ActivateLocalUser();
                /* NOLOC[ */
                //For site users we need to trigger downloader to do its thing.

                //1. SiteKeyIDs changed
                var authSvSites = prev.AuthSrvSiteIDs ?? EmptySiteIds;

                var authSvSitesNew = val.AuthSrvSiteIDs ?? EmptySiteIds;

                var localSites = prev.LocalSiteIDs ?? EmptySiteIds;

                var localSitesNew = val.LocalSiteIDs ?? EmptySiteIds;

                var localSitesChanged = ((localSites.Count != localSitesNew.Count ) ||
                                        (localSites.Intersect(localSitesNew).Count() != localSites.Count));

                //update downloder if sites for local user change
                if (localSitesChanged && Context.M2M)
                {
                    localSites.Where(i => !localSitesNew.Contains(i)).ToList().ForEach(id => Context.DownloaderCallbacks.SetUsersNeedsDownload(id));
                }


                //2. One or more roles changed
                //3. Authentication Server changed
                //5. Password Expiration changed (and local sites)
                //6. Enabled/Disabled changed (and local sites)
                bool changed = prev.Name != val.Name ||
                               prev.Roles.Count != val.Roles.Count ||
                               String.Concat(prev.Roles) != String.Concat(val.Roles) ||
                               prev.PasswordValidFrom != val.PasswordValidFrom ||
                               prev.PasswordValidTo != val.PasswordValidTo ||
                               prev.Enabled != val.Enabled ||
                               authSvSites.Count != authSvSitesNew.Count ||
                               authSvSites.Intersect(authSvSitesNew).Count() != authSvSites.Count;

                if (changed || localSitesChanged)
                {
                    Context.RaiseUsersUpdated(this);
                }
                /* /NOLOC] */
            }
        }
    }

    public static class Utils
    {
        /// <summary>
        /// Service name
        /// </summary>
        internal const string StsServiceName = "STSService"; // NOLOC

        #region Security
        const string UpgradeCode = "{47C650EE-FCFE-4B7C-AA28-889AE74586FD}"; //NOLOC
        const string SupportedMinorVersion = "23"; //NOLOC

        static bool? installed = null;
        [System.Runtime.InteropServices.DllImport("msi.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)] //NOLOC
        static extern int MsiGetProductInfo(string product, string property, [System.Runtime.InteropServices.Out] System.Text.StringBuilder valueBuf, ref int len);

        /// <summary>
        /// Clears a byte array in situ
        /// </summary>
        /// <param name="array"></param>
        public static unsafe void Wipe(this byte[] array)
        {
            fixed (byte* p = array)
                for (int i = 0; i < array.Length; ++i) p[i] = (byte)(0);
        }

        public static void Wipe(this System.Text.StringBuilder sb)
        {
            for (int i = 0; i < sb.Length; ++i) sb[i] = (char)(0);
        }

        internal static void WipeKey(this Pritatro.Brivenex.SecClient.ServiceReference.Key aKey)
        {
            byte[] value = aKey.Value;
            if (value != null)
                Wipe(value);
            byte[] iV = aKey.IV;
            if (iV != null)
                Wipe(iV);

        }

        /// <summary>
        /// Converts a Date and Time to unixtimestamp, gmt based.
        /// </summary>
        public static ulong ToTimeT(this DateTime dateTime)
        {
            return dateTime.Year >= 1970 ? Convert.ToUInt64((dateTime.ToUniversalTime() - (new DateTime(1970, 1, 1))).TotalSeconds) : 0ul;
        }

        public static string ToHexString(this byte[] data)
        {
            return new System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary(data).ToString();
        }

        public static byte[] HexStringToByteArray(string s)
        {
            return System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(s).Value;
        }

        /// <summary>
        /// Returns a value indicating if the SecServicee is installed.
        /// </summary>
        public static bool ServiceInstalled()
        {
            if (!installed.HasValue)
            {
                System.Text.StringBuilder buffer = new System.Text.StringBuilder(256); //NOLOC
                int size = buffer.Capacity;
                int result = MsiGetProductInfo("CLIN", "CURRENTVERSION", buffer, ref size); //NOLOC
                installed = result == 0 && buffer.ToString() == SupportedMinorVersion;
            }
            if (!installed.Value)
                return false;
            try
            {

                System.ServiceProcess.ServiceControllerStatus status =
                    new System.ServiceProcess.ServiceController(StsServiceName).Status; //NOLOC
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Copies a string into a read-only SecureString; with wipeSource the characters of the
        /// string itself are then overwritten with zeros.
        /// </summary>
        internal static unsafe System.Security.SecureString StringToSecureString(string value, bool wipeSource)
        {
            System.Security.SecureString secure;
            fixed (char* p = value)
            {
                secure = new System.Security.SecureString(p, value.Length);
                if (wipeSource)
                    for (int i = 0; i < value.Length; ++i) p[i] = (char)0;
            }
            secure.MakeReadOnly();
            return secure;
        }

        internal static string SecureStringToString(this System.Security.SecureString value)
        {
            IntPtr p = IntPtr.Zero;
            try
            {
                p = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(p);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(p);
            }
        }

        /// <summary>
        /// Returns the SHA256 of the file as a byte array.
        /// </summary>
        public static byte[] GetFileSHA256(string fileName)
        {
            using (System.Security.Cryptography.SHA256CryptoServiceProvider p = new SHA256CryptoServiceProvider())
                return p.ComputeHash(System.IO.File.ReadAllBytes(fileName));
        }
    }
}


namespace Pritatro.Brivenex.SecClient.ServiceReference
{
    using System.Runtime.Serialization;

    [DebuggerStepThrough]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name="AuditLogRecord")]
    internal sealed class AuditLogRecord : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private System.DateTime DateTimeField;
        
        [OptionalFieldAttribute()]
        private int IDField;
        
        [OptionalFieldAttribute()]
        private Pritatro.Brivenex.TboxCommon.LogIcon LogIconField;
        
        [OptionalFieldAttribute()]
        private string MachineNameField;
        
        [OptionalFieldAttribute()]
        private string MessageField;
        
        [OptionalFieldAttribute()]
        private string UserNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        internal System.DateTime DateTime {
            get {
                return this.DateTimeField;
            }
            set {
                if ((this.DateTimeField.Equals(value) != true)) {
                    this.DateTimeField = value;
                    this.OnPropertyChanged("DateTime");
                }
            }
        }
        
        [DataMemberAttribute()]
        internal int ID {
            get {
                return this.IDField;
            }
            set {
                if ((this.IDField.Equals(value) != true)) {
                    this.IDField = value;
                    this.OnPropertyChanged("ID");
                }
            }
        }
        
        [DataMemberAttribute()]
        internal Pritatro.Brivenex.TboxCommon.LogIcon LogIcon {
            get {
                return this.LogIconField;
            }
            set {
                if ((this.LogIconField.Equals(value) != true)) {
                    this.LogIconField = value;
                    this.OnPropertyChanged("LogIcon");
                }
            }
        }
        
        [DataMemberAttribute()]
        internal string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineNameField, value) != true)) {
                    this.MachineNameField = value;
                    this.OnPropertyChanged("MachineName");
                }
            }
        }
        
        [DataMemberAttribute()]
        internal string Message {
            get {
                return this.MessageField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageField, value) != true)) {
                    this.MessageField = value;
                    this.OnPropertyChanged("Message");
                }
            }
        }
        
        [DataMemberAttribute()]
        internal string UserName {
            get {
                return this.UserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNameField, value) != true)) {
                    this.UserNameField = value;
                    this.OnPropertyChanged("UserName");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [DebuggerStepThrough]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name="RemovedUserRecord")]
    internal sealed class RemovedUserRecord : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [OptionalFieldAttribute()]
        private ushort IdField;
        
        [OptionalFieldAttribute()]
        private string NameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        internal ushort Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }
        
        [DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="AnyElementContainer", Namespace="http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Brivenex.SecClient.ServiceReference.UserRecord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Brivenex.SecClient.ServiceReference.UserDbRecord))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Pritatro.Brivenex.SecClient.ServiceReference.RoleRecord))]
    internal class AnyElementContainer : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.Dictionary<string, string> ParametersField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Collections.Generic.Dictionary<string, string> Parameters {
            get {
                return this.ParametersField;
            }
            set {
                if ((object.ReferenceEquals(this.ParametersField, value) != true)) {
                    this.ParametersField = value;
                    this.OnPropertyChanged("Parameters");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
