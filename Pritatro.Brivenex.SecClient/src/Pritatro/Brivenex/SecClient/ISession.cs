using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Pritatro.Brivenex.TboxCommon;
using Pritatro.Brivenex.TboxCommon.Security;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// IUnknown-only means no IDispatch, so COM clients must bind early through the vtable. Slots
    /// follow declaration order, so inserting or reordering members here breaks clients compiled
    /// against the exported interface.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISession
    {
        /// <summary>
        /// The file system path for the project.
        /// </summary>
        string ProjectPath { get; }

        /// <summary>
        /// The name of the currently logged on user.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// If true, the session is currently open.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Hidden from COM. Its ProtectedString parameters keep passwords out of plain managed
        /// strings on the managed side.
        /// </summary>
        [ComVisible(false)]
        void SetPassword(string userName, ProtectedString oldPassword, ProtectedString newPassword);

        [ComVisible(false)]
        void VerifyPassword(ProtectedString password);

        /// <summary>
        /// Takes the hash as a hex string rather than raw bytes, so the caller supplies the
        /// encoding.
        /// </summary>
        [ComVisible(false)]
        bool PasswordHashEquals(string userName, string hexHashString);

        /// <summary>
        /// Write an audit log entry.
        /// </summary>
        /// <param name="logIcon">The log icon.</param>
        /// <param name="messageID">The message identifier.</param>
        /// <param name="stringParam">String formatting parameter.</param>
        void AuditLog(LogIcon logIcon, AuditID messageID, string stringParam);

        /// <summary>
        /// Write an audit log entry.  Please use the overloaded method with AuditID
        /// </summary>
        /// <param name="logIcon">The log icon.</param>
        /// <param name="message">The message.</param>
        [Obsolete("Please use the overloaded method with AuditID")]
        void AuditLog(LogIcon logIcon, string message);

        /// <summary>
        /// Writes the specified audit event to the security log.  All string arguments in the message will be
        /// sanitized to prevent modification or injection of data.
        /// </summary>
        /// <param name="logIcon">The event type (info, error, etc).</param>
        /// <param name="messageID">The message ID being logged. If <see cref="AuditID.AssignedToPool">AuditID.AssignedToPool</see> is specified, then the
        /// first argument in param is assumed to be the pool ID and the second argument is assumed to be the
        /// LogicalID (or LogicalAlarmID to use the preferred name when being audited).</param>
        /// <param name="param">The message arguments (parameters)</param>
        void AuditLog(LogIcon logIcon, AuditID messageID, params object[] param);

        /// <summary>
        /// Determines whether the current user has the specified permission.
        /// </summary>
        bool HasPermission(StsPermissions permission, int siteID = 0);

        /// <summary>
        /// Determines whether the current user has the specified permissions.
        /// </summary>
        bool HasPermissions(int siteID, params StsPermissions[] permissions);

        /// <summary>
        /// COM has no overloads. This one is hidden, while the COM-visible HasPermissions and the
        /// three AuditLog overloads are exported under decorated names such as AuditLog_2, in
        /// declaration order.
        /// </summary>
        [ComVisible(false)]
        bool HasPermissions(StsPermissionSet permissions, int siteID);

        /// <summary>
        /// Hidden from COM. Callers pass both the old and new identifier so site-keyed data can be
        /// moved from one to the other.
        /// </summary>
        [ComVisible(false)]
        void SiteIdChanged(int oldSiteID, int newSiteID);

        [ComVisible(false)]
        void CreateM2MUsers(List<int> siteIDs);

        [ComVisible(false)]
        IEnumerable<AuditRecord> GetAuditRecords(string filePathName);

        /// <summary>
        /// Gets the user names.
        /// </summary>
        [ComVisible(false)]
        IList<string> UserNames { get; }

        /// <summary>
        /// Gets the M2M user names.
        /// </summary>
        [ComVisible(false)]
        IList<string> M2MUserNames { get; }

        /// <summary>
        /// Gets the role names.
        /// </summary>
        [ComVisible(false)]
        IList<string> RoleNames { get; }

        /// <summary>
        /// A collection of user information
        /// </summary>
        [ComVisible(false)]
        UserCollection Users { get; }

        /// <summary>
        /// A collection of M2M user information
        /// </summary>
        [ComVisible(false)]
        UserCollection M2MUsers { get; }

        /// <summary>
        /// A collection of role information.
        /// </summary>
        [ComVisible(false)]
        RoleCollection Roles { get; }

        /// <summary>
        /// Provides access to the general security policy.
        /// </summary>
        [ComVisible(false)]
        IPolicy Policy { get; }

        /// <summary>
        /// Hidden from COM, like the other security collections. COM clients reach keys only
        /// through the visible members of this interface.
        /// </summary>
        [ComVisible(false)]
        IKeys Keys { get; }

        /// <summary>
        /// Gets or sets list of authentication servers
        /// </summary>
        [ComVisible(false)]
        List<ASRecord> AuthServers { get; set; }

        /// <summary>
        /// Gets the dictionary of authentication servers. The key is the Node ID of the authentication servers.
        /// </summary>
        [ComVisible(false)]
        Dictionary<int, ASRecord> AuthServersDict { get; }

        /// <summary>
        /// Gets or sets list of authentication servers per site
        /// </summary>
        [ComVisible(false)]
        Dictionary<int, List<int>> AuthServersPerSite { get; set; }

        /// <summary>
        /// Returns the last modified date of the specfied users.sdb file.
        /// </summary>
        /// <param name="siteID">The site id as specfied in CFG</param>
        [ComVisible(false)]
        DateTime GetUsersLastModified(int siteID);

        /// <summary>
        /// Returns the size of the specfied users.sdb file.
        /// </summary>
        /// <param name="siteID">The site id as specfied in CFG</param>
        /// <param name="compressed">get compressed size</param>
        [ComVisible(false)]
        int GetUsersFileSize(int siteID, bool compressed);

        /// <summary>
        /// Returns the uncompressed file length of the specfied users.sdb file.
        /// </summary>
        /// <param name="siteID">The site id as specfied in CFG</param>
        /// <param name="compressed">get compressed or uncompressed size</param>
        [ComVisible(false)]
        int GetUsersUncompressedSize(int siteID, bool compressed);


        /// <summary>
        /// Gets the collection of removed user identifiers and their names since the last sync.
        /// </summary>
        [ComVisible(false)]
        IEnumerable<KeyValuePair<UInt16, string>> RemovedUsers { get; }


        /// <summary>
        /// Write-only, so the session can be handed callbacks but never returns them.
        /// </summary>
        [ComVisible(false)]
        IDownloaderCallbacks DownloaderCallbacks { set; }
        /// <summary>
        /// From here to ShouldStopNonSecuredDriver the members are COM-visible and use only strings
        /// and bools, which marshal without custom types.
        /// </summary>
        void SetCommunicationItem(string item);
        void UnsetCommunicationItem(string item);
        void ConnectMDLC(string iniFileName);
        bool IsAuthentication();
        bool ShouldStopNonSecuredDriver();

        /// <summary>
        /// Hidden from COM. Reports whether MDLC options were overridden.
        /// </summary>
        [ComVisible(false)] 
        bool MdlcOptionsOverridden { get; }	

        /// <summary>
        /// Switchs to the specified user.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="newPassword">The new password.</param>
        [ComVisible(false)]
        void SwitchUser(string userName, ProtectedString password, ProtectedString newPassword);

        #region Keys

        /// <summary>
        /// Takes a key type, so expiry is judged per type rather than across all keys.
        /// </summary>
        [ComVisible(false)] 
        bool AllKeysExpired(StsKeyType type);

        [ComVisible(false)]
        void ImportPEMPrivateKey(string pathToPrivateKey);

        /// <summary>
        /// Get-only. Only the public half of the signature key is exposed as a property; the
        /// private key leaves through ExportPrivateKey.
        /// </summary>
        [ComVisible(false)]
        string SignaturePublicKey { get; }

        [ComVisible(false)]
        void ExportPrivateKey();

        /// <summary>
        /// Hidden from COM, together with the other key operations in this region.
        /// </summary>
        [ComVisible(false)] 
        void RegenerateSignatureKeys();

        #endregion // Keys

        #region MultiSys
        /// <summary>
        /// Takes version as double, while OnSiteSystemVersionChange uses float. Convert explicitly
        /// when passing a version between them.
        /// </summary>
        [ComVisible(false)]
        void SetActiveSiteVersionAndId(double version, int id);

        /// <summary>
        /// Returns the version last set through SetActiveSiteVersionAndId.
        /// </summary>
        [ComVisible(false)]
        double GetActiveSiteVersion();

        /// <summary>
        /// Hidden from COM, as are all members of the MultiSys region.
        /// </summary>
        [ComVisible(false)]
        void OnAuthServersPerSiteModeFlagChanged();

        /// <summary>
        /// Receives both versions, so a handler can tell whether the site moved up or down.
        /// </summary>
        [ComVisible(false)]
        void OnSiteSystemVersionChange(int siteId, float oldVersion, float newVersion);

        /// <summary>
        /// Returns the id last set through SetActiveSiteVersionAndId.
        /// </summary>
        [ComVisible(false)]
        int GetActiveSiteId();

        #endregion // MultiSys

        #region group increments

        /// <summary>
        /// Meant to be paired with EndGroupOperation, bracketing a batch of changes.
        /// </summary>
        [ComVisible(false)]
        void BeginGroupOperation();

        /// <summary>
        /// Closes the batch opened by BeginGroupOperation.
        /// </summary>
        [ComVisible(false)]
        void EndGroupOperation();

        #endregion // group increments

        #region Encryption

        /// <summary>
        /// Hidden from COM, although DecryptData is visible. COM clients can decrypt data but
        /// cannot encrypt it through this interface.
        /// </summary>
        [ComVisible(false)]
        byte[] EncryptData(byte[] data);

        /// <summary>
        /// Explicitly COM-visible; the byte array marshals as a SAFEARRAY of bytes.
        /// </summary>
        [ComVisible(true)]
        byte[] DecryptData(byte[] data);

        #endregion // Encryption
        
        /// <summary>
        /// Declared on an IUnknown interface without a source interface, so COM clients get no
        /// connection point for it; only managed subscribers receive it.
        /// </summary>
        event EventHandler SdbChanged;
    }
}
