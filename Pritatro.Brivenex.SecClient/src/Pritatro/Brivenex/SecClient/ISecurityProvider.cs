using System;
using System.Linq;
using System.Runtime.InteropServices;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// Main interface for security operations, services, and state access
    /// </summary>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISecurityProvider
    {
        /// <summary>
        /// Executes a login operation of the specified user to the specified security project
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password">Password protection is on clear text, therefore it should be cleared directly after</param>
        /// <param name="projectPath">This parameter is obsolete and only remains to avoid
        /// breaking the DSI interface. It is ignored and should be set to NULL.
        /// </param>
        /// <param name="auditLogNamePattern">For future use</param>
        /// <param name="projectSalt">A salt to generate the encryption key from</param>
        /// <param name="newPassword">In case the login password expired, use this to change 
        /// the password as part of the login process. Not relevant for COM interface, since these aren't exposed to password string types</param>
        [ComVisible(false)]
        void Login(string userName, ProtectedString password, string projectPath, string auditLogNamePattern, byte[] projectSalt, ProtectedString newPassword = null);
        /// <summary>
        /// Creates a session on an already logged-in user (maintained by the security provider)
        /// </summary>
        /// <param name="userName">For future use</param>
        /// <param name="password">For future use</param>
        /// <param name="projectPath">This parameter is obsolete and only remains to avoid
        /// breaking the DSI interface. It is ignored and should be set to NULL.
        /// </param>
        /// <param name="auditLogNamePattern">For future use</param>
        /// <param name="projectSalt">For future use</param>
        /// <param name="newPassword">For future use</param>
        [ComVisible(false)]
        ISession Open(string userName, ProtectedString password, string projectPath, string auditLogNamePattern, byte[] projectSalt, ProtectedString newPassword = null);
        /// <summary>
        /// Sets up security for a new project with its first administrator; auditLogDir gives where
        /// audit logs are written.
        /// </summary>
        [ComVisible(false)]
        void CreateSecurity(string adminName, ProtectedString adminPassword, string projectPath, string auditLogDir, byte[] projectSalt);
        /// <summary>
        /// Kept so that existing callers still compile; the overload with auditLogDir is the one to
        /// use.
        /// </summary>
        [Obsolete("Please use another overloaded method with auditLogDir parameter.")]
        [ComVisible(false)]
        void CreateSecurity(string adminName, ProtectedString adminPassword, string projectPath, byte[] projectSalt);
        /// <summary>
        /// Visible to COM callers, unlike Open, which is not; it returns the session kept for the
        /// logged-in user.
        /// </summary>
        ISession GetCurrentSession();
        /// <summary>
        /// The legacy passwords are given to COM callers as ushort values, because the string forms
        /// below are not visible to COM.
        /// </summary>
        ushort GetLegacyPasswordForMdlcDriver();
        ushort GetLegacyPasswordForSiteConf();
        /// <summary>
        /// bIgnoreOverride asks for the stored legacy password even when an override is in effect.
        /// </summary>
        [ComVisible(false)]
        string GetLegacyPassword(bool bIgnoreOverride = false);
        [ComVisible(false)]
        string GetLegacyPasswordForConf();
        /// <summary>
        /// wipeSource asks for the passed string to be cleared once it has been stored.
        /// </summary>
        [ComVisible(false)]
        void SetLegacyPassword(string value, bool wipeSource);
        [ComVisible(false)]
        void SetLegacyPasswordForConf(string value, bool wipeSource);
        /// <summary>
        /// Time the configuration legacy password last changed, readable and settable by managed
        /// callers only.
        /// </summary>
        [ComVisible(false)]
        DateTime ConfPasswordLastModified { get; set; }
    }
}
